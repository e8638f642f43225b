using System;
using QuameLor.Core.SignAPI;
using SBPDF;

namespace QuameLor.Core.CustomUrlScheme.WebAPI
{
    /// <summary>
    /// Class containing all the timestamp settings from the Web API call for use during the current signing session.
    /// </summary>
    public class WebAPITimestampParams : TSAParams
    {
        /// <summary>
        /// Contructs a WebAPITimestampParams w/ given parameters (see class description)
        /// </summary>
        /// <param name="url">Path of the timestamp server to use</param>
        /// <param name="username">Username/ID for the timestamp server</param>
        /// <param name="password">Password/PIN for the timestamp server</param>
        /// <param name="required">Is timestamp mandatory to complete the signing request?</param>
        /// <param name="allowed">Is DSBD (Display Signature By Default)?</param>
        public WebAPITimestampParams(string url, string username, string password, bool required, bool allowed)
        {
            Url = url;
            User = username;
            Password = password;
            // Required and Allowed have private setters, so this constructor is the only place
            // their values come from.
            Required = required;
            Allowed = allowed;

            // The password must stay wrapped in HidePasswordInRelease before it reaches the log;
            // null values are logged through StringValueOrNullStr.
            Logger.Log(String.Format(Messages.Debug_WebAPI_TSAParams, 
                Util.StringValueOrNullStr(url),                                     // value of the path element
                Util.StringValueOrNullStr(username),                                // value of the username element
                Util.StringValueOrNullStr(Util.HidePasswordInRelease(password)),    // value of the password element (hidden for release)
                required,                                                           // value of the required element
                allowed                                                             // value of the allowed attribute
                ), Logger.Verbosity.DEFAULT);
        }

        /// <summary>True if the timestamp interaction MUST be completed for signing to continue, false if its failure may be tolerated</summary>
        public bool Required { get; private set; }

        /// <summary>Raw unparsed form value from Web API call. Allowed = (DSBD = Display Signature By Default. True only if string was "true")</summary>
        public bool Allowed { get; private set; }
    }
}
