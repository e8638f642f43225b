using System;
using System.Collections;
using System.Diagnostics;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Runtime.InteropServices;
using System.Web.Configuration;
using System.Xml;
using System.Configuration;

namespace Dalvavia
{
    public class HTTPStatus
    {
		public double TSAResponseTime = 0d;
		public string URL = "";
        public int Code = 200; // OK
        public string Description = "";
        public HTTPStatus(string URL)
        {
			this.URL = URL;
        }
    }

	public class CertList
	{
		#region commandlib
		private static int CERT_STORE_PROV_SYSTEM = 10;
		private static int CERT_SYSTEM_STORE_CURRENT_USER = 0x00010000;
		private static int CERT_SYSTEM_STORE_LOCAL_MACHINE = 0x00020000;
		private static int CERT_STORE_READONLY_FLAG = 0x00008000;

		[DllImport("CRYPT32", SetLastError = true, CharSet = CharSet.Unicode)]
		public static extern IntPtr CertOpenStore(
			int storeProvider,
			int encodingType,
			int hcryptProv,
			int flags,
			String pvPara);

		[DllImport("CRYPT32", SetLastError = true, CharSet = CharSet.Unicode)]
		public static extern IntPtr CertEnumCertificatesInStore(
		  IntPtr storeProvider,
		  IntPtr prevCertContext);

		[DllImport("CRYPT32", SetLastError = true, CharSet = CharSet.Unicode)]
		public static extern bool CertCloseStore(
		  IntPtr storeProvider,
		  int flags);

		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern uint GetLastError();
		#endregion commandlib

		private X509Certificate2Collection m_certs = null;
		public CertList()
		{
			m_certs = new X509Certificate2Collection();
		}

		/// <summary>
		/// Byte-by-byte equality. Arrays of different length are never equal, two empty arrays are
		/// equal, and a null argument throws.
		/// </summary>
		public bool CompareHash(byte[] Hash1, byte[] Hash2)
		{
			int iLen = Hash1.Length;
			int i2Len = Hash2.Length;
			if (iLen != i2Len)
			{
				return false;
			}
			int i = 0;
			while (i < iLen && i < i2Len && Hash1[i] == Hash2[i])
			{
				i++;
			}
			return i == iLen;
		}

