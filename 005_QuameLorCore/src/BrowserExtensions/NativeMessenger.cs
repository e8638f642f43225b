/*
 * Declares a messenger class with only a parameterless constructor and no state.
 */
using QuameLor.Core.Exceptions;
using QuameLor.Core.Properties;

namespace QuameLor.Core.BrowserExtensions
{
	public class NativeMessenger
	{
		public NativeMessenger()
		{
		}
	}
}
