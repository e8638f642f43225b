using System.IO;
using System.Reflection;

namespace QuameLor.Core.Isolation
{
	/// <summary>
	/// Where the plugin's isolated signing service lies: the executable named by
	/// Constants.SignPDFIsolation.PROCESS_NAME next to this assembly.
	/// </summary>
	public static class DesktopPlugin
	{
		public static string IsolatedServicePath
		{
			get
			{
				return Path.Combine(Util.ExtractPath(Assembly.GetExecutingAssembly().Location), Constants.SignPDFIsolation.PROCESS_NAME + ".exe");
			}
		}
	}
}