		/// <summary>
		/// Enumerates certificates matching the given hash in the "My" system stores of the local machine and the current user and fills the m_certs array
		/// </summary>
		/// <returns>The number of matching certificates found</returns>
		public int Init(byte[] Hash)
		{
			Utils.Log(Utils.LogLevels.Info, "CertList.Init({0})", Utils.LogData(Hash));

			uint err; // CertOpenStore error number
			// enumerating certificates using http://social.msdn.microsoft.com/Forums/en-US/0166f9f1-5502-423e-87c8-b523a52fac1c/
			// iterating certificates in store "My" by applying CertOpenStore (a Win32 API call)
			// hopefully, here better documented: http://msdn.microsoft.com/en-us/library/windows/desktop/aa388136%28v=vs.85%29.aspx
			//   which is badly documented, evidently
			IntPtr hCertStore;

			//Calls CertOpenStore API for computer's store
			hCertStore = CertOpenStore(CERT_STORE_PROV_SYSTEM,
				   0,
				   0,
				   CERT_SYSTEM_STORE_LOCAL_MACHINE | CERT_STORE_READONLY_FLAG,
				   "My");
			if (hCertStore != IntPtr.Zero)
			{
				Utils.Log(Utils.LogLevels.Info, "Enumerating CERT_STORE_PROV_SYSTEM at CERT_SYSTEM_STORE_LOCAL_MACHINE...");
				IntPtr pCertCtx = CertEnumCertificatesInStore(hCertStore, IntPtr.Zero);
				int iIndx = 0;
				while (pCertCtx != IntPtr.Zero)
				{
					// Each certificate in the store is wrapped and hashed only so it can be
					// compared. Only the matching ones are kept.
					X509Certificate2 cert = new X509Certificate2(pCertCtx);
					byte[] CertHash = cert.GetCertHash();
					if (CompareHash(CertHash, Hash))
					{
						// iIndx starts at 0 again for the second store. Because Insert puts items
						// at the front, current-user matches end up ahead of local-machine
						// matches, e.g. [user1, machine1].
						m_certs.Insert(iIndx++, cert);
					}

					// Get the next certificate context.
					pCertCtx = CertEnumCertificatesInStore(hCertStore, pCertCtx);
				}
				// The store is closed only when it was opened. A failure to open one store is
				// logged, and the other store is still searched.
				CertCloseStore(hCertStore, 0);
			}
			else
			{
				err = GetLastError();
				Utils.Log(Utils.LogLevels.Error, "CertOpenStore(CERT_STORE_PROV_SYSTEM, 0, 0, CERT_SYSTEM_STORE_LOCAL_MACHINE | CERT_STORE_READONLY_FLAG, 'My') error {0}", err);
			}


			//Calls CertOpenStore API for users's store
			hCertStore = CertOpenStore(CERT_STORE_PROV_SYSTEM,
					   0,
					   0,
					   CERT_SYSTEM_STORE_CURRENT_USER | CERT_STORE_READONLY_FLAG,
					   "My");
			if (hCertStore != IntPtr.Zero)
			{
				Utils.Log(Utils.LogLevels.Info, "Enumerating CERT_STORE_PROV_SYSTEM at CERT_SYSTEM_STORE_CURRENT_USER...");
				IntPtr pCertCtx = CertEnumCertificatesInStore(hCertStore, IntPtr.Zero);
				int iIndx = 0;
				while (pCertCtx != IntPtr.Zero)
				{
					X509Certificate2 cert = new X509Certificate2(pCertCtx);
					byte[] CertHash = cert.GetCertHash();
					if (CompareHash(CertHash, Hash))
					{
						m_certs.Insert(iIndx++, cert);
					}
					// Get the next certificate context.
					pCertCtx = CertEnumCertificatesInStore(hCertStore, pCertCtx);
				}
				CertCloseStore(hCertStore, 0);
			}
			else
			{
				err = GetLastError();
				Utils.Log(Utils.LogLevels.Error, "CertOpenStore(CERT_STORE_PROV_SYSTEM, 0, 0, CERT_SYSTEM_STORE_CURRENT_USER | CERT_STORE_READONLY_FLAG, 'My') error {0}", err);
			}

			Utils.Log(Utils.LogLevels.Info, "CertList.Init - END({0})", m_certs.Count);
			return m_certs.Count;
		}
		/// <summary>
		/// Out-of-range indexes give null instead of throwing, so callers must check for null.
		/// </summary>
		public X509Certificate2 this[int index] { get { return (index < 0 || index >= m_certs.Count) ? null : m_certs[index]; } }
	}

	public class UserInfo
	{
		public string id
		{
			// Which field backs id depends on IsSofaUser at the moment of access. The constructors
			// set id while IsSofaUser is still false, so the value goes into SecuStampID.
			get { return IsSofaUser ? SofaGUID : SecuStampID; }
			set
			{ if (IsSofaUser) { SofaGUID = value; } else { SecuStampID = value; } }
		}
		public string login = "";
		public string email = "";
		public string description = "";
		protected Hashtable roles = new Hashtable();
		public string UserRoles = "";
		public string VerifyError = "";
		public System.Net.HttpStatusCode VerifyHttpStatus = System.Net.HttpStatusCode.OK;
		public bool RunningGracePeriod = false;

		public string LicCertHolder = "";
		/// <summary>
		/// DateTime.MaxValue is the value a new instance starts with, before any licence expiration
		/// is stored.
		/// </summary>
		public DateTime LicCertExpiration = DateTime.MaxValue;
		public string SofaGUID = "";
		public string SecuStampID = "";
		public System.Xml.XmlNode AccInfo_user = null;
		public System.Xml.XmlNode AccInfo_account = null;
		public string id_master_user = null;
		public string id_organisation = null;
		public bool IsSecustampUser = false;
		public bool IsSofaUser = false;
		public bool UserVerified = false;

