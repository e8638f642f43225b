/*
 * Keeps a process-wide static cache of saved logins (AppLogin objects) and persists it to an
 * encrypted, hidden file in the user's home folder. ReloadFile fills the cache lazily. It first
 * takes at most one login from CurrentUserData, read from the registry. Unless that login came
 * from HKLM, it then appends the logins parsed from the decrypted XML file. Public methods take
 * m_lock and hand off to private workers that assume the lock is held, and every change ends in
 * StoreLoginsWorker. An optional file watcher reloads the cache after outside edits and raises
 * ChangedFileReloaded; StoreLoginsWorker pauses it during its own writes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Logging;
using QuameLor.Core.Properties;

namespace QuameLor.Core.Login
{
	public class StoredLoginManager
	{
		/// <summary>
		/// SL_ALL is its own bit, not the union of the others. The filter in GetLoginsWorker only
		/// treats it as "everything" when the requested type equals SL_ALL exactly. SL_OAUTH has no
		/// branch in that filter.
		/// </summary>
		[Flags]
		public enum StoredLoginType
		{
			SL_602		= 1,
			SL_COMPANY	= 2,
			SL_SOFA		= 4,
			SL_OAUTH	= 8,
			SL_ALL		= 0x10
		}

		private const string		FILE_NAME_STORED_LOGINS		= "applogins.dat";
		/// <summary>
		/// StoreLoginsWorker always writes this cipher version. ReloadFile decodes files with a
		/// lower version through Util.Unprotect and then rewrites them.
		/// </summary>
		private const int			STORED_LOGIN_CIPHER_VERSION	= 2;

		private static FileSystemWatcherEx	m_fsw						= null;

		public 	delegate	void	ReloadedDelegate();
		private	static		event ReloadedDelegate	m_ChangedFileReloaded	= null;

		/// <summary>
		/// Starts at 1. ReloadFile copies the file's cipher version here when it is supported, and
		/// sets it to STORED_LOGIN_CIPHER_VERSION when the file is missing or empty.
		/// </summary>
		public	static	int	EncryptionVersion
		{
			get;
			private set;
		} = 1;

		public	static	event ReloadedDelegate	ChangedFileReloaded
		{
			add		{ m_ChangedFileReloaded += value; }
			remove	{ m_ChangedFileReloaded -= value; }
		}

		private	static	string						m_StrFileStoredLogins	= null;
		/// <summary>
		/// Null until the first reload. Several getters treat an empty list like a missing one and
		/// reload, so with no stored logins each such call reads the file again.
		/// </summary>
		private static	List<AppLogin>				m_listLogins			= null;
		/// <summary>
		/// Assigned only when a reload finds a usable registry login.
		/// </summary>
		private static	CurrentUserData				m_regLogin				= null;

		private static readonly object	m_lock					= new object();
		/// <summary>
		/// Guards only the lazy path lookup, so SyncWithLocalLow can resolve the path without
		/// holding m_lock.
		/// </summary>
		private static readonly object	m_lockStoredLoginFile	= new object();

		/// <summary>
		/// Looks the path up again when it is unknown or the file no longer exists. The calling app
		/// is switched to Signer for the move-and-resolve call and restored in finally, even if the
		/// move throws.
		/// </summary>
		private	static	string	GetStoredLoginsFilePath()
		{
			lock (m_lockStoredLoginFile)
			{
				if (m_StrFileStoredLogins == null ||
					!File.Exists(m_StrFileStoredLogins))
				{
					eCallingApp	prevCaller = Util.GetCallingApp();
					try
					{
						Util.SetCallingApp(eCallingApp.Signer);

						m_StrFileStoredLogins = Util.MoveFromInstallPathToUser(null, FILE_NAME_STORED_LOGINS, Util.GetHomeFolder(null));
						Logger.DebugLog("StoredLogins_FilePath" + m_StrFileStoredLogins);
					}
					finally
					{
						Util.SetCallingApp(prevCaller);
					}
				}
			}

			return m_StrFileStoredLogins;
		}

		/// <summary>
		/// Creates the watcher once; later calls only re-arm it. The handler reloads under m_lock,
		/// then raises the event through a local copy so a concurrent unsubscribe cannot null it
		/// between the check and the call.
		/// </summary>
		public static	void WatchForFileChanges()
		{
			if (m_fsw == null)
			{
				m_fsw = new FileSystemWatcherEx(GetStoredLoginsFilePath(), 500);
				m_fsw.ChangeComplete += () =>
				{
					Reload();

					ReloadedDelegate handler = m_ChangedFileReloaded;
					if (handler != null)
					{ handler(); }
				};
			}

			m_fsw.WatchForFileChanges();
		}

		public static	void DisposeFileWatcher()
		{
			if (m_fsw != null)
			{
				m_fsw.Dispose();
			}
		}

		private	static	void Reload()
		{
			lock (m_lock)
			{
				ReloadFile();
			}
		}

		/// <summary>
		/// Callers must hold m_lock. Failures after the registry step are logged rather than
		/// thrown, so the cache may end up holding only the registry login.
		/// </summary>
		private static void ReloadFile()
		{
			Logger.Log("StoredLogins_ReloadFromFile", Logger.Verbosity.DEFAULT);
			Logger.Indent();
			try
			{
				Util.CheckInitialized();

				// The existing list instance is cleared and reused rather than replaced.
				if (m_listLogins == null)
				{
					m_listLogins = new List<AppLogin>();
				}
				else
				{
					m_listLogins.Clear();
				}

				Logger.Log("StoredLogins_ReloadFromRegistry", Logger.Verbosity.DEFAULT);

				// Only one of three registry login types is taken. A 602 login also needs
				// Has602ID, and a Sofa login needs a non-empty user name.
				CurrentUserData	loadedRegLogin = new CurrentUserData(true);

				if (loadedRegLogin.Type == CurrentUserData.LoginType.Login602ID &&
					loadedRegLogin.Has602ID()
					)
				{
					Logger.Log("StoredLogins_ReloadFromRegistry_BoxIDLogin", Logger.Verbosity.DEFAULT);

					m_regLogin	= loadedRegLogin;

					// Logins loaded from HKLM get the preset label resource as their second
					// argument.
					m_listLogins.Add(new AppLogin602(loadedRegLogin, loadedRegLogin.LoadedFromHKLM ? Resources.StoredLogin_PreSet_HKLM : null, ServiceEnvironment.Prod));
				}
				else if (loadedRegLogin.Type == CurrentUserData.LoginType.LoginCompany)
				{
					Logger.Log("StoredLogins_ReloadFromRegistry_CompanyLogin", Logger.Verbosity.DEFAULT);

					m_regLogin	= loadedRegLogin;

					m_listLogins.Add(new AppLoginCompany(loadedRegLogin, loadedRegLogin.LoadedFromHKLM ? Resources.StoredLogin_PreSet_HKLM : null));
				}
				else if (loadedRegLogin.Type == CurrentUserData.LoginType.LoginSofa)
				{
					if (!string.IsNullOrEmpty(loadedRegLogin.UserName))
					{
						Logger.Log("StoredLogins_ReloadFromRegistry_SofaLogin", Logger.Verbosity.DEFAULT);

						m_regLogin = loadedRegLogin;

						m_listLogins.Add(new AppLoginSofa(loadedRegLogin, loadedRegLogin.LoadedFromHKLM ? Resources.StoredLogin_PreSet_HKLM : null, ServiceEnvironment.Prod));
					}
				}

				// With an HKLM registry login the file is never read, so the cache holds only that
				// login. StoreLoginsWorker likewise never writes in this state.
				if (HasRegistryLoginFromHKLM())
				{
					Logger.Log("StoredLogins_ReloadFromRegistry_TLC", Logger.Verbosity.DEFAULT);
					return;
				}

				bool	bGotCompanyLoginFromStoredLogins = false;

				try
				{
					EncryptedFiles.EncryptedStringFile	esf		= new EncryptedFiles.EncryptedStringFile(GetStoredLoginsFilePath());
					string								strLogins	= esf.Load(true);
					// An unsupported cipher leaves the previous EncryptionVersion in place, and
					// that value picks the decode path below.
					if (esf.UsesSupportedEncryption)
					{
						EncryptionVersion = esf.CipherVersion;
					}
					if (!string.IsNullOrEmpty(strLogins))
					{
						string	strData;
						// Versions below 2 go through Util.Unprotect with the applogins entropy
						// constant and CurrentUser scope. Newer files are decrypted by the file
						// object itself.
						if (EncryptionVersion < STORED_LOGIN_CIPHER_VERSION)
						{
							strData		= Util.Unprotect(strLogins, Constants.REG_ENT_APPLOGINS, out bool bWasEncrypted, DataProtectionScope.CurrentUser);
						}
						else
						{
							strData		= esf.DecryptContent(true, 0);
						}
						// Parse errors are swallowed, but the rewrite check below still runs on
						// whatever the cache holds.
						try
						{
							m_listLogins.AddRange(StoredLoginXmlHelper.ParseStoredLoginsXml(strData, LoginEncryptionMode.ProtectedPassword, out bGotCompanyLoginFromStoredLogins));
						}
						catch (Exception ex)
						{
							Logger.Log("StoredLogins_ReloadFromFile_Error" + ex.ToString(), Logger.Verbosity.DEFAULT);
						}
					}
					else
					{
						// An empty file counts as current-version, so it does not by itself force
						// a rewrite.
						EncryptionVersion = STORED_LOGIN_CIPHER_VERSION;
					}
				}
				catch (FileNotFoundException)
				{
					Logger.Log("StoredLogins_ReloadFromFile_NoFile", Logger.Verbosity.DEFAULT);
					EncryptionVersion = STORED_LOGIN_CIPHER_VERSION;
				}
				catch (Exception ex)
				{
					Logger.Log("StoredLogins_ReloadFromFile_FileError" + ex.ToString(), Logger.Verbosity.DEFAULT);
					// Any other read error returns before the rewrite step, so the file is never
					// overwritten from a partial load.
					return;
				}

				// Rewrites when a registry login was merged in, when the file used an older
				// cipher, or when the parser flagged a company login. For example, a version-1
				// file is saved back as version 2, and the next reload takes the DecryptContent
				// path.
				if ((m_regLogin != null || EncryptionVersion < STORED_LOGIN_CIPHER_VERSION || bGotCompanyLoginFromStoredLogins) )
				{
					Logger.Log("StoredLogins_ReloadFromFile_rewrite", Logger.Verbosity.DEFAULT);

					// The registry entry is forgotten only after a successful save, so a failed
					// write does not lose the login.
					if (StoreLoginsWorker() && m_regLogin != null)
					{
						Logger.Log("StoredLogins_ReloadFromFile_ForgetRegistry", Logger.Verbosity.DEFAULT);

						loadedRegLogin.Forget(true);
					}
				}
			}
			finally
			{
				Logger.Unindent();
				Logger.Log("StoredLogins_ReloadFromRegistry_Done", Logger.Verbosity.DEFAULT);
			}
		}

		public	static	List<AppLogin>	GetLogins(StoredLoginType type, bool bSort)
		{
			lock (m_lock)
			{
				return GetLoginsWorker(type, bSort);
			}
		}

		/// <summary>
		/// Returns a new list, but the AppLogin items in it are the cached objects themselves, so
		/// changes to them show up in the cache.
		/// </summary>
		private static List<AppLogin> GetLoginsWorker(StoredLoginType type, bool bSort)
		{
			List<AppLogin> logins = new List<AppLogin>();

			if (m_listLogins == null ||
				m_listLogins.Count == 0)
			{
				Logger.Log("StoredLogins_GetLogins_NoCache", Logger.Verbosity.DEFAULT);
				ReloadFile();
			}
			else
			{
				Logger.Log(string.Format("StoredLogins_GetLogins_LoginListCount", m_listLogins.Count), Logger.Verbosity.DEFAULT);
			}

			if (m_listLogins != null)
			{
				foreach (AppLogin currentLogin in m_listLogins)
				{
					// Combined flags select several kinds. SL_602|SL_SOFA (5) returns 602 and Sofa
					// logins, while SL_ALL|SL_602 (0x11) fails the first test and returns only 602
					// logins.
					if (type == StoredLoginType.SL_ALL)
					{
						logins.Add(currentLogin);
					}
					else if (currentLogin as AppLogin602 != null && 
						(type & StoredLoginType.SL_602) != 0)
					{
						logins.Add(currentLogin);
					}
					else if (currentLogin as AppLoginCompany != null &&	
						(type & StoredLoginType.SL_COMPANY) != 0)
					{
						logins.Add(currentLogin);
					}
					else if (currentLogin as AppLoginSofa != null &&	
						(type & StoredLoginType.SL_SOFA) != 0)
					{
						logins.Add(currentLogin);
					}
				}
			}

			if (bSort)
			{
				// sort it
				if (logins.Count >= 2)
				{
					logins.Sort(
						delegate(AppLogin x, AppLogin y)
						{
							// string.CompareTo compares using the current culture.
							return x.Alias.CompareTo(y.Alias);
						}
					);
				}
			}

			return logins;
		}

		public	static	int	GetLoginCount(StoredLoginType type)
		{
			lock (m_lock)
			{
				return GetLoginsWorker(type, false).Count;
			}
		}

		/// <summary>
		/// Returns the first login flagged IsDefault, or null when none is flagged.
		/// </summary>
		public	static	AppLogin	GetDefaultLogin()
		{
			lock (m_lock)
			{
				if (m_listLogins == null || m_listLogins.Count == 0)
				{
					Logger.Log("StoredLogins_GetDefaultLogin_NoCache", Logger.Verbosity.DEFAULT);
					ReloadFile();
				}

				foreach (AppLogin currentLogin in m_listLogins)
				{
					if (currentLogin.IsDefault)
						return currentLogin;
				}
			}

			return null;
		}

		/// <summary>
		/// Matching uses AppLogin.Equals. Every other login has its flag cleared, so a login that
		/// is not in the cache leaves no default at all, and the list is still saved.
		/// </summary>
		public static bool SetDefaultLogin(AppLogin login)
		{
			if (login == null)
			{
				Logger.Log("StoredLogins_SetDefaultLogin_Null", Logger.Verbosity.DEFAULT);
				return false;
			}

			lock (m_lock)
			{
				if (m_listLogins == null || m_listLogins.Count == 0)
				{
					Logger.Log("StoredLogins_SetDefaultLogin_NoCache", Logger.Verbosity.DEFAULT);
					ReloadFile();
				}

				Logger.Log(string.Format("StoredLogins_SetDefaultLogin", login.Alias, login.GetType().Name), Logger.Verbosity.DEFAULT);
				foreach (AppLogin currentLogin in m_listLogins)
				{
					currentLogin.IsDefault = currentLogin.Equals(login);
				}

				return StoreLoginsWorker();
			}
		}

		/// <summary>
		/// Clears the default flag of all stored logins
		/// </summary>
		/// <returns>True if successful</returns>
		public static bool ClearDefaultLogin(bool bSave)
		{
			lock (m_lock)
			{
				return ClearDefaultLoginWorker(bSave);
			}
		}

		/// <summary>
		/// Passing bSave false returns true without writing, which lets AddLogin clear the flags
		/// and then save only once.
		/// </summary>
		private static bool ClearDefaultLoginWorker(bool bSave)
		{
			if (m_listLogins == null || m_listLogins.Count == 0)
			{
				Logger.Log("StoredLogins_ClearDefaultLogin_NoCache", Logger.Verbosity.DEFAULT);
				ReloadFile();
			}

			foreach (AppLogin currentLogin in m_listLogins)
			{
				currentLogin.IsDefault = false;
			}

			return !bSave || StoreLoginsWorker();
		}

		/// <summary>
		/// Adds login to stored credentials
		/// </summary>
		/// <returns>True if stored, otherwise false</returns>
		public static bool AddLogin(AppLogin login)
		{
			if (login == null)
				return false;

			Logger.Log(string.Format("StoredLogins_AddLogin", login.IsDefault ? "DEFAULT" : string.Empty, login.Alias, login.GetType().Name), Logger.Verbosity.DEFAULT);
			lock (m_lock)
			{
				// Clearing happens first, so the new login is the only default afterwards.
				if (login.IsDefault)
				{
					ClearDefaultLoginWorker(false);
				}

				if (m_listLogins == null)
				{
					Logger.Log("StoredLogins_AddLogin_NoCache", Logger.Verbosity.DEFAULT);
					ReloadFile();
				}

				// The first login put into an empty cache becomes the default whatever its flag
				// said. Duplicates are not checked, so adding an equal login twice stores it
				// twice.
				if (m_listLogins.Count == 0)
				{
					Logger.Log("StoredLogins_AddLogin_NoLoginSetChangedToDefault", Logger.Verbosity.DEFAULT);
					login.IsDefault = true;
				}

				m_listLogins.Add(login);

				return StoreLoginsWorker();
			}
		}

		/// <summary>
		/// Removal uses List.Remove, so it depends on Equals. It returns false when the cache was
		/// never loaded. Removing the default login leaves none flagged.
		/// </summary>
		public static bool RemoveLogin(AppLogin login, bool save = true)
		{
			if (login == null)
				return false;

			lock (m_lock)
			{
				if (m_listLogins != null)
				{
					Logger.Log(string.Format("StoredLogins_RemoveLogin", login.IsDefault ? "DEFAULT" : string.Empty, login.Alias, login.GetType().Name), Logger.Verbosity.DEFAULT);
					if (m_listLogins.Remove(login))
					{
						return save ? StoreLoginsWorker() : true;
					}
					else
					{
						Logger.Log("StoredLogins_RemoveLogin_NotFound", Logger.Verbosity.DEFAULT);
					}
				}
			}

			return false;
		}

		public static	bool	StoreLogins()
		{
			lock (m_lock)
			{
				return StoreLoginsWorker();
			}
		}

		// save logins to file, not hklm !!
		private	static	bool StoreLoginsWorker()
		{
			Logger.Log("StoredLogins_StoreLogins", Logger.Verbosity.DEFAULT);
			Logger.Indent();
			try
			{
				if (HasRegistryLoginFromHKLM())
				{
					Logger.Log("StoredLogins_StoreLogins_TLC", Logger.Verbosity.DEFAULT);
					return true;
				}

				if (m_fsw != null)
				{
					// Pauses the watcher so this write does not trigger a reload of itself. The
					// finally block re-arms it on every exit path.
					m_fsw.IgnoreFileChanges();
				}

				string strPath = GetStoredLoginsFilePath();

				// An empty cache deletes the file instead of writing an empty one.
				if (m_listLogins == null || m_listLogins.Count == 0)
				{
					if (File.Exists(strPath))
					{
						Logger.Log("StoredLogins_StoreLogins_NoLoginsDeleting" + Util.StringValueOrNullStr(strPath), Logger.Verbosity.DEFAULT);
						try
						{
							File.Delete(strPath);
						}
						catch (Exception ex)
						{
							Logger.Log("StoredLogins_StoreLogins_NoLoginsDeleting_Error" + ex.Message, Logger.Verbosity.DEFAULT);
							return false;
						}
					}

					return true;
				}

				if (strPath != null)
				{
					string	strData	= BuildStringFromLogins();

					EncryptedFiles.EncryptedStringFile	esf		= new EncryptedFiles.EncryptedStringFile(strPath);
					// Passes the current cipher version, plus a callback that protects the same
					// XML with Util.Protect under CurrentUser scope.
					esf.EncryptContent(strData, STORED_LOGIN_CIPHER_VERSION,
						() => {
							return Util.Protect(strData, Constants.REG_ENT_APPLOGINS, DataProtectionScope.CurrentUser); 
						}, 0);

					// Adds Hidden to the file's existing attributes rather than replacing them.
					File.SetAttributes(strPath, File.GetAttributes(strPath) | FileAttributes.Hidden);

					Logger.Log("StoredLogins_StoreLogins_Finished", Logger.Verbosity.DEFAULT);
					// The mirror result is ignored, so the save counts as successful even if
					// syncing fails.
					bool	ignoreErrorsWhileSyncing = SyncWithLocalLow();

					return true;
				}

				Logger.Log("StoredLogins_StoreLogins_FilePathUnknown", Logger.Verbosity.DEFAULT);
			}
			catch (FileNotFoundException)
			{
				Logger.Log("StoredLogins_StoreLogins_FileNotExistingWarning", Logger.Verbosity.DEFAULT);
			}
			catch (Exception ex)
			{
				Logger.Log("StoredLogins_StoreLogins_Error" + ex.ToString(), Logger.Verbosity.DEFAULT);
			}
			finally
			{
				if (m_fsw != null)
				{
					m_fsw.WatchForFileChanges();
				}

				Logger.Unindent();
				Logger.Log("StoredLogins_StoreLogins_ID9_Done", Logger.Verbosity.DEFAULT);
			}

			return false;
		}

		private	static	string	BuildStringFromLogins()
		{
			// The cache is serialized without indentation into a StringBuilder.
			XmlDocument doc = StoredLoginXmlHelper.BuildXmlDocument(m_listLogins, Constants.XML_NODE_APPLOGINS);
			XmlWriterSettings settings = new XmlWriterSettings
			                             	{
			                             		Indent = false
			                             	};
			StringBuilder strBuilder = new StringBuilder();
			using (XmlWriter xmlw = XmlWriter.Create(strBuilder, settings))
			{
				if (doc != null)
				{
					doc.Save(xmlw);
				}
			}

			return strBuilder.ToString();
		}

		/// <summary>
		/// Reads the field without taking m_lock.
		/// </summary>
		public	static	CurrentUserData	GetRegistryLogin()
		{
			return m_regLogin;
		}

		public static bool HasRegistryLoginFromHKLM()
		{
			return m_regLogin != null && m_regLogin.LoadedFromHKLM;
		}

		/// <summary>
		/// Compares aliases case-insensitively. It never reloads, so it returns false before the
		/// first load.
		/// </summary>
		public static bool ContainsAlias(string alias)
		{
			lock (m_lock)
			{
				if (m_listLogins == null || m_listLogins.Count == 0)
				{
					return false;
				}

				foreach (AppLogin login in m_listLogins)
				{
					if (login.Alias.Equals(alias, StringComparison.OrdinalIgnoreCase))
						return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Mirrors the login file between the home folder and a LocalLow subfolder; the newer copy
		/// wins. It is skipped when the app was started from IE protected mode.
		/// </summary>
		public static bool SyncWithLocalLow()
		{
			if (Common.StartedFromIEProtectedMode)
			{
				return false;
			}

			string	strLowFolder = Util.GetLocalLowFolderPath();
			if (string.IsNullOrEmpty(strLowFolder) || !Directory.Exists(strLowFolder))
			{
				return false;
			}

			try
			{
				string	strHomePath	= GetStoredLoginsFilePath();
				if (!File.Exists(strHomePath))
				{
					return false;
				}

				DirectoryInfo	di			= Directory.CreateDirectory(Path.Combine(strLowFolder, Common.APP_NAME_SHORT));
				string			strLowPath	= Path.Combine(strLowFolder, Common.APP_NAME_SHORT, FILE_NAME_STORED_LOGINS);

				FileInfo		fiHome		= new FileInfo(strHomePath);
				FileInfo		fiLow		= new FileInfo(strLowPath);

				if (fiHome.Exists)
				{
					DateTime	dtHome		= fiHome.LastWriteTime;
					// A missing LocalLow file reports the earliest possible file time, so the home
					// copy gets pushed out. If LocalLow was written at 10:05 and home at 10:00,
					// LocalLow overwrites home. Equal times copy home outward.
					if (dtHome.CompareTo(fiLow.LastWriteTime) < 0)
					{
						Util.CopyFile(strLowPath, strHomePath, true);

						Logger.Log("StoredLogins_SyncWithLocalLow_LocalLow", Logger.Verbosity.DEFAULT);
						return true;
					}
				}

				Util.CopyFile(strHomePath, strLowPath, true);

				Logger.Log("StoredLogins_SyncWithLocalLow_Normal", Logger.Verbosity.DEFAULT);
				return true;
			}
			catch (Exception ex)
			{
				Logger.Log("StoredLogins_SyncWithLocalLow_Error" + ex.Message, Logger.Verbosity.DEFAULT);
			}

			return false;
		}

		/// <summary>
		/// Uses List.Contains, which relies on Equals, and never reloads.
		/// </summary>
		public	static	bool	ContainsLogin(AppLogin login)
		{
			lock (m_lock)
			{
				return (login != null && m_listLogins != null) ? m_listLogins.Contains(login) : false; 
			}
		}

		public	static	int	CountOccurrences(string username)
		{
			lock (m_lock)
			{
				if (m_listLogins == null)
				{
					return 0;
				}

				// Matches user names by exact, case-sensitive comparison.
				return m_listLogins.FindAll(login => login.Username.Equals(username)).Count;
			}
		}

		/// <summary>
		/// Matches IDs case-insensitively through the EqualsIgnoreCase extension. A null or empty
		/// ID returns false.
		/// </summary>
		public static bool ContainsLoginWithID(string ID)
		{
			lock (m_lock)
			{
				if (string.IsNullOrEmpty(ID) || m_listLogins == null)
				{
					return false;
				}

				foreach (AppLogin login in m_listLogins)
				{
					if (ID.EqualsIgnoreCase(login.ID))
						return true;
				}
			}

			return false;
		}
	}
}
