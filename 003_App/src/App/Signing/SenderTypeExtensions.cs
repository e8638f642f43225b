/*
 * Sorts SenderType values into mailbox categories by checking them against ranges of the enum, and
 * maps a type to a localized category label.
 */
namespace App.Signing
{
    using System;
    using QuameLor.Core;
    using QuameLor.ISDS.Model;

    /// <summary>
    /// Extension methods for Sender Types. 
    /// </summary>
    public static class SenderTypeExtensions
    {
        public static bool IsOvmType(this SenderType type)
        {
            // The range checks depend on the numeric order of SenderType members; a member
            // inserted between the bounds would change which category it falls into.
            return type >= SenderType.OVM_ORG_UNDERLAW &&
                   type <= SenderType.OVM_NONPERSON_ISSUED_BYCERT;
        }

        public static bool IsPoType(this SenderType type)
        {
            return type >= SenderType.PO && type <= SenderType.PO_SEP;
        }

        /// <summary>
        /// Is Sender Type of PFO?
        /// </summary>
        public static bool IsPfoType(this SenderType type)
        {
            // PFO_REQ lies outside the PFO range and is added separately.
            return (type >= SenderType.PFO && type <= SenderType.ORG_EXEKUT_REQ) ||
                    type == SenderType.PFO_REQ;
        }

        public static string GetMailboxTypeLabel(this SenderType type)
        {
            // Checks run in order and the first match wins; a type in no category gets an empty
            // string.
            if (type == SenderType.SYS)
                return ErrorMessages.Detail_MailboxType_SYS;
            if (type.IsOvmType())
                return ErrorMessages.Detail_MailboxType_OVM;
            if (type.IsPoType())
                return ErrorMessages.Detail_MailboxType_PO;
            if (type.IsPfoType())
                return ErrorMessages.Detail_MailboxType_PFO;
            if (type == SenderType.FO)
                return ErrorMessages.Detail_MailboxType_FO;

            return string.Empty;
        }
    }
}
