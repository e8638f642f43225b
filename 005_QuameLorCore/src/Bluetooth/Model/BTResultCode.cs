/*
 * Enumerates result codes for Bluetooth requests, covering PIN, key, certificate, alias, password,
 * ticket, login, client and token failures. Values are implicit from 0 to 23, so inserting a
 * member shifts every later value.
 */
using System.CodeDom.Compiler;

namespace QuameLor.Core.Bluetooth.Model
{
    public enum BTResultCode
    {
        OK,
        PinNotSet,
        PinRequired,
        PinNotCorrect,
        UnknownRequest,
        Exception,
        InvalidParameter,
        Failed,
        CannotLoadKey,
        CannotLoadCertificate,
        CertificateNotYetValid,
        CertificateExpired,
        EmptyAlias,
        AliasNotFound,
        AliasAlreadyExists,
        NoCertificateFound,
        InvalidPassword,
        InvalidTicket,
        SavePasswordRequired,
        Unavailable,
        LoginRequired,
        UnsupportedClient,
        PinLimitReached,
        UnsupportedToken
    }
}
