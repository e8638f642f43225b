using System;
using QuameLor.Core;

namespace App.Signing
{
    /// <summary>
    /// The data box timeout of this process, read from the program's registry settings (the user's
    /// value, or the machine-wide one as default).
    /// </summary>
    public class ProcessContext : TimeoutProvider
    {
        public override int GetTimeoutMinutes(out bool isDefault)
        {
            try
            {
                return RegistrySettings.ISDS.LoadTimeout(out isDefault);
            }
            catch (Exception)
            {
                isDefault = false;
                return 0;
            }
        }
    }
}
