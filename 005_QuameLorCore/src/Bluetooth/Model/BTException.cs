/*
 * Exception for Bluetooth failures that can carry an arbitrary payload in ExceptionData.
 */
using System;

namespace QuameLor.Core.Bluetooth.Model
{
	public class BTException : Exception
	{
		public object ExceptionData;

		public BTException(string msg)
			: base(msg)
		{

		}

		public BTException(string msg, object data)
			: base(msg)
		{
			this.ExceptionData = data;
		}
	}
}
