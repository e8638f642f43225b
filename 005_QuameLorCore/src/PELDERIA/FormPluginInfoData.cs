/*
 * Form data that carries only the shared FormData fields.
 */
using System;

namespace QuameLor.Core.PELDERIA {
	public class FormPluginInfoData : FormData {
		public FormPluginInfoData() {}
		public FormPluginInfoData(FormData commonData, Uri uri) : base(commonData, uri){
			
		}
	}
}
