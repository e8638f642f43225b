/*
 * Matches a certificate when either of two operand rules matches. Both operands must be set, and
 * the left one is checked first.
 */
using System;
using SBWinCertStorage;
using SBX509;

namespace App.Signing
{
    public class OrRule : CertificateRule
    {
        public override bool Match(TElX509Certificate certificate, ref TElWinCertStorage certStorage)
        {
            if (LeftOperand == null)
                throw new Exception(Messages.Error_LeftOperandNotSet);

            if (RightOperand == null)
                throw new Exception(Messages.Error_RightOperandNotSet);

            // The right operand is consulted only when the left fails. A left match returns true
            // without calling the right operand's Match.
            if (!LeftOperand.Match(certificate, ref certStorage))
                return RightOperand.Match(certificate, ref certStorage);

            return true;
        }
    }
}
