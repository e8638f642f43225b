/*
 * Errors from checking a signing profile, and [Flags] scopes that select which users' profiles
 * apply.
 */
using System;

namespace QuameLor.Core.SigningProfiles {
	public enum SigningProfileCheckError {
		OK = 0,
		NoProfileSpecified = 1,
		/// <summary>
		/// [Obsolete] makes each use of this member warn at compile time but keeps its number, so
		/// the members after it keep their values; the same holds for 16 and 17.
		/// </summary>
		[Obsolete]
		BluetoothCertificateNotSupported = 2,
		RemoteCertificateNotSupported = 3,
		RemoteSigningRoleNotSet = 4,
		ECCertificateNotSupported = 5,
		CertificateNotYetValid = 6,
		CertificateExpired = 7,
		WebAPICertFilterMismatch = 8,
		KeyTooShort = 9,
		CertificateRevoked = 10,
		CertificateRevocationCheckFailed = 11,
		CertificateRevocationIndeterminate = 12,
		TimestampingProfileNotAllowed = 13,
		HSMCertificateResolvingError = 14,
		HSMCertificateResolvingException = 15,
		[Obsolete]
		BluetoothTokenNotConnected = 16,
		[Obsolete]
		BluetoothTokenFailedToGetCertificate = 17,
		CertificateNotFoundOrExpired = 18,
		CertificateNotSet = 19,
	}

	[Flags]
	public enum SigningProfilesScope {
		ForCurrentUser = 1,
		ForAll = 2,
		ForOtherUsers = 4,
		WithoutUserName = 8,
		/// <summary>
		/// AllProfiles is 1 | 2 | 4 | 8, which is 15, so it sets all four scopes at once; HasFlag
		/// on it is true for each single scope.
		/// </summary>
		AllProfiles = 15,
	}
}
