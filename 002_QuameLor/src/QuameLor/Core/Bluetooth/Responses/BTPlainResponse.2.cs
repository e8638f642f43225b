/*
 * Keeps the root's inner text as base64Data when the result code is OK and as errorDescription
 * otherwise. A null root leaves both fields null.
 */
namespace QuameLor.Core.Bluetooth.Responses
{
	using Core.Bluetooth.Model;

	/// <summary>
	/// Plain response that contains no additional data.
	/// </summary>
	public class BTPlainResponse : BTResponse
	{
		public new const string NODE_NAME = "BTPlainResponse";
		public string errorDescription;
		public string base64Data;

		public BTPlainResponse() : base()
		{
		}

		public BTPlainResponse(System.Xml.XmlElement root) : base(root)
		{
			if (null == root)
				return;

			if (RESULT_CODE_OK == this.resultCode)
				this.base64Data = root.InnerText;
			else
				this.errorDescription = root.InnerText;
		}
	}
}
