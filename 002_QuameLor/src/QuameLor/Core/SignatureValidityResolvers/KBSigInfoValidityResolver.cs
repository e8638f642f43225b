/*
 * Builds the KB signature resolver. It first loads a fixed default rule file resolved to an
 * absolute path, then an optional custom file whose rules override the default ones. It also maps
 * two KB-specific internalIDs to their own result types. Each load failure is logged rather than
 * thrown, so the resolver keeps whatever was loaded before the error.
 */
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Logging;
using QuameLor.Core.SignatureValidityResolvers.Results.Custom;
using QuameLor.Core.SignatureValidityResolvers.Results.Custom.KB;
using System;

namespace QuameLor.Core.SignatureValidityResolvers
{
	public class KBSigInfoValidityResolver : _SigInfoValidityResolver
	{
		private const string	DEFAULT_CONFIG_FILE_PATH = @".\config\SigInfoValidationConfig.KB.default.xml";

		public KBSigInfoValidityResolver(String configFilePath = null)
		{
			try
			{
				// This runs after the base constructor has added the internal allow and deny
				// results, so default rules can name them.
				int defaultRulesLoaded = LoadDefaultConfiguration(Util.GetAbsolutePathFor(DEFAULT_CONFIG_FILE_PATH, false));
			}
			catch(Exception ex)
			{
				Logger.Log("Failed loading the default KBSigInfoValidityResolver configuration: " + ex, Logger.Verbosity.DEFAULT);
			}

			try
			{
				// A null, empty or whitespace-only path skips the custom load entirely.
				if(!string.IsNullOrWhiteSpace(configFilePath))
				{
					int customRulesLoaded = LoadCustomConfiguration(configFilePath);
				}
			}
			catch(Exception ex)
			{
				Logger.Log("Failed loading the custom KBSigInfoValidityResolver configuration: " + ex, Logger.Verbosity.DEFAULT);
			}
		}

		protected override CustomValidationResult OnCustomValidationResultFound(String id, String name, int priority, String data, String buttonText)
		{
			// Matching is against the result's internalID and is case-sensitive. Any other ID
			// falls through to a plain CustomValidationResult.
			if(@"KBAnalyzeResult".Equals(id))
			{
				return new KBAnalyzeValidationResult(name, priority, data, buttonText);
			}
			else if(@"KBTimeStampAnalyzeResult".Equals(id))
			{
				return new KBTimeStampValidationResult(name, priority, data, buttonText);
			}

			return base.OnCustomValidationResultFound(id, name, priority, data, buttonText);
		}
	}
}