		/// <summary>
		/// default constructor
		/// </summary>
		public UserInfo()
		{

		}
		/// <summary>
		/// constructor with id assignment
		/// </summary>
		/// <param name="id">user ID to assign</param>
		public UserInfo(string id)
		{
			this.id = id;

		}
		/// <summary>
		/// constructor with id, login and email assignment
		/// </summary>
		/// <param name="id">user ID to assign</param>
		/// <param name="login">user login to assign</param>
		/// <param name="email">user email to assign</param>
		public UserInfo(string id, string login, string email, string roles)
		{
			this.id = id;
			this.login = login;
			this.email = email;
			AddRoles(roles);
		}
		/// <summary>
		/// clears out all user's information
		/// </summary>
		public void Clear()
		{
			this.id = "";
			this.login = "";
			this.email = "";
			this.roles.Clear();
			RunningGracePeriod = false;
			AccInfo_user = null;
			AccInfo_account = null;
		}

		/// <summary>
		/// informs about user being empty (ID or login not available)
		/// </summary>
		public bool Empty { get { return string.IsNullOrEmpty(login) || string.IsNullOrEmpty(id); } }
		/// <summary>
		/// adds give role name to the user object
		/// </summary>
		/// <param name="role">role to be added</param>
		public void AddRole(string role)
		{
			AddRole(role, null);
		}
		/// <summary>
		/// adds give role name and its expiration (optional) to the user object
		/// </summary>
		/// <param name="role">role to be added</param>
		public void AddRole(string role, DateTime? expiration)
		{
			if (role != null)
			{
				// Roles are trimmed and blank names are dropped, so " ts " is stored as "ts".
				string roleN = role.Trim();
				if (roleN != "")
				{
					// A repeated role name overwrites its expiration in the table but is appended
					// again to UserRoles.
					this.roles[roleN] = expiration;
					UserRoles = UserRoles + ((UserRoles == "") ? "" : ",") + roleN;
				}
			}
		}
		/// <summary>
		/// adds give role names to the user object
		/// </summary>
		/// <param name="roles">comma separated role names to be added</param>
		public void AddRoles(string roles)
		{ AddRoles(roles, false); }
		/// <summary>
		/// adds give role names to the user object
		/// </summary>
		/// <param name="roles">comma separated role names to be added</param>
		/// <param name="ExceptPortalRoles">when 'true', the added roles will not include any role beggining by 'ps-'</param>
		public void AddRoles(string roles, bool ExceptPortalRoles)
		{
			if (string.IsNullOrEmpty(roles))
			{
				return;
			}
			// Empty entries such as those in "a,,b" are dropped before any role is added.
			var roleArray = roles.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			foreach (var role in roleArray)
			{
				// The "ps-" test ignores case and runs after trimming. A role written as " ps-x"
				// is therefore filtered too.
				if (!ExceptPortalRoles || !role.Trim().ToLower().StartsWith("ps-"))
				{
					AddRole(role);
				}
			}
		}

		/// <summary>
		/// Checks if user has specified role. Useful for 'ts' and 'signer' roles for example.
		/// All users running the grace period have all roles except 'ps-sdar-servant'.
		/// </summary>
		/// <param name="role">role to be checked</param>
		/// <returns>true when user has specified role</returns>
		public bool HasRole(string role)
		{
			bool HasPremiumServantRole = true;

			if (role == "ps-sdar-servant")
			{
				HasPremiumServantRole = !RunningGracePeriod;
			}

			// While the grace period runs, every role is granted except "ps-sdar-servant". That
			// role is refused during the grace period even when it is present in the table.
			return (HasPremiumServantRole && (RunningGracePeriod || roles.ContainsKey(role)));
		}
		/// <summary>
		/// Checks if user has any of signer role: "signer-subscription" or "signer-subscripiton-trial".
		/// </summary>
		/// <returns>true when user has any kind of new signer roles</returns>
		public bool HasSigner_v3
		{ get { return HasRole("signer-subscription") || HasRole("signer-subscription-trial"); } }

