/*
 * Turns a single-letter message type code into display text and tells whether a code belongs to
 * the encoded group. Both static methods compare the input against entries from StringTable, not
 * against the constants declared here. The two methods check the same table entries for their
 * shared codes, and neither method keeps any state.
 */
namespace App.Signing
{
    /// <summary>
    /// Single-letter message type codes. Conversion from a code to its display text can be done using static method ParseMessageType( code ).
    /// </summary>
    public abstract class MessageTypeCodes
    {
        public const string TypeCodeK = "K";

        public const string TypeCodeO = "O";

        public const string TypeCodeG = "G";

        public const string TypeCodeZ = "Z";

        public const string TypeCodeD = "D";

        public const string TypeCodeE = "E";

        public const string TypeCodeI = "I";

        public const string TypeCodeY = "Y";

        public const string TypeCodeX = "X";

        public const string TypeCodeA = "A";

        public const string TypeCodeB = "B";

        public const string TypeCodeC = "C";

        /// <summary>
        /// Protected, so the abstract class can only be created through a subclass; callers use the
        /// static members directly.
        /// </summary>
        protected MessageTypeCodes()
        {
        }

        /// <summary>
        /// Walks an ordered chain of case-sensitive ordinal comparisons and returns the text for
        /// the first match. A null or empty code, or one that matches no entry, falls through to
        /// the plain message type text.
        /// </summary>
        public static string ParseMessageType( string code )
        {
            if( !string.IsNullOrEmpty( code ) )
            {
                if( code.Equals( StringTable.GetString2( 356112 ) ) ) {
                    return ErrorMessages.MessageType_K;
                }
                else if( code.Equals( StringTable.GetString2( 44207 ) ) ) {
                    return ErrorMessages.MessageType_O;
                }
                else if( code.Equals( StringTable.GetString2( 356115 ) ) ) {
                    return ErrorMessages.MessageType_G;
                }
                else if( code.Equals( StringTable.GetString2( 356118 ) ) ) {
                    return ErrorMessages.MessageType_Z;
                }
                else if( code.Equals( StringTable.GetString2( 356121 ) ) ) {
                    return ErrorMessages.MessageType_D;
                }
                else if( code.Equals( StringTable.GetString2( 356124 ) ) ) {
                    // Unlike the other branches, this one takes its display text from StringTable
                    // rather than from ErrorMessages.
                    return StringTable.GetString2( 356127 );
                }
                else if( code.Equals( StringTable.GetString2( 356134 ) ) ) {
                    return ErrorMessages.MessageType_I;
                }
                else if( code.Equals( StringTable.GetString2( 356137 ) ) ) {
                    return ErrorMessages.MessageType_Y;
                }
                else if( code.Equals( StringTable.GetString2( 356140 ) ) ) {
                    return ErrorMessages.MessageType_X;
                }
                else if( code.Equals( StringTable.GetString2( 151352 ) ) ) {
                    return ErrorMessages.MessageType_A;
                }
                else if( code.Equals( StringTable.GetString2( 356143 ) ) ) {
                    return ErrorMessages.MessageType_B;
                }
                else if( code.Equals( StringTable.GetString2( 356146 ) ) ) {
                    return ErrorMessages.MessageType_C;
                }
            }

            return ErrorMessages.MessageType_Plain;
        }

        /// <summary>
        /// True only for the six codes whose table entries are also checked in the I, Y, X, A, B
        /// and C branches of ParseMessageType, so a new encoded code must be added to both places.
        /// Null or empty returns false before any comparison.
        /// </summary>
        public static bool IsEncodedType( string code )
        {
            if( string.IsNullOrEmpty( code ) ) {
                return false;
            }

            return code.Equals( StringTable.GetString2( 356134 ) ) ||
                   code.Equals( StringTable.GetString2( 356137 ) ) ||
                   code.Equals( StringTable.GetString2( 356140 ) ) ||
                   code.Equals( StringTable.GetString2( 151352 ) ) ||
                   code.Equals( StringTable.GetString2( 356143 ) ) ||
                   code.Equals( StringTable.GetString2( 356146 ) );
        }
    }
}
