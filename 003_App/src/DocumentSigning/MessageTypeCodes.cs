/*
 * Maps message type strings to display texts and flags a subset of them as extended. Both methods
 * compare the input against MessageStrings lookups rather than the single-letter constants, so
 * they must stay in step with those lookup keys. The six keys tested for extended types are the
 * same ones ParseMessageType maps to the I, Y, X, A, B and C texts.
 */
using System;
namespace DocumentSigning
{
    /// <summary>
    /// Abstract with a protected constructor, so only subclasses can create instances; the
    /// constants and static methods need no instance.
    /// </summary>
    public abstract class MessageTypeCodes
    {
        public const string CodeK = "K";
        public const string CodeO = "O";
        public const string CodeG = "G";
        public const string CodeZ = "Z";
        public const string CodeD = "D";
        public const string CodeE = "E";
        public const string CodeI = "I";
        public const string CodeY = "Y";
        public const string CodeX = "X";
        public const string CodeA = "A";
        public const string CodeB = "B";
        public const string CodeC = "C";
        protected MessageTypeCodes()
        {
        }
        public static string ParseMessageType(string messageType)
        {
            if(!string.IsNullOrEmpty(messageType))
            {
                // Equals is ordinal and case sensitive, so a lowercase or padded input falls
                // through every branch to the plain text, and the first matching branch wins.
                if(messageType.Equals(MessageStrings.GetString(353254)))
                {
                    return ErrorMessages.MessageType_K;
                }
                else if(messageType.Equals(MessageStrings.GetString(42644)))
                {
                    return ErrorMessages.MessageType_O;
                }
                else if(messageType.Equals(MessageStrings.GetString(353257)))
                {
                    return ErrorMessages.MessageType_G;
                }
                else if(messageType.Equals(MessageStrings.GetString(353260)))
                {
                    return ErrorMessages.MessageType_Z;
                }
                else if(messageType.Equals(MessageStrings.GetString(353263)))
                {
                    return ErrorMessages.MessageType_D;
                }
                else if(messageType.Equals(MessageStrings.GetString(353266)))
                {
                    // Unlike the other branches, this match returns a MessageStrings text rather
                    // than an ErrorMessages entry.
                    return MessageStrings.GetString(353269);
                }
                else if(messageType.Equals(MessageStrings.GetString(353276)))
                {
                    return ErrorMessages.MessageType_I;
                }
                else if(messageType.Equals(MessageStrings.GetString(353279)))
                {
                    return ErrorMessages.MessageType_Y;
                }
                else if(messageType.Equals(MessageStrings.GetString(353282)))
                {
                    return ErrorMessages.MessageType_X;
                }
                else if(messageType.Equals(MessageStrings.GetString(147904)))
                {
                    return ErrorMessages.MessageType_A;
                }
                else if(messageType.Equals(MessageStrings.GetString(353285)))
                {
                    return ErrorMessages.MessageType_B;
                }
                else if(messageType.Equals(MessageStrings.GetString(353288)))
                {
                    return ErrorMessages.MessageType_C;
                }
            }

            // Null, empty and unmatched inputs all end here, so callers get the plain-message text
            // instead of an error.
            return ErrorMessages.MessageType_Plain;
        }
        public static bool IsExtendedMessageType(string messageType)
        {
            // Null or empty input counts as not extended, which matches the plain fallback in
            // ParseMessageType.
            if(string.IsNullOrEmpty(messageType))
            {
                return false;
            }

            if(messageType.Equals(MessageStrings.GetString(353276))||messageType.Equals(MessageStrings.GetString(353279))||messageType.Equals(MessageStrings.GetString(353282))||messageType.Equals(MessageStrings.GetString(147904))||messageType.Equals(MessageStrings.GetString(353285))||messageType.Equals(MessageStrings.GetString(353288)))
            {
                return true;
            }

            return false;
        }
    }
}