		/// <summary>
		/// Checks if user has signer role "signer".
		/// </summary>
		/// <returns>true when user has signer role "signer"</returns>
		public bool HasSigner_v1
		{ get { return HasRole("signer"); } }

		/// <summary>
		/// Checks if user has any of signer role: "signer-subscription", "signer-subscripiton-trial", or "signer".
		/// </summary>
		/// <returns>true when user has any kind of signer roles</returns>
		public bool HasSigner
		{ get { return HasSigner_v1 || HasSigner_v3; } }

		/// <summary>
		/// Checks if user has old LTD-SDK role.
		/// </summary>
		/// <returns>true when user has any role equal to 'ltd-role', 'ltd-sdk', 'ltd-subscription' or 'ltd-sdk-service'</returns>
		public bool HasLTDSDK_v1
		{ get { return HasRole("ltd-role") || HasRole("ltd-sdk") || HasRole("ltd-subscription") || HasRole("ltd-sdk-service"); } }

		/// <summary>
		/// Checks if user has new LTD-SDK role.
		/// </summary>
		/// <returns>true when user has role 'ltd-qs-conversion'</returns>
		public bool HasLTDSDK_v2
		{ get { return HasRole("ltd-qs-conversion"); } }

		/// <summary>
		/// Checks if user has any LTD-SDK role.
		/// </summary>
		/// <returns>true when user has any old or new LTD-SDK role</returns>
		public bool HasLTDSDK { get { return HasLTDSDK_v1 || HasLTDSDK_v2; } }

		public bool UsingSecustamp
		{
			get
			{
				// for the TS role, SecuStamp can be disabled by configuration
				if (Configuration.GetBool("DisableSecustampForTSRole", false) && HasRole("ts"))
				{
					return false;
				}
				else
				{
					// for all types of signers only application of SEALS requires SecuStamp, not signers
					return !HasSigner_v3 && !HasLTDSDK_v2 && !HasRole("secustamp-sealing") &&
					// and, we need to check for role presense to deal with different scenarios - like 
					// client app signature trial where this property is used create SecuStamp URLs in the response
					(HasSigner_v1 || HasLTDSDK_v1);
				}
			}
		}

		public bool Verified
		{
			get
			{
				// A user in the grace period counts as verified even when verification did not
				// succeed.
				return RunningGracePeriod || UserVerified;
			}
		}
		public override string ToString()
		{
			return string.Format("[id: {0}, login: {1}, email: {2}, LicCertHolder: '{3}', LicCertExpiration: {4}, VerifyError: '{5}', VerifyHttpStatus: {6}, RunningGracePeriod: {7}, UserVerified: {8}, Verified: {9}, roles: [{10}], HasSigner: {11}, HasSigner_v1: {12}, HasSigner_v3: {13}, HasLTDSDK: {14}, HasLTDSDK_v1: {15}, HasLTDSDK_v2: {16}, UsingSecustamp: {17}, id_master_user: {18}, SecuStampID: {19}, SofaGUID: {20}]",
					Utils.LogStr(id), Utils.LogStr(login), Utils.LogStr(email), LicCertHolder, LicCertExpiration, VerifyError, VerifyHttpStatus, RunningGracePeriod, UserVerified, Verified, UserRoles, HasSigner, HasSigner_v1, HasSigner_v3, HasLTDSDK, HasLTDSDK_v1, HasLTDSDK_v2, UsingSecustamp, id_master_user, SecuStampID, SofaGUID);
		}

