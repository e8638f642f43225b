namespace QuameLor.Core.Login
{
    /// <summary>
    /// Bits of RegistrySettings.DisabledWebServices that the login agent tests: a set bit skips
    /// creating and logging in the proxy of that service. They are the bits RegistrySettings reads
    /// for LTDDisabled (1) and for the QWS service (2); 3 turns off both.
    /// </summary>
    public static class DisabledWebServices
    {
        public const int LtdWS_LoginAgent = 1;
        public const int QwsWS_LoginAgent = 2;
    }
}
