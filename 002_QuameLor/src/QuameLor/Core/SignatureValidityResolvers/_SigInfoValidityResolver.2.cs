/*
 * Maps signature and timestamp status strings to validation results, both loaded from XML
 * configuration. The constructor seeds the built-in allow and deny results. Subclasses then call
 * LoadDefaultConfiguration and, optionally, LoadCustomConfiguration; both go through
 * LoadConfigurationRules, which first reads result definitions into mResults and then reads
 * status-to-result rules into two dictionaries. A later file can override an earlier one key by
 * key, or, through its defaultConfig attribute, clear everything loaded so far. At validation time
 * GetValidationResultForStatus picks the dictionary by signature type and falls back on status
 * prefixes, and GetHighestPriorityResult picks the winner among several collected results.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using QuameLor.Core;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.SignatureValidityResolvers.Results.Custom;
using QuameLor.Core.SignatureValidityResolvers.Results.Internal;

namespace QuameLor.Core.SignatureValidityResolvers
{
    public abstract class _SigInfoValidityResolver
    {
        #region XML node & attribute names

        /// <summary>
        /// Compared case-sensitively with the document element name; any other root makes the whole
        /// file fail.
        /// </summary>
        protected const string NODE_ROOT = "signatureValidationConfig";

        /// <summary>
        /// Expected layout: root &gt; results &gt; result, and root &gt; rules &gt; signatures or
        /// timeStamps &gt; rule.
        /// </summary>
        protected const string NODE_RESULTS = "results";
        protected const string NODE_RESULT = "result";
        protected const string NODE_RULES = "rules";
        protected const string NODE_RULE = "rule";
        protected const string NODE_SIGNATURES = "signatures";
        protected const string NODE_TIMESTAMPS = "timeStamps";

        /// <summary>
        /// Root attribute, read only when loading a custom file; it decides whether earlier loaded
        /// results and rules survive.
        /// </summary>
        protected const string ATTR_DEFAULT_CONFIG = "defaultConfig";

        /// <summary>
        /// When this id matches an already known result (ignoring case), the result node updates
        /// that result instead of creating a new one.
        /// </summary>
        protected const string ATTR_RESULT_INTERNAL_ID = "internalID";
        protected const string ATTR_RESULT_NAME = "name";
        protected const string ATTR_RESULT_PRIORITY = "priority";
        protected const string ATTR_RESULT_DATA = "data";
        protected const string ATTR_RESULT_BUTTON_TEXT = "buttonText";

        /// <summary>
        /// A rule maps a status string (the dictionary key) to the name of a result defined in
        /// mResults.
        /// </summary>
        protected const string ATTR_RULE_STATUS = "status";
        protected const string ATTR_RULE_RESULT = "result";

        #endregion

        /// <summary>
        /// Only Ignore triggers any action; Update, a missing value or an unparsable value all keep
        /// what was loaded before.
        /// </summary>
        private enum DefaultConfigMode { Update, Ignore }

        // ==========================================================
        // ==========================================================
        // ==========================================================

        protected _InternalValidationResult m_vrAllow = new AllowInternalValidationResult();
        /// <summary>
        /// Besides being entries in mResults, these two are returned directly by the prefix
        /// fallback in GetValidationResultForStatus.
        /// </summary>
        protected _InternalValidationResult m_vrDeny = new DenyInternalValidationResult();

        /// <summary>
        /// Every known result, in insertion order; rules resolve names against it, and the first
        /// match wins when names repeat.
        /// </summary>
        protected List<ValidationResult> mResults = new List<ValidationResult>();

        // SignatureStatus.ToString() => ValidationResult
        protected DefaultingDictionary<string, ValidationResult> mSignatureRules = new DefaultingDictionary<string, ValidationResult>();

        // SignatureStatus.ToString() => ValidationResult
        protected DefaultingDictionary<string, ValidationResult> mTimeStampRules = new DefaultingDictionary<string, ValidationResult>();
        
        // ==========================================================

        protected _SigInfoValidityResolver()
        {
            Logger.Log("Initiating builtin internal validation results for " + GetType().Name + ".", Logger.Verbosity.DEFAULT);

            // Added before any configuration is read, so a default file can update them by
            // internal id and rules can name them.
            mResults.Add(m_vrAllow);
            mResults.Add(m_vrDeny);
        }

        // ==========================================================
        // ==========================================================
        // ==========================================================
        
        #region Properties
        
        public int SignatureValidationRulesCount { get { return mSignatureRules.Count; } }
        public int TimeStampValidationRulesCount { get { return mTimeStampRules.Count; } }
        /// <summary>
        /// Sums the distinct status keys of both dictionaries; a rule that replaces an existing key
        /// does not raise it.
        /// </summary>
        public int AllValidationRulesCount { get { return this.SignatureValidationRulesCount + this.TimeStampValidationRulesCount; } }

        /// <summary>
        /// Set before the load starts, so the path is kept even when loading it throws.
        /// </summary>
        public string DefaultConfigurationPath { get; private set; }
        public string CustomConfigurationPath { get; private set; }
        /// <summary>
        /// MD5 hex of the last custom file actually parsed; stays null until a custom configuration
        /// reaches the hashing step.
        /// </summary>
        public string CustomConfigurationHash { get; private set; }
        
        #endregion
        // ==========================================================
        // ==========================================================
        // ==========================================================

        // ASSUMPTIONS: Result rule configuration Data attribute is a string identifying the implementation class.
        private void LoadResultRuleNode(XmlElement node)
        {
            // GetAttribute yields an empty string for a missing attribute, so an absent id never
            // matches an existing result.
            var id = node.GetAttribute(ATTR_RESULT_INTERNAL_ID);
            var name = node.GetAttribute(ATTR_RESULT_NAME);
            
            if(string.IsNullOrEmpty(name))
                throw new ArgumentException("Invalid result definition: name may not be missing or empty.");

            // Checked before the id lookup; the thrown exception is caught per node by
            // LoadConfigurationRules, which logs it and skips the node.
            if (name.EqualsIgnoreCase(ValidationResult.INTERNAL_RESULT_ALLOW) || name.EqualsIgnoreCase(ValidationResult.INTERNAL_RESULT_DENY))
                throw new ArgumentException("Unexpected custom result definition (name: " + name + ").");

            // Are we probably processing a default configuration, where the internal validation result has already been added?
            var existingNode = string.IsNullOrEmpty(id) ? null : this.mResults.Find((vr) => vr.InternalID.EqualsIgnoreCase(id));
            
            // If so, simply update it with the possible new name, priority, etc, and we are done; nothing more should be done
            if(existingNode != null)
            {
                // The name is reassigned only when it differs ignoring case, so a change in letter
                // case alone keeps the old spelling.
                if(!name.EqualsIgnoreCase(existingNode.Name))
                {
                    existingNode.Name = name;
                }
                // Only attributes that are present overwrite the existing values; an absent
                // priority, data or buttonText leaves them untouched.
                if(node.HasAttribute(ATTR_RESULT_PRIORITY))
                {
                    existingNode.Priority = node.GetIntAttribute(ATTR_RESULT_PRIORITY, /*def*/ 1);
                }
                if(node.HasAttribute(ATTR_RESULT_DATA))
                {
                    existingNode.Data = node.GetAttribute(ATTR_RESULT_DATA);
                }
                if(node.HasAttribute(ATTR_RESULT_BUTTON_TEXT))
                {
                    existingNode.ButtonText = node.GetAttribute(ATTR_RESULT_BUTTON_TEXT);
                }

                // done here
                return;
            }

            // If we made it here, then we do not have to modify an existing result, i.e. this is a new, custom result, and we create it
            int priority = node.GetIntAttribute(ATTR_RESULT_PRIORITY, /*def*/ 1);
            // For new results, missing data and buttonText attributes arrive as empty strings
            // rather than null.
            var data = node.GetAttribute(ATTR_RESULT_DATA);
            var buttonText = node.GetAttribute(ATTR_RESULT_BUTTON_TEXT);
            // Subclass hook that chooses the concrete result type; a null return drops the
            // definition without any log entry.
            CustomValidationResult candidate = this.OnCustomValidationResultFound(id, name, priority, data, buttonText);
            if(candidate != null)
            {
                this.mResults.Add(candidate);
            }
        }

        /// Called when the node configuration may be instantiated as a valid extension to the validation result resolver.
        /// It is expected that at least one of the non-null parameter values is passed.
        /// Returning a null value is perfectly fine. 
        protected virtual CustomValidationResult OnCustomValidationResultFound(string id, string name, int priority, string data, string buttonText)
        {
            // The generic fallback: its status is Indeterminate, set by the CustomValidationResult
            // constructor.
            return new CustomValidationResult(id, name, priority, data, buttonText);
        }

        // ==========================================================
        // ==========================================================
        // ==========================================================

        /// Returns the loaded rule count
        protected int LoadDefaultConfiguration(String configPath)
        {
            // Like the custom variant, it records the path and then delegates to
            // LoadConfigurationRules; file and root errors propagate to the caller.
            DefaultConfigurationPath = configPath;

            Logger.Log(GetType().Name + ": loading default XML configuration file from: " + Util.StringValueOrNullStr(this.DefaultConfigurationPath) + ".", Logger.Verbosity.DEFAULT);
            var count = this.LoadConfigurationRules(this.DefaultConfigurationPath, true);
            Logger.Log(string.Format("{0}: {1} default rules loaded.", GetType().Name, count), Logger.Verbosity.DEFAULT);
            return count;
        }

        /// Returns the loaded rule count
        protected int LoadCustomConfiguration(string configPath)
        {
            CustomConfigurationPath = configPath;

            Logger.Log(GetType().Name + ": loading custom XML configuration file from: " + Util.StringValueOrNullStr(this.CustomConfigurationPath) + ".", Logger.Verbosity.DEFAULT);
            var count = this.LoadConfigurationRules(this.CustomConfigurationPath, false);
            Logger.Log(string.Format("{0}: {1} custom rules loaded.", GetType().Name, count), Logger.Verbosity.DEFAULT);
            return count;
        }

        /// <summary>
        /// Returns how many signature or timestamp rule entries were added or changed; result
        /// definitions are not counted.
        /// </summary>
        private int LoadConfigurationRules(string path, bool loadingDefault)
        {
            // Example: three signature rules, one of them repeating an existing mapping with the
            // same result, give a count of 2.
            int ruleCount = 0;

            // Paired with Unindent in the finally block, so log indentation is restored even when
            // opening the file or the root check throws.
            Logger.Indent();
            try
            {
                // Download the config file from URL if needed
                string filePath;
                // Remote configurations are fetched into a temporary file first; every later step,
                // including hashing, reads that local copy.
                if (path.HasHttpScheme() || path.HasHttpsScheme())
                {
                    filePath = Util.DownloadToTempFile(path);

                    // remember the downloaded file for deletion at shutdown
                    Common.RequestFileDeletionOnExit(filePath);
                }
                else
                {
                    filePath = path;
                }

                // compute MD5 hash of externally loaded file to include it in the 
                // validation report later on, so that we know exactly which custom file was used
                if (!loadingDefault)
                {
                    // Computed before parsing, so a custom file that later fails the root check
                    // still leaves its hash recorded.
                    CustomConfigurationHash = Util.ComputeFileHashHex(filePath, HashAlg.MD5);
                }

                // ==================================
                // Load and parse the XML

                using (var fileStream = File.OpenRead(filePath))
                using (var reader = XmlReader.Create(fileStream, Util.CreateXMLInjectionPreventingSettings()))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(reader);

                    // root node
                    if (!doc.DocumentElement.Name.Equals(NODE_ROOT))
                    {
                        // Node with name other that 'signatureValidationConfig' may not be loaded
                        throw new ArgumentException("Root node is expected to be '" + NODE_ROOT + "'.");
                    }

                    // In a custom configuration, drop the previously loaded default results and rules,
                    // if its default config mode is set to "ignore"
                    if(!loadingDefault)
                    {
                        DefaultConfigMode configMode;
                        // A missing defaultConfig attribute yields an empty string; TryParse then
                        // fails and the earlier defaults stay in place.
                        if (Enum.TryParse(doc.DocumentElement.GetAttribute(ATTR_DEFAULT_CONFIG), /*ignoreCase*/ true, out configMode))
                        {
                            Logger.Log(string.Format("Default config mode: {0} is in {1} mode.", ATTR_DEFAULT_CONFIG, configMode), Logger.Verbosity.DEFAULT);

                            if (configMode == DefaultConfigMode.Ignore)
                            {
                                Logger.Log("Ignoring custom rules.", Logger.Verbosity.DEFAULT);
                                // Clearing mResults also removes the built-in allow and deny
                                // entries, although the m_vrAllow and m_vrDeny fields still hold
                                // them.
                                mResults.Clear();
                                mSignatureRules.Clear();
                                mTimeStampRules.Clear();
                            }
                        }
                    }

                    // Results are read before rules, so rules in the same file can reference
                    // results defined in it.
                    XmlElement results = doc.GetFirstChildWithName(NODE_RESULTS);
                    if (results != null)
                    {
                        // Process result nodes, if any

                        // Current implementation of rule execution:
                        //
                        // All rules are checked to produce a list of results;
                        // then result object(s) with highest priority (lowest number) is(are) selected.

                        XmlNodeList resultNodes = results.GetElementsByTagName(NODE_RESULT);
                        
                        // GetElementsByTagName matches every descendant with that name, not only
                        // direct children of the results element.
                        if (!Util.IsNullOrEmpty(resultNodes))
                        {
                            foreach (XmlElement node in resultNodes)
                            {
                                try
                                {
                                    // The per-node try means one bad result definition is logged
                                    // and skipped while the rest still load.
                                    LoadResultRuleNode(node);
                                }
                                catch (Exception ex)
                                {
                                    Logger.Log(string.Format("Ignoring result node '{0}' for the following reason: {1}", node.OuterXml, ex), Logger.Verbosity.DEFAULT);
                                }
                            }
                        }

                    }

                    XmlElement rules = doc.GetFirstChildWithName(NODE_RULES);
                    if (rules != null)
                    {
                        // Process rule nodes, if any

                        XmlNodeList rule;
                        string ruleStatus, resultName;

                        // Signature rules go into mSignatureRules; the timestamp block below
                        // repeats the same checks against mTimeStampRules.
                        XmlElement signatures = rules.GetFirstChildWithName(NODE_SIGNATURES);
                        if (signatures != null)
                        {
                            rule = signatures.GetElementsByTagName(NODE_RULE);
                            if (rule != null)
                            {
                                foreach (XmlElement node in rule)
                                {
                                    try
                                    {
                                        ruleStatus = node.GetAttribute(ATTR_RULE_STATUS);
                                        if (string.IsNullOrEmpty(ruleStatus))
                                        {
                                            throw new ArgumentException("Invalid rule definition: status may not be missing or empty.");
                                        }

                                        resultName = node.GetAttribute(ATTR_RULE_RESULT);
                                        if (string.IsNullOrEmpty(resultName))
                                        {
                                            throw new ArgumentException("Invalid rule definition: result name may not be missing or empty.");
                                        }

                                        // Looked up by name, ignoring case, among all results
                                        // known so far, including those from earlier loaded files.
                                        ValidationResult result = GetValidationResultForName(resultName);
                                        if (result == null)
                                        {
                                            throw new ArgumentException("Rule references unknown result name: " + Util.StringValueOrNullStr(resultName));
                                        }

                                        // If rule configuration attempts to change an already existing operand key,
                                        // put warning message to log file so that user can see which operand was changed
                                        if (!mSignatureRules.ContainsKey(ruleStatus))
                                        {
                                            // First mapping for this status. Example: a default
                                            // file maps "passed" to Allow and a custom file maps
                                            // it to Deny; this warns, replaces the entry and
                                            // counts 1.
                                            mSignatureRules[ruleStatus] = result;
                                            ruleCount++;
                                        }
                                        else if (mSignatureRules[ruleStatus] != result)
                                        {
                                            Logger.Log(string.Format("WARNING: Rule configuration changed for status:  '{0}' to result name '{1}'", ruleStatus, result), Logger.Verbosity.DEFAULT);
                                            mSignatureRules[ruleStatus] = result;
                                            ruleCount++;
                                        }
                                        else
                                        {
                                            // Same status mapped again to the same result: nothing
                                            // changes and the rule is not counted.
                                            Logger.Log("Redundant rule configuration for signature rule: " + ruleStatus + ". Ignoring.", Logger.Verbosity.DEFAULT);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Logger.Log(string.Format("Ignoring rule node '{0}' for the following reason: {1}", node.OuterXml, ex), Logger.Verbosity.DEFAULT);
                                    }
                                }
                                
                            }

                        }

                        // Optional; a rules element may contain only one of the two sections.
                        XmlElement timeStamps = rules.GetFirstChildWithName(NODE_TIMESTAMPS);
                        if (timeStamps != null)
                        {
                            rule = timeStamps.GetElementsByTagName(NODE_RULE);
                            if (rule != null)
                            {
                                foreach (XmlElement node in rule)
                                {
                                    try
                                    {
                                        ruleStatus = node.GetAttribute(ATTR_RULE_STATUS);
                                        if (string.IsNullOrEmpty(ruleStatus))
                                        {
                                            throw new ArgumentException("Invalid rule definition: status may not be missing or empty.");
                                        }

                                        resultName = node.GetAttribute(ATTR_RULE_RESULT);
                                        if (string.IsNullOrEmpty(resultName))
                                        {
                                            throw new ArgumentException("Invalid rule definition: result name may not be missing or empty.");
                                        }

                                        var resultValue = GetValidationResultForName(resultName);
                                        if(resultValue == null)
                                        {
                                            throw new ArgumentException("Rule references unknown result name: " + Util.StringValueOrNullStr(resultName));
                                        }
                                        ValidationResult result = resultValue;

                                        // If rule configuration attempts to change an already existing operand key,
                                        // put warning message to log file so that user can see which operand was changed
                                        if (!mTimeStampRules.ContainsKey(ruleStatus))
                                        {
                                            mTimeStampRules[ruleStatus] = result;
                                            ruleCount++;
                                        }
                                        else if (mTimeStampRules[ruleStatus] != result)
                                        {
                                            // Same override semantics as the signature rules: the
                                            // later file replaces the entry and the change is
                                            // counted.
                                            Logger.Log("WARNING: Rule configuration changed for status: " + ruleStatus + ".", Logger.Verbosity.DEFAULT);
                                            mTimeStampRules[ruleStatus] = result;
                                            ruleCount++;
                                        }
                                        else
                                        {
                                            Logger.Log("Redundant rule configuration for timestamp rule: " + ruleStatus + ".", Logger.Verbosity.DEFAULT);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Logger.Log(string.Format("Ignoring rule node '{0}' for the following reason: {1}", node.OuterXml, ex), Logger.Verbosity.DEFAULT);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                Logger.Unindent();
            }

            // Per-node failures have already been swallowed, so the count reflects only the rules
            // that were applied.
            return ruleCount;
        }

        // ==========================================================
        // ==========================================================
        // ==========================================================

        private ValidationResult GetValidationResultForName(string name)
        {
            // Returns null when no name matches, which the rule loaders turn into an "unknown
            // result name" error.
            return this.mResults.Find((vr) => vr.Name.EqualsIgnoreCase(name));
        }

        protected virtual void InitDefaultConfiguration()
        {
            // do nothing
        }

        // ==========================================================
        // ==========================================================
        // ==========================================================

        public virtual ValidationResult GetValidationResultForStatus(string status, DocumentSignature.PDFSigType signatureType)
        {
            // A null status skips every lookup and yields null.
            if (status != null)
            {
                // Only the TimeStamp type selects the timestamp rules; every other signature type
                // uses the signature rules.
                DefaultingDictionary<string, ValidationResult> targetRulesDictionary = signatureType == DocumentSignature.PDFSigType.TimeStamp ?
                                                                                            this.mTimeStampRules :
                                                                                            this.mSignatureRules;
                
                // NOTE: pick the (non-custom) result switch statement defaults out of validation rules configuration
                 ValidationResult result;
                 // A configured rule takes precedence over the prefix fallbacks below, so
                 // configuration can map even a "passed…" status to deny.
                 if (targetRulesDictionary.TryGetValue(status, out result))
                 {
                    Logger.Log(string.Format("ValidityResolver: for status '{0}' resolved '{1}' using {2}.", status, result, GetType().Name), Logger.Verbosity.DEFAULT);
                    return result;
                 }
                 else if(status.StartsWith("passed", StringComparison.OrdinalIgnoreCase))
                 {
                    return m_vrAllow;
                 }
                 else if (status.StartsWith("error", StringComparison.OrdinalIgnoreCase) || status.StartsWith("invalid", StringComparison.OrdinalIgnoreCase))
                 {
                    // Statuses beginning with "error" or "invalid" (ignoring case) fall back to
                    // the built-in deny result.
                    return m_vrDeny;
                 }
                // Result is indeterminate.
            }

            // Null means no rule and no prefix matched, so the outcome is left to the caller.
            return null;
        }
        
        // ==========================================================
        // ==========================================================
        // ==========================================================

        public virtual ValidationResult GetHighestPriorityResult(List<ValidationResult> results)
        {
            // A null or empty list yields null instead of throwing.
            if(Util.IsNullOrEmpty(results))
            {
                return null;
            }

            if(results.Count > 1)
            {
                // Sorts the caller's list in place: ascending priority, then name. Example: (B,2),
                // (Z,1), (A,1) becomes A, Z, B, and A is returned.
                results.Sort(delegate(ValidationResult c1, ValidationResult c2)
                {
                    int result1 = c1.Priority;
                    int result = result1.CompareTo(c2.Priority);

                    return result != 0 ? result : c1.Name.CompareTo(c2.Name);
                });
            }

            // A single-element list is returned as is, without sorting.
            return results[0];
        }
    }
}
