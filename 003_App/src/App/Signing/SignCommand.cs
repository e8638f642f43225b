using System;

namespace App.Signing
{
	/// <summary>
	/// Represents the Sign operation.
	/// </summary>
	internal class SignCommand : XmlValueNode
	{
		/// <summary>
		/// String representing the method of the invoked operation (client -> service).
		/// </summary>
		public const string CommandName = "Sign";

		/// <summary>
		/// The argument is ignored. The base always receives null as its value.
		/// </summary>
		internal SignCommand(object operationOrConfig)
			: base(null)
		{
		}
	}
}
