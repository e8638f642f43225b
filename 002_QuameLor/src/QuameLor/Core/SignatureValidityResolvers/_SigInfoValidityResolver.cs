/*
 * Loads signature validation settings from XML files, local or fetched over HTTP(S), into a list
 * of named results and two status-to-result rule tables, one for signatures and one for document
 * timestamps. It then answers which result applies to a given verification status. Subclasses call
 * LoadDefaultConfiguration and then LoadCustomConfiguration. Each file's result elements are
 * parsed before its rules, so rules can name results from the same file or from an earlier load. A
 * later load overrides rules for the same status, and a custom file can clear everything loaded
 * before it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using CertificateFilters;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Logging;
using QuameLor.Core.SignatureValidityResolvers.Results;
using QuameLor.Core.SignatureValidityResolvers.Results.Custom;
using QuameLor.Core.SignatureValidityResolvers.Results.Custom.KB;
using QuameLor.Core.SignatureValidityResolvers.Results.Internal;

namespace QuameLor.Core.SignatureValidityResolvers
{
	public abstract class _SigInfoValidityResolver
	{
		/// <summary>
		/// These are the element names of the expected layout: a signatureValidationConfig root
		/// holding a results section of result children, and a rules section holding signatures and
		/// timeStamps sections of rule children.
		/// </summary>
		protected const string	NODE_ROOT			= "signatureValidationConfig";
		protected const string	NODE_RESULTS		= "results";
		protected const string	NODE_RESULT			= "result";
		protected const string	NODE_RULES			= "rules";
		protected const string	NODE_RULE			= "rule";
		protected const string	NODE_SIGNATURES		= "signatures";
		protected const string	NODE_TIMESTAMPS		= "timeStamps";

		/// <summary>
		/// The defaultConfig attribute is read only on the root of a custom file. The status and
		/// result attributes are read only on rule elements, and the rest only on result elements.
		/// </summary>
		protected const string	ATTR_DEFAULT_CONFIG		= "defaultConfig";
		protected const string	ATTR_RESULT_INTERNAL_ID	= "internalID";
		protected const string	ATTR_RESULT_NAME		= "name";
		protected const string	ATTR_RESULT_PRIORITY	= "priority";
		protected const string	ATTR_RESULT_DATA		= "data";
		protected const string	ATTR_RESULT_BUTTON_TEXT	= "buttonText";
		protected const string	ATTR_RULE_STATUS		= "status";
		protected const string	ATTR_RULE_RESULT		= "result";

		/// <summary>
		/// These built-in results are returned by the prefix fallback in
		/// GetValidationResultForStatus. They stay referenced here even if a custom file clears
		/// mResults.
		/// </summary>
		protected _InternalValidationResult	m_vrAllow   = new AllowInternalValidationResult();
		protected _InternalValidationResult	m_vrDeny    = new DenyInternalValidationResult();

		/// <summary>
		/// Holds every known result, searched by InternalID when parsing results and by Name when
		/// resolving rules. The base constructor seeds it with allow and deny, so those two come
		/// first in both searches.
		/// </summary>
		protected List<ValidationResult>				mResults		= new List<ValidationResult>();
		/// <summary>
		/// Maps a verification status string to its chosen result. Signature and timestamp rules
		/// are kept apart, so the same status can resolve differently per signature type.
		/// </summary>
		protected DefaultingDictionary<string, ValidationResult>	mSignatureRules	= new DefaultingDictionary<string, ValidationResult>();
		protected DefaultingDictionary<string, ValidationResult>	mTimeStampRules	= new DefaultingDictionary<string, ValidationResult>();

		protected _SigInfoValidityResolver()
		{
			Logger.Log(GetType().Name + "()", Logger.Verbosity.DEFAULT);

			mResults.Add(m_vrAllow);
			mResults.Add(m_vrDeny);
		}

		/// <summary>
		/// These count distinct statuses currently mapped, not how many rule elements were read.
		/// </summary>
		public int SignatureValidationRulesCount { get { return mSignatureRules.Count; } }
		public int TimeStampValidationRulesCount { get { return mTimeStampRules.Count; } }
		public int AllValidationRulesCount { get { return SignatureValidationRulesCount + TimeStampValidationRulesCount; } }

		/// <summary>
		/// Each path is set at the start of its load, before the file is read, so it is recorded
		/// even when loading fails.
		/// </summary>
		public string DefaultConfigurationPath { get; private set; }
		public string CustomConfigurationPath { get; private set; }
		public string CustomConfigurationHash { get; private set; }

		/// <summary>
		/// Parses one result element. If an internalID matches an existing result, that result is
		/// edited in place and only the attributes present are changed; otherwise a new result is
		/// built through OnCustomValidationResultFound. Throws ValidationException, which the
		/// caller logs per element, when the name is missing or equals an internal result's name
		/// ignoring case.
		/// </summary>
		private void parseResult(XmlElement aResultElement)
		{
			String internalId = aResultElement.GetAttribute(ATTR_RESULT_INTERNAL_ID);
			String name = aResultElement.GetAttribute(ATTR_RESULT_NAME);
			if(string.IsNullOrEmpty(name))
			{
				throw new ValidationException("Result element with a null or empty " + ATTR_RESULT_NAME + " found.");
			}
			if(name.EqualsIgnoreCase(AllowInternalValidationResult.NAME) ||
				name.EqualsIgnoreCase(DenyInternalValidationResult.NAME))
			{
				throw new ValidationException("Overriding internal " + ATTR_RESULT_INTERNAL_ID + " \"" + name + "\" is not allowed.");
			}

			// An empty or absent internalID always creates a new result rather than matching an
			// existing one.
			ValidationResult existingResult = string.IsNullOrEmpty(internalId) ? null : mResults.Find(c => c.InternalID.EqualsIgnoreCase(internalId));
			if(existingResult != null)
			{
				// existing standard validation result
				if(!name.EqualsIgnoreCase(existingResult.Name))
				{
					existingResult.Name = name;
				}
				if(aResultElement.HasAttribute(ATTR_RESULT_PRIORITY)) // priority is optional
				{
					existingResult.Priority = aResultElement.GetIntAttribute(ATTR_RESULT_PRIORITY, 1);
				}
				if(aResultElement.HasAttribute(ATTR_RESULT_DATA))	// data is optional
				{
					existingResult.Data = aResultElement.GetAttribute(ATTR_RESULT_DATA);
				}
				if(aResultElement.HasAttribute(ATTR_RESULT_BUTTON_TEXT))	// buttonText is optional
				{
					existingResult.ButtonText = aResultElement.GetAttribute(ATTR_RESULT_BUTTON_TEXT);
				}
			}
			else
			{
				// new custom validation result
				int priority		= aResultElement.GetIntAttribute(ATTR_RESULT_PRIORITY, 1);
				// Missing data or buttonText attributes come back from GetAttribute as empty
				// strings, not null.
				String data		    = aResultElement.GetAttribute(ATTR_RESULT_DATA);
				String buttonText	= aResultElement.GetAttribute(ATTR_RESULT_BUTTON_TEXT);
				CustomValidationResult vr = OnCustomValidationResultFound(internalId, name, priority, data, buttonText);
				// A subclass override may return null to drop the result, which then cannot be
				// named by any rule.
				if(vr != null)
				{
					mResults.Add(vr);
				}
			}
		}

		/// <summary>
		/// This is the hook where subclasses build specialised result types keyed by internalID.
		/// The base version wraps every entry in a plain CustomValidationResult.
		/// </summary>
		protected virtual CustomValidationResult OnCustomValidationResultFound(String id, String name, int priority, String data, String buttonText)
		{
			return new CustomValidationResult(id, name, priority, data, buttonText);
		}

		/// <summary>
		/// Records the path and loads the file as the default configuration. Exceptions from
		/// downloading, opening or parsing propagate to the caller. Returns the number of rules
		/// added or overridden.
		/// </summary>
		protected int LoadDefaultConfiguration(String configPath)
		{
			DefaultConfigurationPath = configPath;
			Logger.Log(GetType().Name + ".LoadDefaultConfiguration - " +
				"DefaultConfigurationPath: " + Util.StringValueOrNullStr(DefaultConfigurationPath) +
			" ...", Logger.Verbosity.DEFAULT);

			int ruleCount = loadConfiguration(DefaultConfigurationPath, isDefaultConfig: true);
			Logger.Log(string.Format("{0}.LoadDefaultConfiguration finished. ({1} rules loaded)", GetType().Name, ruleCount), Logger.Verbosity.DEFAULT);
			return ruleCount;
		}

		/// <summary>
		/// Works like LoadDefaultConfiguration but marks the file as custom, which records its hash
		/// and honours the root's defaultConfig attribute. Call it after the default load so its
		/// rules override the default ones.
		/// </summary>
		protected int LoadCustomConfiguration(String configPath)
		{
			CustomConfigurationPath = configPath;
			Logger.Log(GetType().Name + ".LoadCustomConfiguration - " +
				"CustomConfigurationPath: " + Util.StringValueOrNullStr(CustomConfigurationPath) +
			" ...", Logger.Verbosity.DEFAULT);

			int ruleCount = loadConfiguration(CustomConfigurationPath, isDefaultConfig: false);
			Logger.Log(string.Format("{0}.LoadCustomConfiguration finished. ({1} rules loaded)", GetType().Name, ruleCount), Logger.Verbosity.DEFAULT);
			return ruleCount;
		}

		/// <summary>
		/// Errors in a single result or rule element are logged and skipped. Failures to download,
		/// hash, open, parse or match the root element escape the method, and the finally block
		/// keeps log indentation balanced either way.
		/// </summary>
		private int loadConfiguration(String configFilePath, Boolean isDefaultConfig)
		{
			Logger.Indent(1);
			int rulesLoaded = 0;
			try
			{
				String configFileNormalizedPath;

				// A remote file is first saved to a temporary file whose deletion is requested for
				// exit, so everything after this works on a local path.
				if(configFilePath.HasHttpScheme() || configFilePath.HasHttpsScheme())
				{
					configFileNormalizedPath = Util.DownloadToTempFile(configFilePath);
					Common.RequestFileDeletionOnExit(configFileNormalizedPath);
				}
				else
				{
					configFileNormalizedPath = configFilePath;
				}

				if(!isDefaultConfig)
				{
					// The MD5 hex comes from the local copy before parsing, so
					// CustomConfigurationHash is set even if the XML later proves invalid.
					CustomConfigurationHash = Util.ComputeFileHashHex(configFileNormalizedPath, HashAlg.MD5, false);	// may throw
				}

				using(FileStream fs = File.OpenRead(configFileNormalizedPath)) // may throw
				{
					using(XmlReader reader = XmlReader.Create(fs, Util.CreateXMLInjectionPreventingSettings())) // may throw
					{
						XmlDocument signatureValidationConfigDoc = new XmlDocument();
						signatureValidationConfigDoc.Load(reader); // may throw

						if(!signatureValidationConfigDoc.DocumentElement.Name.Equals(NODE_ROOT))
						{
							throw new ValidationException("Root element is expected to be the \"" + NODE_ROOT + "\" element.");
						}

						if(isDefaultConfig == false)
						{
							DefaultConfigMode defaultConfigMode;
							// Enum.TryParse here ignores case and also accepts numeric text, so
							// "ignore" or "1" both select Ignore. An absent or unknown value
							// leaves the loaded default configuration in place.
							if(Enum.TryParse(signatureValidationConfigDoc.DocumentElement.GetAttribute(ATTR_DEFAULT_CONFIG), true, out defaultConfigMode))
							{
								Logger.Log(string.Format("{0}=\"{1}\" is set, will be ignoring any incoming {0} configurations.", ATTR_DEFAULT_CONFIG, defaultConfigMode),
									Logger.Verbosity.DEFAULT);

								if(defaultConfigMode == DefaultConfigMode.Ignore)
								{
									Logger.Log("Clearing default configuration.", Logger.Verbosity.DEFAULT);
									// Clearing mResults also removes the internal allow and deny
									// results from name lookup. After this, rules in this file can
									// only name results the file itself defines.
									mResults.Clear();
									mSignatureRules.Clear();
									mTimeStampRules.Clear();
								}
							}
						}

						// results - new ValidationResults
						XmlElement resultsElement = signatureValidationConfigDoc.GetFirstChildWithName(NODE_RESULTS);
						if(resultsElement != null)
						{
							// GetElementsByTagName matches descendants at any depth, not only
							// direct children.
							foreach(XmlElement resultElement in resultsElement.GetElementsByTagName(NODE_RESULT))
							{
								try
								{
									parseResult(resultElement);
								}
								catch(Exception ex)
								{
									Logger.Log("Exception parsing " + NODE_RESULT + " element\n" + resultElement.OuterXml + "\n" + ex, Logger.Verbosity.DEFAULT);
								}
							}
						}

						XmlElement rulesElement = signatureValidationConfigDoc.GetFirstChildWithName(NODE_RULES);
						if(rulesElement != null)
						{
							// signature rules
							XmlElement signaturesElement = rulesElement.GetFirstChildWithName(NODE_SIGNATURES);
							// A missing signatures section yields an empty list, so the loop below
							// does nothing.
							XmlNodeList signatureRuleElements = signaturesElement == null ? Util.EMPTY_XML_NODE_LIST : signaturesElement.GetElementsByTagName(NODE_RULE);
							if(signatureRuleElements != null)
							{
								foreach(XmlElement signatureRuleElement in signatureRuleElements)
								{
									try
									{
										String status = signatureRuleElement.GetAttribute(ATTR_RULE_STATUS);
										if(string.IsNullOrEmpty(status))
										{
											throw new ValidationException(NODE_RULE + " element is missing a " + ATTR_RULE_STATUS + " attribute.");
										}

										String result = signatureRuleElement.GetAttribute(ATTR_RULE_RESULT);
										if(string.IsNullOrEmpty(result))
										{
											throw new ValidationException(NODE_RULE + " element is missing a " + ATTR_RULE_RESULT + " attribute.");
										}

										// The name is matched ignoring case against results loaded
										// so far, including those parsed from this file's results
										// section above.
										ValidationResult validationResult = resolveValidationResult(result);
										if(validationResult == null)
										{
											throw new ValidationException("Result with " + ATTR_RESULT_NAME + " " + Util.StringValueOrNullStr(result) + " not found.");
										}

										// A new status counts as one loaded rule, and replacing a
										// different result also counts; repeating the same result
										// does not. For example, if the default file maps a status
										// to result A and the custom file maps it to result B, the
										// custom load logs an override and counts 1 for it.
										if(!mSignatureRules.ContainsKey(status))
										{
											mSignatureRules[status] = validationResult;
											rulesLoaded++;
										}
										else if(mSignatureRules[status] != validationResult)
										{
											Logger.Log("Overriding existing " + NODE_SIGNATURES + " rule for " + ATTR_RULE_STATUS + " " + status + " with " + validationResult, Logger.Verbosity.DEFAULT);
											mSignatureRules[status] = validationResult;
											rulesLoaded++;
										}
										else
										{
											Logger.Log("Attempting to add duplicate " + NODE_SIGNATURES + " rule for " + ATTR_RULE_STATUS + " " + status + ", ignoring.", Logger.Verbosity.DEFAULT);
										}
									}
									catch(Exception ex)
									{
										Logger.Log("Exception parsing signature " + NODE_RULE + " element\n" + signatureRuleElement.OuterXml + "\n" + ex, Logger.Verbosity.DEFAULT);
									}
								}
							}

							// document timestamp rules
							XmlElement timeStampsElement = rulesElement.GetFirstChildWithName(NODE_TIMESTAMPS);
							// Timestamp rules follow the same checks and counting as signature
							// rules, but they fill mTimeStampRules.
							XmlNodeList timeStampRuleElements = timeStampsElement == null ? Util.EMPTY_XML_NODE_LIST : timeStampsElement.GetElementsByTagName(NODE_RULE);
							if(timeStampRuleElements != null)
							{
								foreach(XmlElement timeStampRuleElement in timeStampRuleElements)
								{
									try
									{
										String status = timeStampRuleElement.GetAttribute(ATTR_RULE_STATUS);
										if(string.IsNullOrEmpty(status))
										{
											throw new ValidationException(NODE_RULE + " element is missing a " + ATTR_RULE_STATUS + " attribute.");
										}

										String result = timeStampRuleElement.GetAttribute(ATTR_RULE_RESULT);
										if(string.IsNullOrEmpty(result))
										{
											throw new ValidationException(NODE_RULE + " element is missing a " + ATTR_RULE_RESULT + " attribute.");
										}

										ValidationResult validationResult = resolveValidationResult(result);
										if(validationResult == null)
										{
											throw new ValidationException("Result with " + ATTR_RESULT_NAME + " " + Util.StringValueOrNullStr(result) + " not found.");
										}

										if(!mTimeStampRules.ContainsKey(status))
										{
											mTimeStampRules[status] = validationResult;
											rulesLoaded++;
										}
										else if(mTimeStampRules[status] != validationResult)
										{
											Logger.Log("Overriding existing " + NODE_TIMESTAMPS + " rule for " + ATTR_RULE_STATUS + " " + status + ".", Logger.Verbosity.DEFAULT);
											mTimeStampRules[status] = validationResult;
											rulesLoaded++;
										}
										else
										{
											Logger.Log("Attempting to add duplicate " + NODE_TIMESTAMPS + " rule for " + ATTR_RULE_STATUS + " " + status + ".", Logger.Verbosity.DEFAULT);
										}
									}
									catch(Exception ex)
									{
										Logger.Log("Exception parsing timestamp " + NODE_RULE + " element\n" + timeStampRuleElement.OuterXml + "\n" + ex, Logger.Verbosity.DEFAULT);
									}
								}
							}
						}
					}
				}
			}
			finally
			{
				Logger.Unindent(1);
			}

			return rulesLoaded;
		}

		private ValidationResult resolveValidationResult(String name)
		{
			// Returns the earliest-added result whose Name matches ignoring case, or null if none
			// does. Later results sharing that name are never reached.
			return mResults.Find(c => c.Name.EqualsIgnoreCase(name));
		}

		protected virtual void InitDefaultConfiguration()
		{
		}

		/// <summary>
		/// Uses the timestamp table for timestamp signatures and the signature table for every
		/// other type, then looks up the status. With no rule, a status starting with the valid
		/// prefix yields allow, and one starting with either Ics prefix yields deny, both compared
		/// ignoring case. Anything else, including a null status, returns null, so callers must
		/// handle having no decision.
		/// </summary>
		public virtual ValidationResult GetValidationResultForStatus(String status, DocumentSignature.PDFSigType signatureType)
		{
			if(status != null)
			{
				DefaultingDictionary<String, ValidationResult> rulesDict = (signatureType == DocumentSignature.PDFSigType.TimeStamp ? mTimeStampRules : mSignatureRules);
				ValidationResult vr;
				if(rulesDict.TryGetValue(status, out vr))
				{
					Logger.Log(string.Format("Found \"{0}\" -> {1} ({2})", status, vr, GetType().Name), Logger.Verbosity.DEFAULT);
					return vr;
				}
				else
				{
					if(status.StartsWith(VerificationStatus.ValidPrefix, StringComparison.OrdinalIgnoreCase))
					{
						return m_vrAllow;
					}
					else if(status.StartsWith(VerificationStatus.IcsValid, StringComparison.OrdinalIgnoreCase) ||
						status.StartsWith(VerificationStatus.IcsError, StringComparison.OrdinalIgnoreCase))
					{
						return m_vrDeny;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Sorts the caller's list in place, ascending by Priority then by Name, and returns the
		/// first entry, so the smallest Priority number wins. For example, with priorities 3 and 1
		/// the result with 1 is returned; two results at priority 1 return the one whose name sorts
		/// first. A null or empty list returns null.
		/// </summary>
		public virtual ValidationResult GetHighestPriorityResult(List<ValidationResult> results)
		{
			if(Util.IsNullOrEmpty(results))
			{
				return null;
			}

			if(results.Count > 1)
			{
				results.Sort((a, b) =>
				{
					int priorityCompare = a.Priority.CompareTo(b.Priority);
					if(priorityCompare != 0)
					{
						return priorityCompare;
					}

					// String.CompareTo is culture-sensitive, so the tie-break order follows the
					// current culture.
					return a.Name.CompareTo(b.Name);
				});
			}

			return results[0];
		}

		/// <summary>
		/// These are the values accepted for a custom file's defaultConfig attribute. Update keeps
		/// the loaded default configuration, and Ignore clears it before the custom entries are
		/// read.
		/// </summary>
		private enum DefaultConfigMode
		{
			Update = 0,
			Ignore = 1,
		}
	}
}
