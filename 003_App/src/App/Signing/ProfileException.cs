/*
 * Exception carrying a message plus an optional details text that stays null when not given.
 */
namespace App.Signing
{
    internal class ProfileException : System.Exception
    {
        string mDetails;

        public ProfileException(string message, string details = null) : base(message)
        {
            Details = details;
        }

        public string Details { get => mDetails; private set => mDetails = value; }
    }
}
