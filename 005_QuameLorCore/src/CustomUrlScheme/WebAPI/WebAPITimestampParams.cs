/*
 * Timestamp authority settings for one WebAPI task or batch. They hold the inherited URL, user and
 * password, plus flags saying whether a timestamp is required or allowed. All are set once in the
 * constructor and logged with the password passed through Util.HidePassword.
 */
using SBPKITyp;
using QuameLor.Core;
using Pritano;

namespace QuameLor.Core.CustomUrlScheme.WebAPI
{
    public class WebAPITimestampParams : TSAParams
    {
        #region Public Properties
        public bool Required { get; private set; }
        public bool Allowed { get; private set; }
        #endregion

        #region Constructor
        public WebAPITimestampParams(string url, string username, string password, bool required, bool allowed)
        {
            Url = url;
            User = username;
            Password = password;
            Required = required;
            Allowed = allowed;
            Logger.Log($"New TSA params: [url: {url}, login: {Util.StringOrEmpty(username)}, password: {Util.HidePassword(password)}, required: {required}, allowed: {allowed}].", Logger.Verbosity.DEFAULT);
        }
        #endregion

    }
}
