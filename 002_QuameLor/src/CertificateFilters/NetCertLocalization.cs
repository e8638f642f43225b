/*
 * Small static helpers that convert an object to one given type, keep one shared reference in a
 * static field, build an array or return a type handle, plus a callback type that tests a
 * BigInteger against a ConfidenceFactor. Helpers that use as give null for null or mismatched
 * input instead of throwing; the two that use a direct cast do not. Holder fields start as null
 * and are shared by every caller in the process, so a reader sees whatever was last assigned, or
 * null if nothing was.
 */
using System;
using System.Security.Cryptography;

namespace CertificateFilters {
	sealed class DomAttributeCast {
		/// <summary>
		/// Returns the same reference when value is a TElXMLDOMAttr or derives from it, and null
		/// for null or any other type; every as-based helper here follows the same rule for its own
		/// type.
		/// </summary>
		internal static SBXMLCore.TElXMLDOMAttr ToDomAttribute(object value) {
			return value as SBXMLCore.TElXMLDOMAttr;
		}
	}
	sealed class VisualTextDataHolder {
		internal static QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIVisualTextData VisualTextData;
	}
	sealed class StringArrayCast {
		internal static string[] ToStringArray(object value) {
			return value as string[];
		}
	}
	sealed class MsalClientExceptionCast {
		internal static Microsoft.Identity.Client.MsalClientException ToMsalClientException(object value) {
			return value as Microsoft.Identity.Client.MsalClientException;
		}
	}
	sealed class ArgumentNullExceptionCast {
		internal static ArgumentNullException ToArgumentNullException(object value) {
			return value as ArgumentNullException;
		}
	}
	sealed class X509CertificateHolder2 {
		internal static SBX509.TElX509Certificate Certificate;
	}
	sealed class ColumnHeaderArrayFactory {
		/// <summary>
		/// Allocates value slots, each null until filled; zero gives an empty array and a negative
		/// value throws OverflowException.
		/// </summary>
		internal static System.Windows.Forms.ColumnHeader[] CreateArray(int value) {
			return new System.Windows.Forms.ColumnHeader[value];
		}
	}
	sealed class LongTypeHandle {
		internal static RuntimeTypeHandle GetTypeHandle() {
			return typeof(long).TypeHandle;
		}
	}
	sealed class VerificationParamsCast {
		internal static QuameLor.Core.Isolation.VerificationParams ToVerificationParams(object value) {
			return value as QuameLor.Core.Isolation.VerificationParams;
		}
	}
	sealed class OctetStringCast {
		internal static QuameLor.Core.ASN1.ASN1OctetString ToOctetString(object value) {
			return value as QuameLor.Core.ASN1.ASN1OctetString;
		}
	}
	sealed class CompoundStringCast {
		/// <summary>
		/// Unlike the as-based helpers, this is an explicit conversion from string, not a type
		/// check, so a mismatch cannot yield null here; the result depends on the conversion
		/// CompoundString provides.
		/// </summary>
		internal static QuameLor.Core.CompoundString ToCompoundString(string value) {
			return (QuameLor.Core.CompoundString)value;
		}
	}
	sealed class SignaturePropertiesCast2 {
		internal static QuameLor.Core.SignatureProperties ToSignatureProperties(object value) {
			return value as QuameLor.Core.SignatureProperties;
		}
	}
	sealed class HierarchicalNameHolder {
		internal static QuameLor.Core.SignatureFieldHierarchicalName SignatureFieldName;
	}
	sealed class CspKeyContainerHolder {
		internal static System.Security.Cryptography.CspKeyContainerInfo KeyContainerInfo;
	}
	sealed class CertificateCallbackCast {
		/// <summary>
		/// A direct cast: null passes through as null, but any object that is not this delegate
		/// type throws InvalidCastException instead of returning null.
		/// </summary>
		internal static System.Net.Security.RemoteCertificateValidationCallback ToCertificateCallback(object value) {
			return (System.Net.Security.RemoteCertificateValidationCallback)value;
		}
	}
	sealed class UlongTypeHandle {
		internal static RuntimeTypeHandle GetTypeHandle() {
			return typeof(ulong).TypeHandle;
		}
	}
	sealed class StringArrayHolder {
		internal static string[] Values;
	}
	/// <summary>
	/// Callback shape that takes a BigInteger and a ConfidenceFactor and returns a bool; it is
	/// marked not CLS-compliant.
	/// </summary>
	[System.CLSCompliant(false)]
	internal delegate bool PrimeTestCallback(System.Numerics.BigInteger bi, Mono.Math.Prime.ConfidenceFactor confidence);
	sealed class QualifiedStatementsExtensionHolder {
		internal static SBX509Ext.TElQualifiedStatementsExtension QualifiedStatementsExtension;
	}
	sealed class IntPtrComparer {
		/// <summary>
		/// Compares the two pointer values themselves, not the memory they refer to; IntPtr.Zero
		/// equals only IntPtr.Zero.
		/// </summary>
		internal static bool AreSamePointer(IntPtr value, IntPtr other) {
			return value == other;
		}
	}
	sealed class AppLoginSofaCast {
		internal static QuameLor.Core.Login.AppLoginSofa ToAppLoginSofa(object value) {
			return value as QuameLor.Core.Login.AppLoginSofa;
		}
	}
}