		public static UserInfo DeepClone(UserInfo source)
		{
			if (source == null)
			{
				// A null source gives a fresh empty user instead of null.
				return new UserInfo();
			}
			else
			{
				UserInfo ret = Utils.DeepClone<UserInfo>(source);
				// The roles are added to the clone again from the source's comma-separated
				// UserRoles string.
				ret.AddRoles(source.UserRoles);
				return ret;
			}
		}

		public static bool HasID(UserInfo user)
		{
			return user != null && !string.IsNullOrEmpty(user.id);
		}

		public string GetMasterUserID()
		{
			if (!string.IsNullOrEmpty(id_master_user))
			{
				Utils.Log(Utils.LogLevels.Info, "GetMasterUserID - returning id_master_user = {0}", id_master_user);
				return id_master_user;
			}
			else
			{
				// When there is no master id, SecuStampID is returned rather than id, even for
				// Sofa users.
				Utils.Log(Utils.LogLevels.Warning, "GetMasterUserID - id_master_user is empty (single user or master account) -> returning id = {0}", SecuStampID);
				return SecuStampID;
			}
		}

		public bool IsAADUser()
		{
			// Only ids starting with "AD#" or "ADP#" count. The check is case-sensitive.
			return id != null && id != "" && (id.StartsWith("AD#") || id.StartsWith("ADP#"));
		}
	}

	public class WorkerProcess
	{
		protected WorkerProcessInfo MyProcess = null;
		protected string WorkerProcessName = "WorkerProcess";
		protected string ResponseHeader = "";

		public WorkerProcess()
		{
		}

		public WorkerProcess(string WorkerProcessName, string ResponseHeader)
		{
			this.WorkerProcessName = WorkerProcessName;
			this.ResponseHeader = ResponseHeader;
		}

		public virtual void Init()
		{

		}
		public virtual void Finish()
		{

		}
		public virtual int ProcessCommand(string[] Params, out string Output, out byte[][] BinaryOutput)
		{
			throw new NotImplementedException("WorkerProcess::ProcessCommand not implemented!");
		}

		public string ReadLine()
		{
			return MyProcess.ReadLine();
		}

		public byte[] ReadBinary()
		{
			return MyProcess.ReadByteArray();
		}

