/*
 * Keeps one static, process-wide list of stored logins, filled lazily by ReadLogins from the
 * registry entry and an encrypted file in the user's home folder. Every change (add, remove,
 * default flag) rewrites the whole file through StoreLogins, which serializes the list to XML,
 * encrypts it, hides the file and then syncs it with a LocalLow copy. A registry login loaded from
 * HKLM stops both reading and writing of the user file. mLoadedUserData is set only inside
 * ReadLogins, so HKLM checks made before any read see no registry login.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using QuameLor.Core.ClassExtensions;
using Signer;

namespace QuameLor.Core.Login
{
    public class StoredLoginManager
    {
        /// <summary>
        /// The same file name is used in the home folder and in the LocalLow copy.
        /// </summary>
        private const string SL_FILENAME = "applogins.dat";

        /// <summary>
        /// Stores with a version below this are decrypted through Util.Unprotect and are then
        /// re-saved; StoreLogins writes version 2, which equals this value.
        /// </summary>
        private const int SL_ENC_VER = 2;
        /// <summary>
        /// Cached path, resolved again whenever it is null or the file no longer exists.
        /// </summary>
        private static string mStoreFilepath = null;
        /// <summary>
        /// Shared list, null until the first ReadLogins; the public methods read and change it in
        /// place.
        /// </summary>
        private static List<AppLogin> mLogins = null;
        /// <summary>
        /// Registry entry adopted by ReadLogins; it is set only when a registry login is found and
        /// is not reset when none is found.
        /// </summary>
        private static CurrentUserData mLoadedUserData = null;
        /// <summary>
        /// Starts at 1 and takes the file's version when the file is encrypted, or SL_ENC_VER when
        /// the store is empty or missing.
        /// </summary>
        private static int mEncryptionVersion = 1;

        public static int EncryptionVersion
        {
            get => StoredLoginManager.mEncryptionVersion;
            private set => StoredLoginManager.mEncryptionVersion = value;
        }

        /// <summary>
        /// Bit flags for GetLogins: SL_602 | SL_SOFA = 0x05 selects 602 and Sofa logins. SL_ALL is
        /// a separate bit, not the union of the others, and is checked by equality.
        /// </summary>
        [Flags]
        public enum StoredLoginType
        {
            SL_602 = 0x01,
            SL_COMPANY = 0x02,
            SL_SOFA = 0x04,
            SL_ALL = 0x08,
        };

        /// <summary>
        /// Re-resolves the path while the calling app is switched to Signer; the previous app is
        /// restored in finally, even if resolution throws.
        /// </summary>
        private static string GetFilePath()
        {
            if (mStoreFilepath == null || !System.IO.File.Exists(mStoreFilepath))
            {
                eCallingApp oldApp = Util.GetCallingApp();
                try
                {
                    Util.SetCallingApp(eCallingApp.Signer);
                    // Copy file from 'Path' to 'AppData/Local/$LTAPPNAME$/'
                    mStoreFilepath = Util.MoveFromInstallPathToUser(null, SL_FILENAME, Util.GetHomeFolder(), null);
                    Logger.DebugLog("StoredLoginManager.GetFilePath() : " + mStoreFilepath);
                }
                finally { Util.SetCallingApp(oldApp); }
            }
            return mStoreFilepath;
        }
        /// <summary>
        /// Rebuilds the list in place: it adds at most one registry login, stops there if that
        /// login came from HKLM, and otherwise appends the logins decrypted from the file. It may
        /// then re-save the store and forget the registry entry.
        /// </summary>
        private static void ReadLogins()
        {
            Logger.Log("\tStoredLoginManager.ReadLogins()", Logger.Verbosity.DEFAULT);
            Logger.Indent(1);
            try
            {
                Util.CheckInitialized();
                // Before reading, make sure our array is empty

                if (mLogins == null)
                {
                    mLogins = new List<AppLogin>();


                }
                else
                    mLogins.Clear();



                Logger.Log("Platform check", Logger.Verbosity.DEFAULT);

                // Now read from Registry and populate mLogins
                CurrentUserData regEntry = new CurrentUserData(true);


                // 602ID login
                if (regEntry.Type == CurrentUserData.LoginType.Login602ID && regEntry.Has602ID())
                {
                    Logger.Log("\t\t602ID login found in Registry", Logger.Verbosity.DEFAULT);
                    // mLoadedUserData must be set here, because the HKLM check and the re-save
                    // decision below both read it.
                    mLoadedUserData = regEntry;
                    // The preset resource string is passed only for entries loaded from HKLM;
                    // others get null.
                    mLogins.Add(new AppLogin602(regEntry, (regEntry.LoadedFromHKLM) ? QuameLor.Core.Properties.Resources.StoredLogin_PreSet_HKLM : null,
                        ServiceEnvironment.Prod));



                }
                // Company login
                // Name is used as a display hint, no need to store company ID and company name
                else if (regEntry.Type == CurrentUserData.LoginType.LoginCompany)
                {
                    Logger.Log("\t\tCompany login found in Registry", Logger.Verbosity.DEFAULT);
                    mLoadedUserData = regEntry;
                    mLogins.Add(new AppLoginCompany(regEntry, (regEntry.LoadedFromHKLM) ? QuameLor.Core.Properties.Resources.StoredLogin_PreSet_HKLM : null));
                }
                else if (regEntry.Type == CurrentUserData.LoginType.LoginSofa)
                {
                    // A Sofa entry with an empty user name is ignored, so no registry login is
                    // adopted.
                    if (!String.IsNullOrEmpty(regEntry.UserName))
                    {
                        Logger.Log("\t\tSofa login found in Registry", Logger.Verbosity.DEFAULT);

                        mLoadedUserData = regEntry;
                        mLogins.Add(new AppLoginSofa(regEntry, (regEntry.LoadedFromHKLM) ? QuameLor.Core.Properties.Resources.StoredLogin_PreSet_HKLM : null, ServiceEnvironment.Prod));
                    }
                }

                // DO NOT READ LOGINS FROM USER STORE
                // IF THE LOGIN IS SET FROM HKLM
                if (HasRegistryLoginFromHKLM())
                {
                    Logger.Log("\tAdmin login set. Not reading logins stored in user store.", Logger.Verbosity.DEFAULT);
                    // When the login came from HKLM, the list holds only that login; the file and
                    // the re-save step are skipped, and finally still unindents.
                    return;
                }

                // The parser sets this to true when it skipped invalid entries, which forces the
                // re-save below.
                bool shouldStore = false; // Set to true if the storage file is corrupted

                // User store
                // Check "filesystem" - migrate from older verions
                try
                {
                    // A missing file raises FileNotFoundException, which is handled below as a new
                    // store.
                    EncryptedStringFile read = new EncryptedStringFile(GetFilePath());
                    string encryptLogins = read.Load();

                    // Plain content keeps the current EncryptionVersion (1 on first use), which
                    // sends it down the Util.Unprotect path.
                    if (read.IsEncrypted)
                        EncryptionVersion = read.Version;

                    if (!String.IsNullOrEmpty(encryptLogins))
                    {
                        string logins;

                        // Example: a version 1 file is decoded with Util.Unprotect, and since 1 <
                        // 2 the check below rewrites it as version 2.
                        if (EncryptionVersion < SL_ENC_VER)
                            logins = Util.Unprotect(encryptLogins, Constants.REG_ENT_APPLOGINS, out _);
                        else
                            logins = read.DecryptContent();

                        try
                        {
                            // If parsing throws, nothing from the file is appended and only the
                            // registry login, if any, remains in the list.
                            mLogins.AddRange(StoredLoginXmlHelper.ParseStoredLoginsXml(logins, LoginEncryptionMode.ProtectedPassword, out shouldStore));
                        }
                        catch (Exception x1)
                        {
                            Logger.Log("\t\tStoredLoginManager.ReadLogins() : " + x1.ToString());
                        }
                    }
                    else
                    {
                        // An empty store is treated as already being in the current format, so it
                        // alone does not force a re-save.
                        EncryptionVersion = SL_ENC_VER;
                    }
                }
                catch (FileNotFoundException)
                {
                    // Just migrated or a new install 
                    Logger.Log("\t\tStore is missing", Logger.Verbosity.DEFAULT);
                    EncryptionVersion = SL_ENC_VER;
                }
                catch (Exception x2)
                {
                    // Other read or decrypt errors are logged; the list keeps whatever was added
                    // before the error.
                    Logger.Log("\t\tStoredLoginManager.ReadLogins() : " + x2.ToString());
                }

                // If mLoadedUserData==null stored logins should be re-saved in case there are some
                // registered users and no Windows accounts were read - possible migration from old version
                // Also resave the store if there were problems with the Logins - invalid logins were skipped - save what was loaded
                if (mLoadedUserData != null || (EncryptionVersion < SL_ENC_VER) || shouldStore)
                {
                    // The store is re-saved to move a registry login into the file, to upgrade an
                    // old format, or to drop skipped entries. The registry entry is forgotten only
                    // after a successful store, so a failed write keeps it in the registry.
                    Logger.Log("\t\tShould re-save stored logins. [" + mLoadedUserData + "|" + shouldStore + "|" + mEncryptionVersion + "]", Logger.Verbosity.DEFAULT);
                    if (StoreLogins() && mLoadedUserData != null)
                    {
                        Logger.Log("\t\tForget workstation login.", Logger.Verbosity.DEFAULT);
                        regEntry.Forget(true);
                    }
                }
            }
            finally
            {
                Logger.Unindent(1);
                Logger.Log("\tStoredLoginManager.ReadLogins() - done", Logger.Verbosity.DEFAULT);
            }
        }

        // ========================================================
        // PUBLIC STATICS

        // Returns private logins list
        public static List<AppLogin> GetLogins(StoredLoginType type, bool bSort)
        {
            // Returns a new list, so sorting or editing it does not reorder the shared list,
            // although the login objects themselves are shared.
            List<AppLogin> results = new List<AppLogin>();


            // Check if login list is empty
            if (mLogins == null || mLogins.Count == 0)
            {
                // Read from registry and initialize mLogins
                Logger.Log("Stored logins are empty. Reading from Workstation, HKCU and User Store...", Logger.Verbosity.DEFAULT);
                // An empty list counts as unread, so a store with no logins is read again on every
                // call.
                ReadLogins();
            }
            else
                Logger.Log("Already have " + mLogins.Count + " stored logins.", Logger.Verbosity.DEFAULT);

            // Match by type
            if (mLogins != null)
            {
                foreach (AppLogin obj in mLogins)
                {
                    // SL_ALL returns every entry whatever its type; other flags match by runtime
                    // type with is, so subclasses of the three login types also match.
                    if (type == StoredLoginType.SL_ALL)
                        results.Add(obj);
                    else if (obj is AppLogin602 && (type & StoredLoginType.SL_602) != 0)
                        results.Add(obj);
                    else if (obj is AppLoginCompany && (type & StoredLoginType.SL_COMPANY) != 0)
                        results.Add(obj);
                    else if (obj is AppLoginSofa && (type & StoredLoginType.SL_SOFA) != 0)
                        results.Add(obj);
                }
            }

            // Sort by alias alphabetically
            if (bSort)
            {
                if (results.Count >= 2)
                {
                    // Sorting happens only on the filtered copy; lists with fewer than two items
                    // are returned as they are.
                    results.Sort((login1, login2) => login1.Alias.CompareTo(login2.Alias));
                }
            }

            return results;
        }

        public static int GetLoginCount(StoredLoginType type)
        {
            // Counting runs a full GetLogins, which may trigger ReadLogins.
            return GetLogins(type, false).Count;
        }

        // Returns Default login
        public static AppLogin GetDefaultLogin()
        {
            // Check if login list is empty
            if (mLogins == null || mLogins.Count == 0)
            {
                // Read from registry and initialize mLogins
                Logger.Log("\t\tStored logins are empty. Reading them from registry.", Logger.Verbosity.DEFAULT);
                // If the read fails partway, mLogins is still a list here, so the loop below only
                // needs it to be non-null.
                ReadLogins();
            }

            // Find default in list
            foreach (AppLogin c in mLogins)
            {
                // The first entry flagged as default wins; null means none is flagged.
                if (c.IsDefault)
                    return c;
            }
            return null;
        }

        // Sets defailt login
        public static bool SetDefaultLogin(AppLogin login)
        {
            if (login == null)
            {
                Logger.Log("SetDefaultLogin(): login == NULL");
                return false;
            }
            // Check if login list is empty
            if (mLogins == null || mLogins.Count == 0)
            {
                // Read from registry and initialize mLogins
                Logger.Log("SetDefaultLogin(): Login list is empty. Reading from Registry...");
                ReadLogins();
            }

            Logger.Log($"SetDefaultLogin('{login.Alias}', '{login.GetType().Name}')");

            // First, reset default login
            foreach (AppLogin l in mLogins)
            {
                // Every entry equal to login becomes default and all others lose the flag; if
                // login is not in the list, no entry stays default, but the list is still stored.
                l.SetDefault(l.Equals(login));
            }

            // Save settings
            return StoreLogins();
        }

        public static bool ClearDefaultLogin(bool bSave)
        {
            // Check if login list is empty
            if (mLogins == null || mLogins.Count == 0)
            {
                // Read from registry and initialize mLogins
                Logger.Log("Stored logins are empty. Reading them from registry.", Logger.Verbosity.DEFAULT);
                ReadLogins();
            }
            // First, reset default login
            foreach (AppLogin l in mLogins)
                l.SetDefault(false);

            // AddLogin passes false so that it can clear the flags now and write the file once
            // after adding.
            if (!bSave)
                return true;
            return StoreLogins();
        }

        // Adds new login to list
        public static bool AddLogin(AppLogin login)
        {
            if (login == null)
            {
                return false;
            }
            // If this login is default, then we must first unset default flag from all others
            Logger.Log($"AddLogin({((login.IsDefault) ? "*" : "")}{login.Alias}, '{login.GetType().Name}')");
            // Clearing first keeps the new entry as the only default; ClearDefaultLogin may itself
            // call ReadLogins before the null check below.
            if (login.IsDefault)
            {
                ClearDefaultLogin(false);
            }

            // Only a null list triggers a read here, not an empty one.
            if (mLogins == null)
            {
                Logger.Log("AddLogin(): Login list is empty. Reading from Registry...");
                ReadLogins();
            }

            // If it's the only element in a list, then set it to default?
            if (mLogins.Count == 0)
            {
                // The first entry in an empty list becomes default even if its own flag was false.
                Logger.Log("Setting first login as default.");
                login.SetDefault(true);
            }

            mLogins.Add(login);
            // The whole list, including the new entry, is rewritten to the file.
            return StoreLogins();
        }

        // Removes existing login from list
        public static bool RemoveLogin(AppLogin login)
        {
            if (login == null)
                return false;

            if (mLogins != null)
            {
                Logger.Log($"RemoveLogin({((login.IsDefault) ? "*" : "")}{login.Alias}, '{login.GetType().Name}')");


                // List.Remove uses Equals and removes only the first match; if there is no match,
                // nothing is saved and false is returned.
                if (mLogins.Remove(login))
                {
                    return StoreLogins();
                }
                else
                {
                    Logger.Log("RemoveLogin(): Login item not found in store list!");
                }
            }
            return false;
        }

        public static bool StoreLogins()
        {
            Logger.Log("\tStoredLoginManager.StoreLogins()", Logger.Verbosity.DEFAULT);
            Logger.Indent(1);
            try
            {
                // With an HKLM login the call reports success without writing anything.
                if (HasRegistryLoginFromHKLM())
                {
                    Logger.Log("\tLogin was set by admin. Not storing stored user logins.", Logger.Verbosity.DEFAULT);
                    return true;
                }


                string path = GetFilePath();
                {
                    // If store is empty, delete the file
                    if (mLogins == null || mLogins.Count == 0)
                    {
                        if (System.IO.File.Exists(path))
                        {
                            Logger.Log("Deleting stored logins file: " + path);
                            try { System.IO.File.Delete(path); }
                            catch (Exception x1)
                            {
                                Logger.Log("Could not delete stored logins file: " + x1.Message);
                                return false;
                            }

                        }
                        return true;
                    }

                    if (path != null)
                    {
                        EncryptedStringFile store = new EncryptedStringFile(path);
                        string xml = LoginsToXmlString();

                        // The XML is written as encryption version 2, and the callback gives the
                        // Util.Protect form of the same XML.
                        store.EncryptContent(xml, 2, () => Util.Protect(xml, Constants.REG_ENT_APPLOGINS));

                        // The hidden attribute is added to the attributes the file already has.
                        System.IO.File.SetAttributes(path, System.IO.File.GetAttributes(path) | FileAttributes.Hidden);



                        Logger.Log("\t\tStoredLoginManager.StoreLogins() - Done.", Logger.Verbosity.DEFAULT);
                        // Try to synchronize with LocalLow path
                        var result = SyncWithLocalLow();

                        // The LocalLow sync result does not change the return value; success
                        // depends only on the local write.
                        return true;
                    }
                    else
                    {
                        Logger.Log("Failed to create file path: " + path);
                    }
                }
            }
            catch (FileNotFoundException)
            {
                // Both caught cases fall through to return false.
                Logger.Log("No stored logins file found", Logger.Verbosity.DEFAULT);
            }
            catch (Exception x2)
            {
                Logger.Log("\t\tStoredLoginManager.StoreLogins() - Exception: " + x2.ToString());
            }
            finally
            {
                Logger.Unindent(1);
                Logger.Log("\tStoredLoginManager.StoreLogins() - done", Logger.Verbosity.DEFAULT);
            }
            return false;
        }

        // Synchronize application data with LocalLow folder path if present
        // Attempt to store or read newer version of file present in LocalLow
        // Copy between LocalLow and Local folders bidirectionaly, based on newer or don't exist

        public static bool HasRegistryLogin()
        {
            // Reflects the last registry entry adopted by ReadLogins; it is false before any read.
            return (mLoadedUserData != null);
        }

        public static CurrentUserData GetRegistryLogin()
        {
            return mLoadedUserData;
        }

        public static bool HasRegistryLoginFromHKLM()
        {
            // This depends on ReadLogins having run; before that, StoreLogins and ReadLogins treat
            // the login as not set by an admin.
            if (mLoadedUserData != null)
                return mLoadedUserData.LoadedFromHKLM;
            return false;
        }

        public static bool ContainsAlias(string alias)
        {
            // No read is triggered here; aliases are compared ignoring case.
            if (mLogins == null || mLogins.Count == 0)
                return false;

            foreach (AppLogin l in mLogins)
            {
                if (l.Alias.Equals(alias, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Copies the store in one direction only: if the local file is older than the LocalLow
        /// copy, the LocalLow copy overwrites it; otherwise the local file overwrites the LocalLow
        /// copy. A missing LocalLow file reports the earliest possible write time, so the local
        /// file is copied, and equal times also copy local to LocalLow. Nothing is done in IE
        /// protected mode or when there is no LocalLow folder.
        /// </summary>
        public static bool SyncWithLocalLow()
        {
            if (Common.StartedFromIEProtectedMode)
                return false;

            string pathLocalLow = Util.GetLocalLowFolderPath();
            if (String.IsNullOrEmpty(pathLocalLow) || !Directory.Exists(pathLocalLow))
                return false;

            try
            {
                string pathStore = GetFilePath();
                if (!System.IO.File.Exists(pathStore))
                    return false;

                // The app subfolder is created before the copy, because File.Copy does not create
                // directories.
                Directory.CreateDirectory(Path.Combine(pathLocalLow, Common.APP_NAME_SHORT));

                string pathStoreLL = Path.Combine(pathLocalLow, Common.APP_NAME_SHORT, SL_FILENAME);

                FileInfo finfoStore = new FileInfo(pathStore);
                FileInfo finfoStoreLL = new FileInfo(pathStoreLL);

                if (finfoStore.Exists)
                {
                    if (finfoStore.LastWriteTime.CompareTo(finfoStoreLL.LastWriteTime) == -1)
                    {
                        // LocalLow store file is newer
                        System.IO.File.Copy(pathStoreLL, pathStore, true);
                        Logger.Log("Copied applogins.dat from LocalLow to local");
                        return true;
                    }
                }
                // Store file is newer (or doesn't exist) - copy it to LocalLow
                System.IO.File.Copy(pathStore, pathStoreLL, true);
                Logger.Log("Copied applogins.dat from local to LocalLow");
                return true;
            }
            catch (Exception x)
            {
                Logger.Log("SyncWithLocalLow() failed: " + x.Message);
                return false;
            }
        }

        public static bool ContainsLogin(AppLogin login)
        {
            if (login != null && mLogins != null)
            {
                // List.Contains matches by Equals, the same comparison used by SetDefaultLogin and
                // RemoveLogin.
                return mLogins.Contains(login);
            }
            return false;
        }

        public static int CountOccurrences(string username)
        {
            if (mLogins == null)
                return 0;
            // Unlike ContainsAlias, user names are compared case-sensitively here.
            return mLogins.FindAll((login) => login.Username.Equals(username)).Count;
        }

        public static bool ContainsLoginWithID(string ID)
        {
            if (String.IsNullOrEmpty(ID) || mLogins == null)
                return false;

            foreach (AppLogin login in mLogins)
            {
                // Null or empty IDs return false before the loop; other IDs are compared ignoring
                // case.
                if (ID.EqualsIgnoreCase(login.ID))
                    return true;
            }
            return false;
        }

        private static string LoginsToXmlString()
        {
            XmlWriterSettings settings = new XmlWriterSettings
            {
                Indent = false
            };

            var stringBuilder = new StringBuilder();

            using (var writer = XmlWriter.Create(stringBuilder, settings))
            {
                // If no document is built, the method returns an empty string, and StoreLogins
                // still encrypts and writes it.
                var document = StoredLoginXmlHelper.BuildXmlDocument(mLogins, Constants.Version);
                if (document != null)
                {
                    document.Save(writer);
                }
            }

            return stringBuilder.ToString();
        }

    }
}
