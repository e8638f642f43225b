/*
 * Holds the search criteria for signing log records and tests single records against them. The
 * constructor sets every criterion to a value that Matches treats as "no restriction", and callers
 * narrow the filter through the setters. Matches checks the criteria in a fixed order and returns
 * false at the first one that fails. A default filter therefore accepts any non-null record.
 */
#nullable enable

using System;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.SignLog;

namespace DocumentSigning
{
	public class SignRecordFilter
	{
		/// <summary>
		/// Each value is a separate bit so that several types can be combined. For example, PAdES |
		/// CAdES is 0b0101, which is 5, and a value of zero means Matches does not restrict the
		/// type.
		/// </summary>
		[Flags]
		public enum GeneralSignatureType
		{
			PAdES = 0b_0000_0001,
			XAdES = 0b_0000_0010,
			CAdES = 0b_0000_0100,
			ASiC  = 0b_0000_1000
		}

		public DateTime DateFrom { get; private set; }
		public DateTime DateTo { get; private set; }

		public string SubjectSubstr { get; private set; }

		public SignRecord.KeyStorageType KeyStorage { get; private set; }

		public string InputSubstr { get; private set; }

		public bool? TimeStamp { get; private set; }
		
		public GeneralSignatureType SignatureType { get; private set; }

		public bool? Visualized { get; private set; }
		public string ReasonSubstr { get; private set; }
		public string LocalitySubstr { get; private set; }

		/// <summary>
		/// DateFrom and DateTo cover every DateTime, and Matches rejects only signing times
		/// strictly outside them, so both bounds are inclusive.
		/// </summary>
		public SignRecordFilter()
		{
			SetDateFrom(DateTime.MinValue);
			SetDateTo(DateTime.MaxValue);
			SetSubjectSubstr(null);
			SetKeyStorage(SignRecord.KeyStorageType.Unspecified);
			SetInputSubstr(null);
			SetTimeStamp(null);
			SetSignatureType(0);
			SetVisualized(null);
			SetReasonSubstr(null);
			SetLocalitySubstr(null);
		}

		public void SetDateFrom(DateTime dateFrom) => DateFrom = dateFrom;

		public void SetDateTo(DateTime dateTo) => DateTo = dateTo;

		public void SetSubjectSubstr(string substr) => SubjectSubstr = substr;

		public void SetKeyStorage(SignRecord.KeyStorageType keyStorage) => KeyStorage = keyStorage;

		public void SetInputSubstr(string substr) => InputSubstr = substr;

		public void SetTimeStamp(bool? timeStamp) => TimeStamp = timeStamp;

		public void SetSignatureType(GeneralSignatureType signatureType) => SignatureType = signatureType;

		public void SetVisualized(bool? visualized) => Visualized = visualized;

		public void SetReasonSubstr(string substr) => ReasonSubstr = substr;

		public void SetLocalitySubstr(string substr) => LocalitySubstr = substr;


