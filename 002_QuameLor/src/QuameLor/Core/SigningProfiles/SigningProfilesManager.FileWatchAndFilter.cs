// Members of SigningProfilesManager (built from 005) that the signing program calls and that no
// copy has: the watcher on the signing profiles file with its reload event (as
// StoredLoginManager's on the stored logins), and the profile list with a filter.
namespace QuameLor.Core.SigningProfiles
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using QuameLor.Core.Logging;

    public partial class SigningProfilesManager
    {
        public delegate void ReloadedDelegate();

        private static FileSystemWatcherEx m_fsw = null;

        /// <summary>
        /// Raised after the signing profiles file was changed from outside and read again.
        /// </summary>
        public static event ReloadedDelegate ChangedFileReloaded;

        /// <summary>
        /// Watches the signing profiles file: once a change is complete, the profiles of the
        /// current user are read again and ChangedFileReloaded is raised.
        /// </summary>
        public static void WatchForFileChanges()
        {
            if (m_fsw == null)
            {
                m_fsw = new FileSystemWatcherEx(GetSigningProfilesFile(), 500);
                m_fsw.ChangeComplete += () =>
                {
                    Logger.Log("SigningProfilesManager - profiles file changed, reloading", Logger.Verbosity.DEFAULT);
                    GetSigningProfilesForCurrentUser(true, false, false, null);

                    ReloadedDelegate handler = ChangedFileReloaded;
                    if (handler != null)
                    { handler(); }
                };
            }

            m_fsw.WatchForFileChanges();
        }

        /// <summary>
        /// The signing profiles of the current user (see the overload without filter) for which
        /// filter is true; with a null filter all of them.
        /// </summary>
        public static List<SigningProfile> GetSigningProfilesForCurrentUser(bool bForce, bool resolveCerts, bool showError, IWin32Window errorParent, Func<SigningProfile, bool> filter)
        {
            List<SigningProfile> profiles = GetSigningProfilesForCurrentUser(bForce, resolveCerts, showError, errorParent);
            if (filter == null || profiles == null)
            {
                return profiles;
            }
            return profiles.Where(filter).ToList();
        }
    }
}
