/*
 * Serves the program's runtime settings from up to three appSettings files merged into one
 * in-memory collection: the engine config under the install directory's Engine folder, the
 * process's own application config, and an optional custom file chosen with SetCustomConfig or
 * ConfigPath. Reads go through AppSettings, which reloads everything when SetModified was called
 * or when FileChanged sees a newer write time on one of those files. The same reload rebuilds the
 * convertEngines and customEngines sections and the extension-to-engine index used by
 * GetConvertEngine. The deployment environment is derived from the settings once and cached until
 * a reload changes the Environment key or a caller assigns it. Typed getters turn raw strings into
 * bools, ints, paths and certificates, falling back to caller defaults and logging each read
 * unless told not to.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Web;
using System.IO;

using System.Configuration;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.InteropServices;

using System.Diagnostics;

namespace Dalvavia
{
  public static class Configuration
  {
    /// <summary>
    /// Fallback for WSDLVersion when the WSDLVersion key is absent or is not a valid integer.
    /// </summary>
    public static int CurrentWSDLVersion = 2;

		/// <summary>
		/// File name looked up under Utils.LTD_InstallDir + "Engine\\"; it is the lowest settings
		/// layer, and LoadConvertEngines does nothing when this file is missing.
		/// </summary>
		public static string EngineConfigName = "Engine.config";

    /// <summary>
    /// Being ThreadStatic, each thread has its own flag, so turning logging off on one thread
    /// leaves other threads logging; every thread starts with false.
    /// </summary>
    [ThreadStatic]
    public static bool DebugLogDisabled = false;

    /// <summary>
    /// Log level for the value traces written by GetBool, GetInt, GetString and LoadCertificate.
    /// </summary>
    public static Utils.LogLevels ReadConfigLogLevel = Utils.LogLevels.Info;


    /// <summary>
    /// Modifies the path used for loading the runtime parameters
    /// </summary>
    public static void SetCustomConfig(string InstallDir, string ConfigName)
    {
      // A null ConfigName clears the custom file. Otherwise the name is appended to InstallDir by
      // plain concatenation, so InstallDir must end with a separator, e.g. "C:\\App\\" +
      // "Site.config" gives "C:\\App\\Site.config".
      string configPath = ConfigName;
      configPath = (configPath == null) ? "" : InstallDir + configPath;

      if (configPath != ConfigPath)
      {
        // An empty path is accepted and switches the custom layer off. A non-empty path must
        // exist, or the current setting is kept and only a warning is logged. A successful change
        // also moves the custom file to the top of the precedence order and forces the next
        // AppSettings read to reload.
        if (configPath == "" || File.Exists(configPath))
        {
          Utils.Log(Utils.LogLevels.Info, "ConfigPath set to '{0}'", configPath);
          PreferCustomConfig = true;
          ConfigPath = configPath;
          SetModified();
        }
        else Utils.Log(Utils.LogLevels.Warning, "Failed to set ConfigPath, file not found: {0}", configPath);
      }
    }

    /// <summary>
    /// Holds the resolved custom file path, with "" meaning none. Assigning it directly skips
    /// ConfigPath's %ENV% substitution and does not call SetModified.
    /// </summary>
    public static string CustomConfigPath = "";

    /// <summary>
    /// Copies every key of one file's named appSettings-type section into Collection, overwriting
    /// values already there, so the order of the caller's calls sets the precedence between files.
    /// An empty path, a missing file, or a section that is absent or of another type leaves
    /// Collection unchanged. Null values are stored as "", and any failure is logged and swallowed
    /// rather than thrown.
    /// </summary>
    private static void LoadSettings(string Path, string SectionName, ref NameValueCollection Collection)
    {
      if (Path == "") return;
      try
      {

        if (DebugLogDisabled == false)
          Utils.Log(Utils.LogLevels.Info, "LoadSettings({0}, {1}) - START", Path, SectionName);

        if (File.Exists(Path) == false)
        {
          if (DebugLogDisabled == false)
            Utils.Log(Utils.LogLevels.Error, "File not exist: {0}", Path);
          return;
        }
        var configFile = new ExeConfigurationFileMap { ExeConfigFilename = Path };
        var execonfig = ConfigurationManager.OpenMappedExeConfiguration(configFile, ConfigurationUserLevel.None);
        var section = execonfig?.GetSection(SectionName) as AppSettingsSection;
        if (section != null)
        {
          foreach (string k in section.Settings.AllKeys)
          {
            var v = section.Settings[k].Value;
            try
            {
              Collection[k] = v ?? "";
            }
            catch (Exception Ex)
            {
              if (DebugLogDisabled == false)
                Utils.Log(Utils.LogLevels.Error, "Exception: {0}", Ex.ToString());
            }
          }
        }
      }
      catch (Exception Ex)
      {
        if (DebugLogDisabled == false)
          Utils.Log(Utils.LogLevels.Error, "Exception: {0}", Ex.ToString());
      }
      if (DebugLogDisabled == false)
        Utils.Log(Utils.LogLevels.Info, "LoadSettings - END");
    }

    /// <summary>
    /// Sets where the custom file sits in LoadAppSettings: above the application config when true,
    /// just above the engine config when false. LoadConvertEngines ignores it.
    /// </summary>
    public static bool PreferCustomConfig = false;
    public static string ConfigPath
    {
      get { return CustomConfigPath; }
      set
      {
        // %ENV% is replaced with the Environment key read straight from the process's own
        // application config, not from the merged collection. Without that key, "_%ENV%" is
        // dropped first and then any bare "%ENV%". For example, "Custom_%ENV%.config" becomes
        // "Custom_pre.config" with Environment "pre", and "Custom.config" without it.
        CustomConfigPath = (value == null) ? "" : value;

        // Environment-specific custom config file name
        if (CustomConfigPath.Contains("%ENV%"))
        {

          // Load global Env to modify %ENV%
          var Env = ConfigurationManager.AppSettings.Get("Environment");
          if (!string.IsNullOrEmpty(Env))
            CustomConfigPath = CustomConfigPath.Replace("%ENV%", Env);
          else CustomConfigPath = CustomConfigPath.Replace("_%ENV%", "").Replace("%ENV%", "");
        }
      }
    }

    public static string DebugLogPath
    {
      get
      {
        // Reading through AppSettings may trigger a reload; a missing key yields "".
        var dl = AppSettings["DebugLogPath"];
        return dl == null ? "" : dl;
      }
    }

    /// <summary>
    /// Caches the value worked out by the Environment getter. bEnvironmentSet marks it valid, and
    /// AppSettings clears that flag when a reload changes the Environment key.
    /// </summary>
    public static SecustampUrls.Environment _Environment;
    public static bool bEnvironmentSet = false;

    public static SecustampUrls.Environment Environment
    {
      get
      {

        // Once computed or assigned, the cached value is returned without reading settings again.
        if (bEnvironmentSet) return _Environment;

        string result = AppSettings["Environment"];
        // Without an Environment key, a "true" in any case in Pre-production or Preproduction
        // selects pre-production. Otherwise the empty result falls through to the default branch.
        if (string.IsNullOrEmpty(result))
        {
          result = AppSettings["Pre-production"];
          if (result != null && result.ToLower() == "true") result = "pre";
          else
          {
            result = AppSettings["Preproduction"];
            if (result != null && result.ToLower() == "true") result = "pre";
            else result = "";
          }
        }

        // Matching is case-insensitive and covers long and short spellings. Any unrecognised or
        // empty value maps to QSPROD, e.g. "Prod" becomes Production and "staging" becomes QSPROD.
        result = result.ToLower();
        if (result == "dev" || result == "development")            // Development environment
          _Environment = SecustampUrls.Environment.Development;
        else if (result == "pre" || result == "pre-production" || result == "preproduction")	  // Pre-production environment
          _Environment = SecustampUrls.Environment.Preproduction;
        else if (result == "prod" || result == "production")		  // Production environment
          _Environment = SecustampUrls.Environment.Production;
        else if (result == "qtsp" || result == "certv")
          _Environment = SecustampUrls.Environment.QTSP;
        else if (result == "qsprod") _Environment = SecustampUrls.Environment.QSPROD;
        else if (result == "qspre") _Environment = SecustampUrls.Environment.QSPRE;
        else if (result == "qstest") _Environment = SecustampUrls.Environment.QSTEST;
        else if (result == "qsdev") _Environment = SecustampUrls.Environment.QSDEV;
        else
          _Environment = SecustampUrls.Environment.QSPROD;

        bEnvironmentSet = true;

        if (DebugLogDisabled == false)
          Utils.Log(Utils.LogLevels.Debug, "Environment = {0}", GetEnvironmentCode(_Environment));

        return _Environment;
      }
      set
      {
        // Marks the value as set so the getter stops deriving it from settings. A later reload
        // that changes the Environment key clears this flag and overrides the assignment.
        bEnvironmentSet = true;
        _Environment = value;
        Utils.Log(Utils.LogLevels.Debug, "Configuration.Environment set to {0}", Configuration.EnvironmentCode);
      }
    }

    public static string EnvironmentCode
    {
      get
      {
        return GetEnvironmentCode(Environment);
      }
      set
      {
        // Parses an enum member name such as "Development" or "QSPRE", case-sensitively, rather
        // than the short code the getter returns. Text that names no member makes Enum.Parse
        // throw.
        Environment = (SecustampUrls.Environment)Enum.Parse(typeof(SecustampUrls.Environment), value);
      }
    }

    /// <summary>
    /// Turns an environment into its short code. QTSP reports "CERTV", and any value without a case
    /// reports "QSPROD".
    /// </summary>
    public static string GetEnvironmentCode(SecustampUrls.Environment env)
    {
      switch (env)
      {
        case SecustampUrls.Environment.Development: return "DEV";
        case SecustampUrls.Environment.Preproduction: return "PRE";
        case SecustampUrls.Environment.Production: return "PROD";
        case SecustampUrls.Environment.QTSP: return "CERTV";
        case SecustampUrls.Environment.QSPROD: return "QSPROD";
        case SecustampUrls.Environment.QSPRE: return "QSPRE";
        case SecustampUrls.Environment.QSTEST: return "QSTEST";
        case SecustampUrls.Environment.QSDEV: return "QSDEV";
        default: return "QSPROD";
      }
    }

    public static SecustampUrls.Environment QualifiedEnvironment
    {
      get
      {
        // Maps the three plain environments to their QS counterparts, e.g. Preproduction becomes
        // QSPRE. QTSP and the QS values pass through unchanged.
        var result = Environment;
        switch (result)
        {
          case SecustampUrls.Environment.Development: result = SecustampUrls.Environment.QSDEV; break;
          case SecustampUrls.Environment.Preproduction: result = SecustampUrls.Environment.QSPRE; break;
          case SecustampUrls.Environment.Production: result = SecustampUrls.Environment.QSPROD; break;
        }
        if (DebugLogDisabled == false)
          Utils.Log(Utils.LogLevels.Info, "QualifiedEnvironment = {0}", GetEnvironmentCode(result));
        return result;
      }
    }

    /// <summary>
    /// Maps each checked file path, exactly as spelled, to the newest last-write time seen for it.
    /// </summary>
    private static Hashtable ConfigLastModified = new Hashtable();

    /// <summary>
    /// Returns true the first time an existing file is checked, since the stored time starts at
    /// DateTime.MinValue. After that it returns true only when the write time is later than the
    /// stored one, and it records the new time as it does. A missing file always returns false and
    /// records nothing.
    /// </summary>
    private static bool FileChanged(string Path)
    {
      // Check for modifications
      var result = false;
      if (File.Exists(Path))
      {
        var LastModified = new FileInfo(Path).LastWriteTime;
        var OldLastModified = ConfigLastModified.ContainsKey(Path) ? (DateTime)ConfigLastModified[Path] : DateTime.MinValue;
        if (LastModified > OldLastModified)
        {
          result = true;
          ConfigLastModified[Path] = LastModified;
        }
      }
      return result;
    }

    private static bool Changed
    {
      get
      {
        // The || short-circuits, so when an earlier file reports a change, the later ones are not
        // checked this time. Their newer times are picked up on a later call, which then reloads
        // once more. The custom file counts only when a custom path is set.
        return FileChanged(Utils.LTD_InstallDir + "Engine\\" + EngineConfigName) ||
               FileChanged(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile) ||
               (CustomConfigPath != "" && FileChanged(CustomConfigPath));
      }
    }

    /// <summary>
    /// Replaced as a whole by LoadAppSettings rather than filled in place.
    /// </summary>
    private static NameValueCollection _AppSettings = new NameValueCollection();

    private static void LoadAppSettings()
    {
      // Precedence, lowest to highest: engine config, custom file (default mode), application
      // config, custom file (when PreferCustomConfig is set).
      // The layers are read into a new collection that replaces the old one whole, so keys
      // removed from the files are dropped and readers on other threads never see it half filled.
      var settings = new NameValueCollection();
      LoadSettings(Utils.LTD_InstallDir + "Engine\\" + EngineConfigName, "appSettings", ref settings);
      if (PreferCustomConfig == false) LoadSettings(CustomConfigPath, "appSettings", ref settings);
      LoadSettings(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile, "appSettings", ref settings);
      if (PreferCustomConfig == true) LoadSettings(CustomConfigPath, "appSettings", ref settings);
      _AppSettings = settings;
      // Recorded for DateTimeLoaded, which otherwise holds the class's initialisation time.
      _DateTimeLoaded = DateTime.Now;
    }

    private static NameValueCollection _ConvertEngines = new NameValueCollection();
    private static NameValueCollection _CustomEngines = new NameValueCollection();
    private static NameValueCollection _Extensions = new NameValueCollection();

    /// <summary>
    /// Rebuilds the convertEngines and customEngines collections from the engine config, the custom
    /// file and the application config, always in that order, then derives the extension index.
    /// Unlike LoadAppSettings, it clears and refills the shared collections in place. Without the
    /// engine config it returns at once and keeps the previous collections.
    /// </summary>
    private static void LoadConvertEngines()
    {
      var mainConfig = Utils.LTD_InstallDir + "Engine\\" + EngineConfigName;
      if (File.Exists(mainConfig) == false)
      {
        if (DebugLogDisabled == false)
          Utils.Log(Utils.LogLevels.Error, "Skipping LoadConvertEngines, file not found: {0}", mainConfig);
        return;
      }

      if (DebugLogDisabled == false)
        Utils.Log("LoadConvertEngines - START");
      _CustomEngines.Clear();
      _ConvertEngines.Clear();
      LoadSettings(Utils.LTD_InstallDir + "Engine\\" + EngineConfigName, "convertEngines", ref _ConvertEngines);
      LoadSettings(CustomConfigPath, "convertEngines", ref _ConvertEngines);
      LoadSettings(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile, "convertEngines", ref _ConvertEngines);
      if (DebugLogDisabled == false)
        Utils.Log("Found {0} Convert Engines", _ConvertEngines != null ? _ConvertEngines.Count : 0);

      LoadSettings(Utils.LTD_InstallDir + "Engine\\" + EngineConfigName, "customEngines", ref _CustomEngines);
      LoadSettings(CustomConfigPath, "customEngines", ref _CustomEngines);
      LoadSettings(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile, "customEngines", ref _CustomEngines);
      if (DebugLogDisabled == false)
        Utils.Log("Found {0} Custom Engines", _CustomEngines != null ? _CustomEngines.Count : 0);

      // Reindex extensions collection
      lock (_Extensions)
      {
        // Holding the lock while clearing and refilling keeps GetSupportedExtensions, which takes
        // the same lock, from listing a half-built index.
        _Extensions.Clear();
        // Each convertEngines key names an engine, and its value lists extensions separated by ','
        // or ';'. Both sides are trimmed and lowercased, and a later key claiming the same
        // extension replaces the earlier one. For example, key "Office" with "doc, DOCX;xls" maps
        // "doc", "docx" and "xls" to "office". An entry "*" becomes the fallback used by
        // GetConvertEngine.
        foreach (string Key in _ConvertEngines)
        {
          if (_ConvertEngines[Key] != null)
            foreach (string splitted in _ConvertEngines[Key].Split(new char[] { ',', ';' }))
            {
              var Ext = splitted.Trim().ToLower();
              var Eng = Key.Trim().ToLower();
              if (Ext != "" && Eng != "") _Extensions[Ext] = Eng;
            }
        }
      }

      if (DebugLogDisabled == false)
      {
        Utils.Log("Supported extensions: {0}", GetSupportedExtensions(','));
        Utils.Log("LoadConvertEngines - END");
      }

    }

    private static DateTime _DateTimeLoaded = DateTime.Now;
    public static DateTime DateTimeLoaded { get { return _DateTimeLoaded; } }

    /// <summary>
    /// Forces the next AppSettings read to reload even when no file time has changed.
    /// ConvertEngines, CustomEngines, GetSupportedExtensions and GetConvertEngine look only at
    /// Changed and do not see this flag.
    /// </summary>
    public static void SetModified()
    {
      _Modified = true;
    }

    private static bool _Modified = false;
    public static NameValueCollection AppSettings
    {
      get
      {
        // Either a pending SetModified or a newer file time reloads both the settings and the
        // engine tables before the read is served.
        if (_Modified || Changed)
        {
          var lastEnv = _AppSettings?["Environment"];
          LoadAppSettings();
          LoadConvertEngines();
          _Modified = false;

          var curEnv = _AppSettings?["Environment"];
          // The cached environment is dropped only when a non-empty Environment value existed
          // before and is now missing or different. If there was none before, a newly added key
          // leaves the cache as it was.
          if (!string.IsNullOrEmpty(lastEnv))
            if (string.IsNullOrEmpty(curEnv) || lastEnv != curEnv)
              bEnvironmentSet = false;
        }
        return _AppSettings;
      }
    }

    public static bool KeyExists(string KeyName)
    {
      // A key present with an empty value counts as existing, because LoadSettings stores null
      // values as "".
      return AppSettings[KeyName] != null;
    }

    public static string GetKey(string KeyName)
    {
      return AppSettings[KeyName];
    }

    public static bool GetBool(string KeyName, bool DefaultValue)
    {
      return GetBool(KeyName, DefaultValue, false);
    }

    public static bool GetBool(string KeyName, bool DefaultValue, bool Secret)
    {
      var result = AppSettings[KeyName];
      if (result == null) result = "";

      bool bResult;
      // Accepts "1" or "true" and "0" or "false" in any letter case. Anything else, including a
      // missing key or "yes", returns DefaultValue. Secret only suppresses the log line.
      if (result == "1" || result.ToLower() == "true") bResult = true;
      else if (result == "0" || result.ToLower() == "false") bResult = false;
      else bResult = DefaultValue;

      if (Secret == false && DebugLogDisabled == false)
        Utils.Log(ReadConfigLogLevel, "Configuration.GetBool('{0}', {1}) returning {2}", KeyName, DefaultValue, bResult.ToString().ToLower());

      return bResult;
    }

    public static int GetInt(string KeyName, int DefaultValue)
    {
      return GetInt(KeyName, DefaultValue, false);
    }

    public static int GetInt(string KeyName, int DefaultValue, bool Secret)
    {
      var result = AppSettings[KeyName];

      int iResult;
      try
      {
        // A missing or empty value gives DefaultValue. So does text that Convert.ToInt32 rejects,
        // such as "abc" or a number beyond the Int32 range.
        iResult = string.IsNullOrEmpty(result) ? DefaultValue : Convert.ToInt32(result);
      }
      catch { iResult = DefaultValue; }

      if (Secret == false && DebugLogDisabled == false)
        Utils.Log(ReadConfigLogLevel, "Configuration.GetInt('{0}', {1}) returning {2}", KeyName, DefaultValue, iResult);

      return iResult;
    }

    public static string GetString(string KeyName, string DefaultValue)
    {
      return GetString(KeyName, DefaultValue, true);
    }

    public static string GetString(string KeyName, string DefaultValue, bool UseEnvironment)
    {
      return GetString(KeyName, DefaultValue, UseEnvironment, false);
    }

    public static string GetString(string KeyName, string DefaultValue, bool UseEnvironment, bool Secret)
    {
      // First try to retrieve a value for KeyName+Enviroment, if does not exists, try with just KeyName
      var result = UseEnvironment ? AppSettings[KeyName + "_" + Environment.ToString()] : null;
      if (result == null) result = AppSettings[KeyName];
      // The default is used only when both keys are missing; a key present with an empty value
      // returns "".
      var defaultUsed = result == null;
      var sResult = defaultUsed ? DefaultValue : result;

      // Besides Secret, any key name containing "pass" in any case is logged as asterisks instead
      // of its value.
      if (Secret == false && DebugLogDisabled == false)
        Utils.Log(ReadConfigLogLevel, "Configuration.GetString('{0}', '{1}', {2}) returning {3}{4}", KeyName, DefaultValue, UseEnvironment, (defaultUsed ? "default value " : ""), KeyName.ToLower().Contains("pass") ? "********" : Utils.LogStr(sResult));
      return sResult;
    }

    public static string GetPath(string KeyName, string DefaultValue, bool UseEnvironment)
    {
      var result = GetString(KeyName, DefaultValue, UseEnvironment);
      // Substitutes the literal, case-sensitive "%InstallDir%" in the value or in the default. For
      // example, "%InstallDir%Certs\\client.pfx" becomes Utils.LTD_InstallDir +
      // "Certs\\client.pfx".
      return result.Replace("%InstallDir%", Utils.LTD_InstallDir);
    }

    public static string GetPath(string KeyName, string DefaultValue)
    {
      return GetPath(KeyName, DefaultValue, true);
    }


    public static X509Certificate2 GetEnvironmentCertificate(string KeyName)
    {
      // Reads <KeyName>Path and <KeyName>Pass, and each may have an environment-specific variant.
      // The Pass value is logged masked because its key name contains "Pass".
      var CertPath = GetPath(KeyName + "Path", "", true);
      var CertPass = GetString(KeyName + "Pass", "", true);
      return LoadCertificate(KeyName, CertPath, CertPass);
    }

    public static X509Certificate2 LoadCertificate(string ConfigKey)
    {
      var CertPath = GetPath(ConfigKey + "Path", "");
      var CertPass = GetString(ConfigKey + "Pass", "");
      return LoadCertificate(ConfigKey, CertPath, CertPass);
    }

    public static X509Certificate2 LoadCertificate(string KeyPrefix, string CertPath, string CertPass)
    {
      // Throws a plain Exception naming the <KeyPrefix>Path key when the path is empty or the file
      // is missing, before any certificate parsing is attempted.
      if (string.IsNullOrEmpty(CertPath))
        throw new Exception(string.Format("{0}Path configuration key/parameter not specified !!!", KeyPrefix));

      if (!File.Exists(CertPath))
        throw new Exception(string.Format("Certificate file specified by {0} configuration key/parameter not found !!!", KeyPrefix));

      if (DebugLogDisabled == false)
        Utils.Log(ReadConfigLogLevel, "Loading client certificate from {0}...", CertPath);

      try
      {
        // MachineKeySet is required for accessing to key by all the users
        return new X509Certificate2(CertPath, CertPass, X509KeyStorageFlags.MachineKeySet);
      }
      catch (System.Security.Cryptography.CryptographicException e)
      {
        if (DebugLogDisabled == false)
          Utils.Log(Utils.LogLevels.Error, "X509Certificate2 exception {0}", e.ToString());

        // A CryptographicException with this particular HRESULT is reported as a wrong
        // <KeyPrefix>Pass value; every other one is rethrown unchanged.
        if (Marshal.GetHRForException(e) == -2147024810)
          throw new Exception(string.Format("Invalid certificate password, check the {0}Pass configuration key/parameter.", KeyPrefix));
        else throw;
      }
    }

    // Use Engines select algorithmn based on extension
    public static NameValueCollection ConvertEngines
    {
      get
      {
        // Reloads only on a newer file time; a pending SetModified is not honoured here.
        if (Changed)
        {
          LoadAppSettings();
          LoadConvertEngines();
        }
        return _ConvertEngines;
      }
    }

    public static NameValueCollection CustomEngines
    {
      get
      {
        if (Changed)
        {
          LoadAppSettings();
          LoadConvertEngines();
        }
        return _CustomEngines;
      }
    }

    public static string GetSupportedExtensions(char Separator)
    {
      if (Changed)
      {
        LoadAppSettings();
        LoadConvertEngines();
      }

      // Joins the index keys with Separator in enumeration order and trims trailing separators,
      // e.g. "doc" and "pdf" with ',' give "doc,pdf". An empty index gives "", and a "*" entry is
      // listed like any other.
      var result = "";
      lock (_Extensions)
      {
        foreach (string Ext in _Extensions)
        {
          result += Ext + Separator.ToString();
        }
      }
      result = result.TrimEnd(new char[] { Separator });
      return result;
    }

    public static string GetConvertEngine(string Extension, bool getDefault = true)
    {
      if (DebugLogDisabled == false)
        Utils.Log(Utils.LogLevels.Info, "GetConvertEngine('{0}') - START", Extension);
      if (Changed)
      {
        if (DebugLogDisabled == false)
          Utils.Log("Configuration changed, loading again...");
        LoadAppSettings();
        LoadConvertEngines();
      }
      // Extension must not be null. Dots and spaces are trimmed from both ends and the result is
      // lowercased, so ".PDF" looks up "pdf". With getDefault, a missing or empty entry falls back
      // to "*", and the result is null when neither exists.
      var result = _Extensions[Extension.Trim(new char[] { '.', ' ' }).ToLower()];
      if (getDefault)
        if (result == null || result == "") result = _Extensions["*"];

      if (DebugLogDisabled == false)
        Utils.Log(Utils.LogLevels.Info, "GetConvertEngine - END({0})", result);


      return result;
    }

    public static int WSDLVersion
    {
      get
      {
        // -1 marks the value as not yet read. Once read, the value is kept for the life of the
        // process, and later config changes are not seen.
        if (_WSDLVersion < 0)
          _WSDLVersion = GetInt("WSDLVersion", CurrentWSDLVersion);
        return _WSDLVersion;
      }
    }

    private static int _WSDLVersion = -1;

  }
}