		protected bool NeedsRestart = false;
		public void Run()
		{
			Utils.Log("{0} - START", WorkerProcessName);

			MyProcess = new WorkerProcessInfo();
			MyProcess.Process = Process.GetCurrentProcess();
			// yes, it looks odd that standard input and output are opened backwards, 
			// but that needs to be done like this for correct interaction as it was done 
			// in checker apps and to make the TS_V2.cs referring to MyProcess.stdIn/stdOut
			// to send appropriate data
			MyProcess.stdIn = Console.OpenStandardOutput();
			MyProcess.stdOut = Console.OpenStandardInput();
			MyProcess.ReadNullOnEOF = true;

			try
			{
				Init();
			}
			catch (Exception e)
			{
				// An Init failure is reported as plain text instead of "Ready", and Run returns
				// without calling Finish.
				MyProcess.WriteString("{0} initialization failed: '{1}'", WorkerProcessName, e.Message);
				return;
			}

			Utils.Log(Utils.LogLevels.Trace, "Sending 'Ready'...");
			MyProcess.WriteString("Ready");
			string CommandLine;
			int Result = 0;
			Utils.Log(Utils.LogLevels.Trace, "Waiting for first command...");

			// Main cycle
			for (CommandLine = null; NeedsRestart == false;)
			{
				bool wpTimeout = false;
				// The loop ends on a null line, meaning end of input, or on the literal line
				// "Timeout". The idle timeout comes from "<WorkerProcessName>_InputIdleTimeout"
				// and defaults to 300.
				if ((CommandLine = MyProcess.ReadLineWithTimeout(Configuration.GetInt(WorkerProcessName + "_InputIdleTimeout", 300), out wpTimeout)) == null || CommandLine == "Timeout")
				{
					break;
				}
				Utils.Log("{0} - Command received: '{1}'", WorkerProcessName, CommandLine);

				// 94 is the result sent whenever no handler sets another one, including after an
				// exception.
				Result = 94; // DB(94, "No command processed")
				string OutString = "";
				byte[][] BinaryResponse = null;

				String[] CommandParams;
				string CommandName = "";
				try
				{
					CommandParams = CommandLine.Split('|');

					if (CommandParams == null || CommandParams.Length == 0)
					{
						OutString = "Empty command string received!";
						Result = 1; // DB(1, "Empty command string received!")
					}
					else
					{
						CommandName = CommandParams[0];
						if (CommandName == "Exit")
						{
							Utils.Log(Utils.LogLevels.Trace, "Exitting...");
							break;
						}
						else if (CommandName == "SetDebugLogID")
						{
							// When the parameter after SetDebugLogID is missing, the indexer
							// throws. The catch below then answers with result 94.
							Utils.LogID = CommandParams[1];
							MyProcess.WriteString("OK");
							// The internal commands answer only "OK". Using continue skips the
							// header|result reply and the working-set check.
							continue;
						}
						else if (CommandName == "SetDebugLogSignPDF")
						{
							MyProcess.WriteString("OK");
							continue;
						}
						else
						{
							// Process the command
							Result = ProcessCommand(CommandParams, out OutString, out BinaryResponse);
						}
					}
				}
				catch (Exception ex)
				{
					Utils.Log(Utils.LogLevels.Error, "WorkerProcess exception processing '{0}' command: '{1}'", CommandName, ex.ToString());
					OutString = ex.Message;
					Result = 94;
				}

				// Every reply is one line of the form header|result|text. Carriage returns and
				// line feeds in the text are escaped, so "a" + newline + "b" is sent as a\nb and
				// the caller always reads exactly one line.
				string Response = string.Format("{0}|{1}|{2}", ResponseHeader, Result, OutString.Replace("\r", "\\r").Replace("\n", "\\n"));
				MyProcess.WriteString("{0}", Response);
				// Any binary blobs follow the text line in array order. The caller has to know
				// from the command how many to read.
				if (BinaryResponse != null)
				{
					Utils.Log("Outputting {0} binaries...", BinaryResponse.Length);
					foreach (var binary in BinaryResponse)
					{
						Utils.Log(">>> {0}", Utils.LogData(binary));
						MyProcess.WriteByteArray(binary);
					}
				}
				// see if the working set size is too high to NeedsRestart
				MyProcess.Process.Refresh(); // needed to refresh Process data
				// WorkingSet64 is in bytes and shifting by 20 turns it into whole megabytes. For
				// example, 1,610,612,736 bytes >> 20 = 1536 MB, which is above the default limit
				// of 1024 and so asks for a restart.
				int WSmb = (int)(MyProcess.Process.WorkingSet64 >> 20);
				// NeedsRestart only ever turns on here. Once it is set, the current response has
				// already been written and the loop ends before reading another command.
				NeedsRestart = NeedsRestart || WSmb > Configuration.GetInt(WorkerProcessName + "_MaxWorkingSetMB", 1024);
				Utils.Log(Utils.LogLevels.Trace, string.Format("Working set = {0}MB, {1} = {2}.", WSmb, "NeedsRestart", NeedsRestart));

				Utils.Log(Utils.LogLevels.Trace, "Waiting for next command...");
			}
			// CommandLine is null here only when the input was closed. The Exit and "Timeout"
			// paths leave it non-null.
			if (CommandLine == null) { Utils.Log("Calling process closed the pipe !!!"); }
			if (NeedsRestart == true) { Utils.Log("NeedsRestart set -> ending this worker process instance"); }
			try
			{
				Finish();
			}
			catch (Exception e)
			{
				Utils.Log(Utils.LogLevels.Error, "WorkerProcess::Finish exception: {0}", e.ToString());
			}
			Utils.Log("{0} - END", WorkerProcessName);
		}
	}

}
