namespace App {
    using System.Threading.Tasks;
    using QuameLor.Core;
    using QuameLor.Core.Logging;

    internal partial class SignatureServices
    {
        /// <summary>
        /// Sets up both service proxies for the user at their default addresses, side by side,
        /// and waits for both. True when at least one of the services answered its version query.
        /// </summary>
        private static bool GetLoginInfo(CurrentUserData userData)
        {
            var initializer = new ServiceInitializer { UserData = userData };
            Task.WaitAll(Task.Run(initializer.InitializeLtdService), Task.Run(initializer.InitializeLansaTroService));

            bool ltdAvailable = QuameLor != null && QuameLor.Available;
            bool lansaTroAvailable = LansaTro != null && LansaTro.Available;
            Logger.Log($"GetLoginInfo: LTD available=[{ltdAvailable}] LansaTro available=[{lansaTroAvailable}]", Logger.Verbosity.DEBUG);
            return ltdAvailable || lansaTroAvailable;
        }
    }
}