		/// <summary>
		/// Zjistí, zda daný záznam odpovídá zadaným kritériím vyhledávání.
		/// </summary>
		/// <param name="signRecord">zkoumaný záznam</param>
		/// <returns>zda záznam odpovídá kritériím</returns>
		public bool Matches(SignRecord? signRecord)
		{

			// Bez záznamu není co porovnávat
			if (signRecord is null)
			{
				// A null record never matches, not even with the default filter.
				return false;
			}

			// Kontrola období
			if (signRecord.SigningTime.CompareTo(DateFrom) < 0 ||
			    signRecord.SigningTime.CompareTo(DateTo)   > 0)
				return false;

			// Subjekt
			if (!string.IsNullOrEmpty(SubjectSubstr))
			{
				// The subject text counts as found if it appears, ignoring case, in either the
				// certificate CN or the serial; a null or empty field counts as no hit.
				var cn    = !string.IsNullOrEmpty(signRecord.SigningCertSubjectCN)
					&& signRecord.SigningCertSubjectCN.ContainsIgnoreCase(SubjectSubstr);
				var serial = !string.IsNullOrEmpty(signRecord.SigningCertSerial)
					&& signRecord.SigningCertSerial.ContainsIgnoreCase(SubjectSubstr);

				if (!cn && !serial)
					return false;
			}

			// Keystore
			if (KeyStorage != SignRecord.KeyStorageType.Unspecified && !KeyStorage.HasFlag(signRecord.SigningCertStorageType))
				return false;

			// Input
			if (!string.IsNullOrEmpty(InputSubstr))
			{
				// The input placeholder is evaluated only when an input filter is set, and an
				// empty result is rejected.
				var input = signRecord.EvaluateInputPlaceholder();
				if (string.IsNullOrEmpty(input) || !input.ContainsIgnoreCase(InputSubstr))
					return false;
			}

			// Timestamp
			if (TimeStamp.HasValue && TimeStamp != signRecord.TimeStampUsed)
			{
				// A null TimeStamp accepts both cases; otherwise it must equal the record's
				// TimeStampUsed.
				return false;
			}

			// Type
			if (SignatureType != 0)
			{

				// Once any type bit is set, Default records are rejected whatever bits were
				// chosen.
				if (signRecord.SigType == QuameLor.Core.SignLog.SignatureType.Default)
					return false;

				// Concrete signature types are mapped to the general bits: the three ASiC variants
				// map to ASiC, both CAdES forms to CAdES, and the three XAdES forms to XAdES. With
				// the filter PAdES | XAdES, an XAdES_detached record passes and a CAdES record
				// fails. A SigType that no branch lists passes this check.
				if (signRecord.SigType == QuameLor.Core.SignLog.SignatureType.ASiC_CAdES
				    || signRecord.SigType == QuameLor.Core.SignLog.SignatureType.ASiC_XAdES
				    || signRecord.SigType == QuameLor.Core.SignLog.SignatureType.ASiC_timestamp)
				{
					if (!SignatureType.HasFlag(GeneralSignatureType.ASiC))
						return false;
				}
				else if (signRecord.SigType == QuameLor.Core.SignLog.SignatureType.PAdES)
				{
					if (!SignatureType.HasFlag(GeneralSignatureType.PAdES))
						return false;
				}
				else if (signRecord.SigType == QuameLor.Core.SignLog.SignatureType.CAdES
				         || signRecord.SigType == QuameLor.Core.SignLog.SignatureType.CAdES_detached)
				{
					if (!SignatureType.HasFlag(GeneralSignatureType.CAdES))
						return false;
				}
				else if (signRecord.SigType == QuameLor.Core.SignLog.SignatureType.XAdES_enveloped
				         || signRecord.SigType == QuameLor.Core.SignLog.SignatureType.XAdES_enveloping
				         || signRecord.SigType == QuameLor.Core.SignLog.SignatureType.XAdES_detached)
				{
					if (!SignatureType.HasFlag(GeneralSignatureType.XAdES))
						return false;
				}
			}

			// Visualized
			if (Visualized.HasValue && Visualized != signRecord.Visualized)
			{
				// A null Visualized accepts both visualized and unvisualized records.
				return false;
			}

			// Reason
			if (!string.IsNullOrEmpty(ReasonSubstr))
			{
				// A missing reason fails whenever a reason filter is set.
				if (string.IsNullOrEmpty(signRecord.Reason)
				    || !signRecord.Reason.ContainsIgnoreCase(ReasonSubstr))
					return false;
			}

			// Locality
			if (!string.IsNullOrEmpty(LocalitySubstr))
			{
				// The locality filter is compared with the record's Location field, ignoring case.
				if (string.IsNullOrEmpty(signRecord.Location)
				    || !signRecord.Location.ContainsIgnoreCase(LocalitySubstr))
					return false;
			}


			// Reached only when every criterion that is set has passed.
			return true;
		}
	}
}
