/*
 * Exception that can carry an optional object of extra data, null when none is given.
 */
using System;

namespace QuameLor.Core.Bluetooth.Model
{
	public class BTException : Exception
	{
		public Object ExceptionData = null;

		public BTException(string msg) : base(msg) { }
		public BTException(string msg, Object data) : base(msg) {
			this.ExceptionData = data;
		}
	}
}
