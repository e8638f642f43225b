using System;

namespace QuameLor.Core.Localization
{
    /// <summary>
    /// Log texts of the current user's data (CurrentUserData). Each text is its own name; the
    /// ones logged with values carry their placeholders.
    /// </summary>
    public static class EV
    {
        public const string StartBuildingCurrentUserData = nameof(StartBuildingCurrentUserData);
        public const string HKLMReadAuth = nameof(HKLMReadAuth) + ": {0}, {1}";
        public const string AttemptToUnprotectHKLMPassword = nameof(AttemptToUnprotectHKLMPassword);
        public const string HKLMNoSettings = nameof(HKLMNoSettings);
        public const string HKCUReadAuth = nameof(HKCUReadAuth) + ": {0}, {1}";
        public const string HKCUNoSettings = nameof(HKCUNoSettings);
        public const string DoneBuildingCurrentUserData = nameof(DoneBuildingCurrentUserData);
        public const string CUDDisposed = nameof(CUDDisposed);
        public const string SCAPSigCheckBackedUp = nameof(SCAPSigCheckBackedUp);
        public const string NoAppDataCheckBackup = nameof(NoAppDataCheckBackup);
        public const string DoneSCAPSigCheckBackedUp = nameof(DoneSCAPSigCheckBackedUp);
        public const string BeingForgetting = nameof(BeingForgetting);
        public const string AttemptToRemoveUserFromHKCU = nameof(AttemptToRemoveUserFromHKCU);
        public const string RemovedUserFromHKCU = nameof(RemovedUserFromHKCU);
        public const string DoneBeingForgetting = nameof(DoneBeingForgetting);

        public static string ExceptionWhenBuildingCurrentUserData(Exception ex) => nameof(ExceptionWhenBuildingCurrentUserData) + ": " + ex;
        public static string ExceptionWhenCheckBackingUp(Exception ex) => nameof(ExceptionWhenCheckBackingUp) + ": " + ex;
        public static string ExceptionWhenRemovingHKCU(Exception ex) => nameof(ExceptionWhenRemovingHKCU) + ": " + ex;
    }

    /// <summary>
    /// Values shared with the signing services (HSM web service) and the certificate stores.
    /// </summary>
    public static class CrossConsts
    {
        /// <summary>System certificate store of the user's own certificates.</summary>
        public const string MY_CERT_STORE = "MY";
        /// <summary>Joins an organization ID and a certificate ID into one certificate ID.</summary>
        public const string ID_CERT_SEPARATOR = "/";
        /// <summary>Key storage kinds the HSM web service is asked for.</summary>
        public const string URN_PKCS_11 = "urn:pkcs11";
        public const string URN_NATIVE_HSM = "urn:native-hsm";
        /// <summary>Part of the issuer name of the certificates the signing service issues.</summary>
        public const string SIGNER_CA_ISSUER_NAME = "Signer CA";
    }
}
