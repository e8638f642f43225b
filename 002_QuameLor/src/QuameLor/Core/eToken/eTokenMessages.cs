/*
 * Defines fixed string identifiers for eToken messages in one internal class, so code in this
 * assembly can refer to them by constant name. Because they are const, each value is copied into
 * every place that uses it at compile time. Changing a value therefore changes what every user
 * sends or matches.
 */
using QuameLor.Core.eToken;
using QuameLor.Core.Login;

namespace QuameLor.Core.eToken
{
    internal class eTokenMessages
    {
        /// <summary>
        /// Most values follow one shape: the "_eToken_" prefix, a short segment, then a name
        /// matching the constant.
        /// </summary>
        internal const string IsConnectedMessage = "_eToken_QDZjyj_IsConnected";
        internal const string ImportMessage = "_eToken_xnR7bm_Import";
        internal const string ImportSuccessfulMessage = "_eToken_q6ASE4_ImportSuccessful";
        internal const string LoginMessage = "_eToken_PQXTx0_Login";
        internal const string LoginExMessage = "_eToken_NkWux8_LoginEx";
        /// <summary>
        /// This value, PinCacheLoadedMessage and PinCacheSavedMessage are bare strings without the
        /// "_eToken_" prefix the other constants carry.
        /// </summary>
        internal const string LoginExResultMessage = "7DoKANgRbx";
        internal const string LoginFailedMessage = "_eToken_gHFi0U_LoginFailed";
        internal const string LoginSuccessfulMessage = "_eToken_qqU570_LoginSuccessful";
        internal const string LogoutMessage = "_eToken_CNimBz_Logout";
        internal const string GetVersionMessage = "_eToken_Sa6Jw3_GetVersion";
        internal const string AddLoginMessage = "_eToken_KdTbXg_AddLogin";
        internal const string UpdateLoginMessage = "_eToken_wHC99c_UpdateLogin";
        internal const string RemoveLoginMessage = "_eToken_w4lVYV_RemoveLogin";
        internal const string SwitchUserMessage = "_eToken_tw1mCg_SwitchUser";
        internal const string HasLoginMessage = "_eToken_3ZpEHM_HasLogin";
        internal const string GetLoginIDIntersectionMessage = "_eToken_F1cFR1_GetLoginIDIntersection";
        internal const string LoadPinCacheMessage = "_eToken_mXfiXv_LoadPinCache";
        internal const string PinCacheLoadedMessage = "Jftadl05Re";
        internal const string SavePinCacheMessage = "_eToken_s1MgkC_SavePinCache";
        internal const string PinCacheSavedMessage = "k6vctIUHoA";
        internal const string OpenMessage = "_eToken_UvxyYl_Open";
    }
}
