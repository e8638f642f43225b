using System;

namespace QuameLor.Core.SignatureValidityResolvers
{
    using CustomValidationResult = Results.Custom.CustomValidationResult;

    /// <summary>
    /// Loads the bundled default file and then an optional custom file. Load failures are logged,
    /// never thrown from the constructor.
    /// </summary>
    public class KBSigInfoValidityResolver : _SigInfoValidityResolver
    {
        #region Hardcoded system KD configuration path definitions

        private const string KB_RELATIVE_DEF_CONFIG_PATH = @".\config\SigInfoValidationConfig.KB.default.xml";
        
        #endregion

        /// Constructs a new validity resolver for KB with the provided config file.
        /// The constructor will not throw an exception if loading of the configuration fails;
        /// it will simply leave it for inspection to the caller to determine the actual result of the operation.
        /// 
        /// <param name="configFilePath">Path to this validity resolver XML configuration file which will override the default configuration, if any.</param>
        public KBSigInfoValidityResolver(string configFilePath = null) : base()
        {
            // The XML configuration is distributed separately.
            // Just initialize it given distribution directory.
            try
            {
                // If this fails, only the built-in allow/deny results and the prefix fallback
                // remain, unless a custom file still loads.
                var loadedRules = this.LoadDefaultConfiguration(Util.GetAbsolutePathFor(KB_RELATIVE_DEF_CONFIG_PATH));
            }
            catch (Exception ex)
            {
                Logger.Log("Signature information validity resolver encountered a problem while loading its mandatory configuration data; validation may fail:\n" + ex, Logger.Verbosity.DEFAULT);
            }

            // =============================================
            // should this be failing, continue anyway. 
            // =============================================

            try
            {
                // A null, empty or whitespace path skips custom loading.
                if (!string.IsNullOrWhiteSpace(configFilePath))
                {
                    var loadedRules = this.LoadCustomConfiguration(configFilePath);
                }
            }
            catch (Exception ex)
            {
                Logger.Log("Signature information validity resolver encountered a problem while loading its custom configuration data; validation proceeding with the default configuration:\n" + ex, Logger.Verbosity.DEFAULT);
            }

        }

        protected override CustomValidationResult OnCustomValidationResultFound(string id, string name, int priority, string data, string buttonText)
        {
            // Ordinal, case-sensitive id match, unlike the case-insensitive internalID lookup for
            // existing results.
            if("KBAnalyze".Equals(id))
            {
                return new Results.Custom.KB.KBAnalyzeValidationResult(name, priority, data, buttonText);
            }
            
            if ("KBTimeStamp".Equals(id))
            {
                return new Results.Custom.KB.KBTimeStampValidationResult(name, priority, data, buttonText);
            }

            // Unrecognised ids get the generic custom result.
            return base.OnCustomValidationResultFound(id, name, priority, data, buttonText);
        }
    }
}
