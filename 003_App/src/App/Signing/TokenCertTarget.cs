/*
 * Wraps a PKCS#11 token as a certificate target whose display text comes from the token.
 */
using QuameLor.Core.Properties;
using QuameLor.Core.PS.Targets;
using QuameLor.PKCS11.Tokens;

namespace App.Signing
{
    public class TokenCertTarget : PSCertTarget
    {
        public PKCS11Token Token;

        public TokenCertTarget(PKCS11Token token)
        {
            Token = token;
        }

        public override string ToString()
        {
            // A missing token shows a generic unknown label instead of throwing.
            if (Token == null)
            {
                return Resources.Unknown_Masculinum;
            }
            return Token.ToString();
        }
    }
}
