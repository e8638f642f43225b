/*
 * Holds string constants naming exported entry points. Each of the twenty prefixed names joins the
 * fixed "_eToken_" prefix, a six-character segment and an operation label. The three
 * ExtraExportName constants are ten-character values that follow no such pattern.
 */
namespace CertificateFilters
{
    /// <summary>
    /// Only code in the same assembly can use these constants, because the class is internal.
    /// </summary>
    internal class ETokenExportNames
    {
        internal const string IsConnectedName = "_eToken_QDZjyj_IsConnected";
        internal const string ImportName = "_eToken_xnR7bm_Import";

        internal const string ImportAndDisplayName = "_eToken_5jf1Ne_ImportAndDisplay";

        internal const string ImportSuccessfulName = "_eToken_q6ASE4_ImportSuccessful";

        internal const string LoginName = "_eToken_PQXTx0_Login";

        internal const string LoginExName = "_eToken_NkWux8_LoginEx";
        /// <summary>
        /// This value has neither the prefix nor an operation label, and the same holds for
        /// ExtraExportNameTwo and ExtraExportNameThree.
        /// </summary>
        internal const string ExtraExportNameOne = "7DoKANgRbx";

        internal const string LoginFailedName = "_eToken_gHFi0U_LoginFailed";

        internal const string LoginSuccessfulName = "_eToken_qqU570_LoginSuccessful";

        internal const string LogoutName = "_eToken_CNimBz_Logout";

        internal const string GetVersionName = "_eToken_Sa6Jw3_GetVersion";

        internal const string AddLoginName = "_eToken_KdTbXg_AddLogin";

        internal const string UpdateLoginName = "_eToken_wHC99c_UpdateLogin";

        internal const string RemoveLoginName = "_eToken_w4lVYV_RemoveLogin";

        internal const string SwitchUserName = "_eToken_tw1mCg_SwitchUser";

        internal const string HasLoginName = "_eToken_3ZpEHM_HasLogin";

        /// <summary>
        /// The label in this string spells ID in capitals while the constant name uses Id, so the
        /// string must be used exactly as written.
        /// </summary>
        internal const string GetLoginIdIntersectionName = "_eToken_F1cFR1_GetLoginIDIntersection";

        internal const string LoadPinCacheName = "_eToken_mXfiXv_LoadPinCache";
        internal const string ExtraExportNameTwo = "Jftadl05Re";

        internal const string SavePinCacheName = "_eToken_s1MgkC_SavePinCache";
        internal const string ExtraExportNameThree = "k6vctIUHoA";

        internal const string OpenName = "_eToken_UvxyYl_Open";

        internal const string HandshakeName = "_eToken_Gj6N5q_Handshake";
    }
}
