namespace QuameLor.Core.SigningProfiles
{
    using ClassExtensions;
    using Exceptions;
    using SBUtils;
    using SBX509;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Numerics;
    using System.Runtime.CompilerServices;
    using System.Security.Cryptography.X509Certificates;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Web;
    using System.Windows.Forms;
    using System.Xml;
    using QuameLor.Core.Logging;

    public partial class SigningProfilesManager
    {
        /// <summary>
        /// This is the size limit passed to Util.ReadStringFile for the profiles file (0xa000, that
        /// is 40960).
        /// </summary>
        private const int MAX_LOADED_SIGNING_PROFILE_SIZE = 0xa000;
        public const string REGEX_ID_PATTERN_ALL = "(.*?)";
        public const bool TIMESTAMPING_PROFILES_SUPPORTED = true;
        private const string signingProfileFile = "signingprofiles.dat";

        static SigningProfilesManager()
        {
        }

        ///<summary>
        /// Checks submitted <paramref name="profile"/> as the default signing profiles, unchecking all others, and (optionally) saves all the signing profiles.
        ///</summary>
        ///<param name="profile">The profile to be used as the new default.</param>
        ///<param name="bSave">Flag indicating whether the save the profiles.</param>
        ///<returns><c>true</c> if setting the new default profiles was successful.</returns>
        public static bool SetDefaultProfile(SigningProfile profile, bool bSave = true)
        {
            // A null profile logs as the null marker and leaves the result false without touching
            // any list.
            Logger.Log("SigningProfilesManager - ENTER SetDefaultProfile({0}, {1})", Logger.Verbosity.DEFAULT, Util.StringValueOrNullStr(profile == null ? null : profile.Alias), bSave);
            Logger.Indent(1);
            bool succeeded = false;
            try
            {
                Util.CheckInitialized();
                if (profile != null)
                {
                    bool found = false;
                    // Matching uses Equals, so the passed object need not be the same instance as
                    // the cached one. Every other cached profile is unmarked.
                    foreach (SigningProfile cachedProfile in GetSigningProfilesForCurrentUser(false, false, false, null))
                    {
                        if (cachedProfile.Equals(profile))
                        {
                            cachedProfile.IsDefault = true;
                            defaultSigningProfile = cachedProfile;
                            found = true;
                        }
                        else
                        {
                            cachedProfile.IsDefault = false;
                        }
                    }
                    // A profile not found in the cache is only flagged. defaultSigningProfile is
                    // left as it was.
                    if (!found)
                    {
                        profile.IsDefault = true;
                    }
                    else
                    {
                        // When a match was found, the cached default ends up referring to the
                        // passed object rather than the list entry.
                        defaultSigningProfile = profile;
                    }
                    // With bSave false, the result is true and the change exists only in memory
                    // until a later Save.
                    succeeded = bSave ? Save() : true;
                }                                
            }
            finally
            {
                Logger.Unindent(1);
                Logger.Log("SigningProfilesManager - EXIT SetDefaultProfile() - {0}", Logger.Verbosity.DEFAULT, succeeded);
            }            
            return succeeded;
        }

        /// <summary>
        /// Checks if the signing profile sub-system is enabled for the current user.
        /// </summary>
        public static bool SigningProfilesActive
        {
            get
            {
                // The registry is read once per process, and the cached value is used after that.
                // The machine key takes precedence, and the user key is consulted only when the
                // machine value is missing (-1). Any value of 1 or more enables the feature.
                if (!alreadyLoadedSigningProfilesEnabledState)
                {
                    int registryValue = (int)Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.SIGNER, "SigningProfilesActive", -1, false);
                    if (registryValue == -1)
                    {
                        registryValue = (int)Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.SIGNER, "SigningProfilesActive", -1, false);
                    }
                    signingProfilesActive = registryValue >= 1;
                    alreadyLoadedSigningProfilesEnabledState = true;
                }
                return signingProfilesActive;
            }
        }

        #region Public methods
        ///<summary>
        /// Adds the specified <paramref name="profile"/>.
        ///</summary>
        ///<param name="profile">The profile to be added.</param>
        ///<returns><c>true</c> if adding the profile was successful.</returns>
        public static bool Add(SigningProfile profile)
        {
            Util.CheckInitialized();
            if (profile == null)
            {
                return false;
            }
            // Adding before any load reads the file first, so the following Save keeps the
            // profiles already stored there.
            if (signingProfiles == null)
            {
                signingProfiles = GetSigningProfilesForCurrentUser(true, false, false, null) ?? new List<SigningProfile>();
            }
            signingProfiles.Add(profile);
            // The first profile in an empty list always becomes the default.
            if ((profile.IsDefault) || (signingProfiles.Count == 1))
            {
                SetDefaultProfile(profile, false);
            }
            // Aliases such as "Profile 5" advance the numbering so new default names do not
            // collide.
            AddToIDCounter(profile.Alias);
            return Save();
        }

        ///<summary>
        /// Removes the profile from the profiles list, deleting the profile's folder in the user's Documents folder.
        ///</summary>
        ///<param name="profile">The profile to be removed.</param>
        ///<param name="save">Flag indicating the when the profile has been removed, the changes have been made. Needs to be explicitly set to <c>false</c> to avoid saving the signing profiles.</param>
        ///<returns><c>true</c> if removing the profile was successful.</returns>
        public static bool Remove(ref SigningProfile profile, bool save = true)
        {
            Util.CheckInitialized();
            if ((signingProfiles == null) || (signingProfiles.Count == 0) || (profile == null))
            {
                return false;
            }
            // When the default is removed and others remain, the default moves to the previous
            // entry if there is one, otherwise to the next entry. This happens before RemoveAt, so
            // the indexes are still valid.
            if (profile.IsDefault && (signingProfiles.Count > 1))
            {
                for (int i = 0; i < signingProfiles.Count; i++)
                {
                    if (signingProfiles[i].Equals(profile))
                    {
                        if (i > 0)
                        {
                            SetDefaultProfile(signingProfiles[i - 1], false);
                        }
                        else if (i + 1 < signingProfiles.Count)
                        {
                            SetDefaultProfile(signingProfiles[i + 1], false);
                        }
                        else
                        {
                            defaultSigningProfile = null;
                        }
                        SigningProfile removedProfile = signingProfiles[i];
                        signingProfiles.RemoveAt(i);
                        removedProfile.DeleteHomeFolderDataDirectory(false);
                        break;
                    }
                }
            }
            else
            {
                // Removal here also uses Equals. The folder is deleted even when the profile was
                // not in the list.
                signingProfiles.Remove(profile);
                profile.DeleteHomeFolderDataDirectory(false);
            }
            // A single remaining profile is always made the default and saved, even when save is
            // false.
            if (signingProfiles.Count == 1)
            {
                SetDefaultProfile(signingProfiles[0], true);
            }

            // With save false, success is reported without touching the file.
            return (!save || Save());
        }

        ///<summary>
        /// Removes the sigining profiles of the specified username.
        ///</summary>
        ///<param name="username">The profiles created for this username will be removed.</param>
        ///<param name="id_pattern">Profile ID wildcard pattern. Profiles with ID not matching this patter will not be deleted. Optional, if not provided, any ID will match.</param>
        ///<param name="alias_pattern">Profile Alias wildcard  pattern. Profiles with Alias not matching this patter will not be deleted. Optional, if not provided, any Alias will match.</param>
        ///<param name="caseSensitive">Whether is the ID wildcard pattern case sensitive.</param>
        ///<param name="onRemove">Custom callback, if not null, is called for each removed profile.</param>
        ///<returns>Number of deleted signing profiles, -1 on error.</returns>
        public static int RemoveForUsername(string username, string id_pattern = null, string alias_pattern = null, bool caseSensitive = false, Action<SigningProfile, DeletionReason> onRemove = null)
        {
            Logger.Log("SigningProfilesManager.RemoveForUsername(); username: '{0}' ID Pattern: '{1}' Alias Pattern: '{2}' case sensitive: '{3}'", Logger.Verbosity.DEFAULT, new object[] { Util.StringValueOrNullStr(username), Util.StringValueOrNullStr(id_pattern), Util.StringValueOrNullStr(alias_pattern), caseSensitive });
            Logger.Indent(1);
            int removedCount = 0;
            try
            {
                Util.CheckInitialized();
                if (string.IsNullOrEmpty(username))
                {
                    Logger.Log("No username specified.", Logger.Verbosity.DEFAULT);
                    return removedCount;
                }
                bool defChanged = false;
                Regex regex = null;
                Regex regex_alias = null;
                // Patterns are wrapped in ^ and $, so they must match the whole value.
                // REGEX_ID_PATTERN_ALL matches any ID. An invalid pattern is rethrown as
                // RegexNotValidException before anything is removed.
                if (id_pattern != null)
                {
                    try
                    {
                        regex = new Regex("^" + id_pattern + "$", caseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase);
                    }
                    catch (Exception exception)
                    {
                        Logger.Log("Error parsing regex: " + exception.Message + " - try again with ^ and $ at the beginning and end.", Logger.Verbosity.DEFAULT);
                        throw new RegexNotValidException(id_pattern, "Error parsing regex: " + exception.Message + " - try again with ^ and $ at the beginning and end.", exception);
                    }
                }
                if (alias_pattern != null)
                {
                    try
                    {
                        regex_alias = new Regex("^" + alias_pattern + "$", caseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase);
                    }
                    catch (Exception exception)
                    {
                        Logger.Log("Error parsing regex: " + exception.Message + " - try again with ^ and $ at the beginning and end.", Logger.Verbosity.DEFAULT);
                        throw new RegexNotValidException(alias_pattern, "Error parsing regex: " + exception.Message + " - try again with ^ and $ at the beginning and end.", exception);
                    }
                }
                // The forced load makes sure both lists are populated before they are filtered.
                List<SigningProfile> curUserSigningProfiles = GetSigningProfilesForCurrentUser(true, false, false, null);
                bool regexMatch;
                DeletionReason reason = DeletionReason.DeleteAll;
                Guid parsedId;
                if (signingProfiles != null)
                {
                    // Iterating backwards keeps RemoveAt from shifting entries that have not been
                    // visited yet.
                    for (int i = signingProfiles.Count - 1; i >= 0; i--)
                    {
                        SigningProfile profile = signingProfiles[i];
                        // The username comparison ignores case.
                        if (username.EqualsIgnoreCase(profile.User))
                        {
                            // With no patterns, every profile of the user matches. Otherwise an ID
                            // match is tried first, and the alias pattern is tried only for
                            // profiles whose ID parses as a Guid. Guid.TryParse returns false for
                            // a null ID, so such profiles never match by alias.
                            if ((regex == null) && (regex_alias == null))
                            {
                                regexMatch = true;
                                reason = DeletionReason.DeleteAll;
                            }
                            else if ((regex != null) && (profile.ID != null) && regex.Match(profile.ID).Success)
                            {
                                regexMatch = true;
                                reason = DeletionReason.ID_Regex_Match;
                            }
                            else if (Guid.TryParse(profile.ID, out parsedId))
                            {
                                regexMatch = (regex_alias != null) && ((profile.Alias != null) && regex_alias.Match(profile.Alias).Success);
                                reason = DeletionReason.Alias_Regex_Match;
                            }
                            else
                            {
                                regexMatch = false;
                            }
                            // The profile is removed from the list before the folder deletion and
                            // the callback. An exception from either is logged, but the profile
                            // stays removed and counted only if the exception came after removedCount++.
                            if (regexMatch)
                            {
                                try
                                {
                                    Logger.Log("Removing profile with Alias='" + Util.StringValueOrNullStr(profile == null ? null : profile.Alias) + "' and ID='" + Util.StringValueOrNullStr(profile.ID) + "' ...", Logger.Verbosity.DEFAULT);
                                    signingProfiles.RemoveAt(i);
                                    profile.DeleteHomeFolderDataDirectory(false);
                                    removedCount++;
                                    if (onRemove != null)
                                    {
                                        onRemove(profile, reason);
                                    }
                                    if (profile.IsDefault)
                                    {
                                        defChanged = true;
                                    }
                                }
                                catch (Exception exception)
                                {
                                    Logger.Log(string.Format("Got exception while trying to remove the signing profile: {0}", exception), Logger.Verbosity.DEFAULT);
                                }
                            }
                        }
                    }
                    // Removing a default leaves no default at all. No other profile is promoted.
                    if (defChanged)
                    {
                        ClearDefaultProfile();
                    }
                }
                // Other users' profiles are searched too, so this can delete profiles that are not
                // visible in the current session.
                if (signingProfiles_notCurrentUser != null)
                {
                    for (int j = signingProfiles_notCurrentUser.Count - 1; j >= 0; j--)
                    {
                        SigningProfile otherUserProfile = signingProfiles_notCurrentUser[j];

                        if (username.EqualsIgnoreCase(otherUserProfile.User))
                        {
                            if ((regex == null) && (regex_alias == null))
                            {
                                regexMatch = true;
                                reason = DeletionReason.DeleteAll;
                            }
                            else if ((regex != null) && (otherUserProfile.ID != null) && regex.Match(otherUserProfile.ID).Success)
                            {
                                regexMatch = true;
                                reason = DeletionReason.ID_Regex_Match;
                            }
                            else if (Guid.TryParse(otherUserProfile.ID, out parsedId))
                            {
                                regexMatch = (regex_alias != null) && ((otherUserProfile.Alias != null) && regex_alias.Match(otherUserProfile.Alias).Success);
                                reason = DeletionReason.Alias_Regex_Match;
                            }
                            else
                            {
                                regexMatch = false;
                            }
                            if (regexMatch)
                            {
                                try
                                {
                                    Logger.Log("Removing profile with Alias: " + Util.StringValueOrNullStr(otherUserProfile == null ? null : otherUserProfile.Alias), Logger.Verbosity.DEFAULT);
                                    signingProfiles_notCurrentUser.RemoveAt(j);
                                    otherUserProfile.DeleteHomeFolderDataDirectory(false);
                                    removedCount++;
                                    if (onRemove != null)
                                    {
                                        onRemove(otherUserProfile, reason);
                                    }
                                }
                                catch (Exception exception)
                                {
                                    Logger.Log("Got exception while trying to remove the signing profile: " + exception, Logger.Verbosity.DEFAULT);
                                }
                            }
                        }
                    }
                }

                // A failed save reports -1, but the removals already made in memory stay in
                // effect.
                if (!Save())
                {                                        
                    removedCount = -1;
                }
                return removedCount;
            }
            finally
            {
                Logger.Unindent(1);
                Logger.Log("SigningProfilesManager.RemoveForUsername() - {0}", Logger.Verbosity.DEFAULT, removedCount);
            }            
        }

        ///<summary>
        /// Removes the sigining profiles for the current user.
        ///</summary>
        ///<param name="includeForAll">Whether the profiles will also be removed when they are for all accounts.</param>
        ///<param name="id_pattern">Profile ID wildcard pattern. Profiles with ID not matching this patter will not be deleted. Optional, if not provided, any ID will match.</param>
        ///<param name="alias_pattern">Profile Alias wildcard  pattern. Profiles with Alias not matching this patter will not be deleted. Optional, if not provided, any Alias will match.</param>
        ///<param name="caseSensitive">Whether is the ID wildcard pattern case sensitive.</param>
        ///<param name="onRemove">Custom callback, if not null, is called for each removed profile.</param>
        ///<returns>Number of deleted signing profiles, -1 on error.</returns>
        public static int RemoveForCurrentUser(bool includeForAll, string id_pattern = null, string alias_pattern = null, bool caseSensitive = false, Action<SigningProfile, DeletionReason> onRemove = null)
        {
            Logger.Log("SigningProfilesManager.RemoveForCurrentUser(); includeForAll: '{0}' ID Pattern: '{1}' Alias Pattern: '{2}' case sensitive: '{3}'", Logger.Verbosity.DEFAULT, new object[] { includeForAll, Util.StringValueOrNullStr(id_pattern), Util.StringValueOrNullStr(alias_pattern), caseSensitive });
            Logger.Indent(1);
            int removedCount = 0;
            try
            {
                Util.CheckInitialized();
              
                bool regexMatch;
                Regex regex = null;
                Regex regex_alias = null;
                if (id_pattern != null)
                {
                    try
                    {
                        regex = new Regex("^" + id_pattern + "$", caseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase);
                    }
                    catch (Exception exception)
                    {
                        Logger.Log("Error parsing regex: " + exception.Message + " - try again with ^ and $ at the beginning and end.", Logger.Verbosity.DEFAULT);
                        throw new RegexNotValidException(id_pattern, "Error parsing regex: " + exception.Message + " - try again with ^ and $ at the beginning and end.", exception);
                    }
                }
                if (alias_pattern != null)
                {
                    try
                    {
                        regex_alias = new Regex("^" + alias_pattern + "$", caseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase);
                    }
                    catch (Exception exception)
                    {
                        Logger.Log("Error parsing regex: " + exception.Message + " - try again with ^ and $ at the beginning and end.", Logger.Verbosity.DEFAULT);
                        throw new RegexNotValidException(alias_pattern, "Error parsing regex: " + exception.Message + " - try again with ^ and $ at the beginning and end.", exception);
                    }
                }
                List<SigningProfile> curUserSigningProfiles = GetSigningProfilesForCurrentUser(true, false, false, null);
                DeletionReason reason = DeletionReason.DeleteAll;
                bool defChanged = false;

                if (signingProfiles != null)
                {
                    for (int i = signingProfiles.Count - 1; i >= 0; i--)
                    {
                        SigningProfile profile = signingProfiles[i];
                        if (profile != null)
                        {
                            // Profiles shared with all accounts are skipped unless includeForAll
                            // is set.
                            if ((!profile.ForAll) || includeForAll)
                            {
                                if ((regex == null) && (regex_alias == null))
                                {
                                    regexMatch = true;
                                    reason = DeletionReason.DeleteAll;
                                }
                                else if ((regex != null) && ((profile.ID != null) && regex.Match(profile.ID).Success))
                                {
                                    regexMatch = true;
                                    reason = DeletionReason.ID_Regex_Match;
                                    Logger.Log("Will remove signing profile '" + profile.Alias + "' due to ID match.", Logger.Verbosity.DEFAULT);
                                }
                                else
                                {
                                    Guid parsedId;
                                    // As in RemoveForUsername, the alias pattern is used only for
                                    // profiles whose ID parses as a Guid. The log line is written
                                    // even when the alias does not match.
                                    if (Guid.TryParse(profile.ID, out parsedId))
                                    {
                                        regexMatch = (regex_alias != null) && ((profile.Alias != null) && regex_alias.Match(profile.Alias).Success);
                                        reason = DeletionReason.Alias_Regex_Match;
                                        Logger.Log("Will remove signing profile '" + profile.Alias + "' due to Alias match.", Logger.Verbosity.DEFAULT);
                                    }
                                    else
                                    {
                                        regexMatch = false;
                                    }
                                }
                                if (regexMatch)
                                {
                                    try
                                    {
                                        Logger.Log("Removing profile with Alias='" + Util.StringValueOrNullStr(profile == null ? null : profile.Alias) + "' and ID='" + Util.StringValueOrNullStr(profile.ID) + "' ...", Logger.Verbosity.DEFAULT);
                                        signingProfiles.RemoveAt(i);
                                        bool folderDeleted = profile.DeleteHomeFolderDataDirectory(false);
                                        removedCount++;
                                        if (onRemove != null)
                                        {
                                            onRemove(profile, reason);
                                        }
                                        // The default is cleared only when the removed default was
                                        // available to the current user.
                                        if (profile.AvailableToCurrentUser && profile.IsDefault)
                                        {
                                            defChanged = true;
                                        }
                                    }
                                    catch (Exception exception)
                                    {
                                        Logger.Log(string.Format("Got exception while trying to remove the signing profile: {0}", exception), Logger.Verbosity.DEFAULT);
                                    }
                                }
                            }
                        }
                    }
                    if (defChanged)
                    {
                        ClearDefaultProfile();
                    }
                }
                // A failed save returns -1 while the in-memory removals remain.
                if (Save())
                {
                    return removedCount;
                }
                removedCount = -1;
                return removedCount;
            }
            finally
            {
                Logger.Unindent(1);
                Logger.Log("SigningProfilesManager.RemoveForCurrentUser() - {0}", Logger.Verbosity.DEFAULT, removedCount);
            }
        }

        ///<summary>
        /// Removes the current user's signing profiles that have no certificate.
        ///</summary>
        ///<param name="includeForAll">Whether the profiles will also be removed when they are for all accounts.</param>
        ///<param name="onRemove">Custom callback, if not null, is called for each removed profile.</param>
        ///<returns>Number of deleted signing profiles, -1 on error.</returns>
        public static int RemoveUsersProfilesWithoutCertificate(bool includeForAll, Action<SigningProfile> onRemove = null)
        {
            Logger.Log("SigningProfilesManager.RemoveUsersProfilesWithoutCertificate(); includeForAll: '{0}' ", Logger.Verbosity.DEFAULT, includeForAll);
            Logger.Indent(1);
            int removedCount = 0;
            try
            {
                Util.CheckInitialized();
                // This load also resolves certificates, which is what fills Certificate for the
                // null check below.
                List<SigningProfile> curUserSigningProfiles = GetSigningProfilesForCurrentUser(true, true, false, null);
                bool defChanged = false;
                if (signingProfiles != null)
                {
                    for (int i = signingProfiles.Count - 1; i >= 0; i--)
                    {
                        SigningProfile profile = signingProfiles[i];
                        if (profile != null)
                        {
                            // Only profiles whose Certificate is still null after resolution are
                            // removed.
                            if (profile.Certificate == null)
                            {
                                if ((!profile.ForAll) || includeForAll)
                                {
                                    try
                                    {
                                        Logger.Log("Removing profile with Alias='" + Util.StringValueOrNullStr(profile == null ? null : profile.Alias) + "' and ID='" + Util.StringValueOrNullStr(profile.ID) + "' ...", Logger.Verbosity.DEFAULT);
                                        signingProfiles.RemoveAt(i);
                                        bool folderDeleted = profile.DeleteHomeFolderDataDirectory(false);
                                        removedCount++;
                                        if (onRemove != null)
                                        {
                                            onRemove(profile);
                                        }
                                        if (profile.AvailableToCurrentUser && profile.IsDefault)
                                        {
                                            defChanged = true;
                                        }
                                    }
                                    catch (Exception exception)
                                    {
                                        Logger.Log(string.Format("Got exception while trying to remove the signing profile: {0}", exception), Logger.Verbosity.DEFAULT);
                                    }
                                }
                            }
                        }
                    }
                }
                if (defChanged)
                {
                    ClearDefaultProfile();
                }
                if (Save())
                {
                    return removedCount;
                }
                removedCount = -1;
            }
            finally
            {
                Logger.Unindent(1);
                Logger.Log("SigningProfilesManager.RemoveUsersProfilesWithoutCertificate() - {0}", Logger.Verbosity.DEFAULT, removedCount);
            }
            return removedCount;
        }

        ///<summary>
        /// Save the signing profiles.
        ///</summary>
        ///<returns><c>true</c> if the save was successful.</returns>
        public static bool Save()
        {
            Logger.Log("SigningProfilesManager.Save() - ENTER", Logger.Verbosity.DEFAULT);
            Logger.Indent(1);
            Util.CheckInitialized();
            try
            {
                // A list that was never loaded saves nothing and reports success, which keeps the
                // file from being overwritten with an empty document.
                if (signingProfiles == null)
                {
                    return true;
                }
                // Both the current user's and other users' profiles are written. Without the
                // second list, other accounts' profiles would be erased from the shared file.
                List<SigningProfile> allProfiles = new List<SigningProfile>();
                if (signingProfiles.Count > 0)
                {
                    allProfiles.AddRange(signingProfiles);
                }
                if ((signingProfiles_notCurrentUser != null) && (signingProfiles_notCurrentUser.Count > 0))
                {
                    allProfiles.AddRange(signingProfiles_notCurrentUser);
                }
                XmlDocument document = new XmlDocument();
                XmlElement rootElement = document.CreateElement("signing_profiles");
                foreach (SigningProfile profile in allProfiles)
                {
                    XmlElement profileElement = profile.ToXml(document);
                    // A profile whose ToXml returns null is silently left out of the file.
                    if (profileElement != null)
                    {
                        XmlNode appendedElement = rootElement.AppendChild(profileElement);
                    }
                }
                XmlNode appendedRoot = document.AppendChild(rootElement);
                XmlWriterSettings settings = new XmlWriterSettings
                {
                    Indent = true
                };
                StringBuilder output = new StringBuilder();
                using (XmlWriter writer = XmlWriter.Create(output, settings))
                {
                    document.Save(writer);
                }
                string signingProfilesFile = GetSigningProfilesFile();
                // When no file path can be resolved, nothing is written and the method falls
                // through to return false.
                if (signingProfilesFile != null)
                {
                    try
                    {
                        // The old file is deleted first, and a delete failure is only logged.
                        // FileMode.Create below truncates an existing file anyway.
                        if (File.Exists(signingProfilesFile))
                        {
                            File.Delete(signingProfilesFile);
                        }
                    }
                    catch (Exception exception)
                    {
                        Logger.Log("SigningProfilesManager.Save() - File Exception: " + exception.Message, Logger.Verbosity.DEFAULT);
                    }
                    using (FileStream stream = new FileStream(signingProfilesFile, FileMode.Create, FileAccess.Write))
                    {
                        using (StreamWriter streamWriter = new StreamWriter(stream))
                        {
                            streamWriter.Write(output.ToString());
                        }
                        // The Hidden attribute is reapplied after every write, because the delete
                        // above removes the old attribute with the file.
                        File.SetAttributes(signingProfilesFile, File.GetAttributes(signingProfilesFile) | FileAttributes.Hidden);
                    }
                    // The low-integrity copy is updated only after a successful write. Its own
                    // result does not affect the return value.
                    SyncWithLocalLow();
                    return true;
                }
            }
            catch (Exception exception)
            {
                Logger.Log("SigningProfilesManager.Save() - Exception: " + exception.ToString(), Logger.Verbosity.DEFAULT);
            }
            finally
            {
                Logger.Unindent(1);
                Logger.Log("SigningProfilesManager.Save() - EXIT", Logger.Verbosity.DEFAULT);
            }
            return false;
        }


        ///<summary>
        /// Gets the default signing profile.
        ///<para>Though this is a synchronous method, signing profiles are cached upon being loaded and this method is therefore quite fast, as long as the signing profiles are loaded.</para>
        ///</summary>
        ///<param name="resolveCert">Flag indicating whether to resolve the profile certificate (try to find a certificate that matches the certificate thumbpirnt).</param>
        ///<returns>The default profile. <c>null</c> if there are no profiles or the signing profiles functionality is disabled (check <see cref="SigningProfilesActive"/>)</returns>
        public static SigningProfile GetDefaultSigningProfile(bool resolveCert)
        {
            Util.CheckInitialized();
            if (!SigningProfilesActive)
            {
                return null;
            }
            if (defaultSigningProfile == null)
            {
                // The loaded list is scanned only while no default is cached. If nothing is
                // flagged, null is returned and the scan is repeated on the next call.
                GetSigningProfilesForCurrentUser(false, false, false, null);
                if ((signingProfiles == null) || (signingProfiles.Count == 0))
                {
                    return null;
                }
                foreach (SigningProfile profile in signingProfiles)
                {
                    if (profile.IsDefault)
                    {
                        defaultSigningProfile = profile;
                        break;
                    }
                }
            }
            if (resolveCert && (defaultSigningProfile != null))
            {
                // The resolved certificate is discarded. The call is made only so that the profile
                // itself resolves its certificate.
                TElX509Certificate cert = defaultSigningProfile.ResolveCertificate((error, detail) => false, null);
            }
            return defaultSigningProfile;
        }

        ///<summary>
        /// Get the default signing profile asynchronously. Displays a progress form to indicate the progress and allow canceling.
        ///</summary>
        ///<param name="resolveCert">Flag indicating whether to resolve the profile certificate (try to find a certificate that matches the certificate thumbpirnt).</param>
        ///<param name="form">Form that will be disabled and a progress form shown above it.</param>
        ///<param name="onFinish">Callback that is invoked when the process finishes.</param>
        public static void GetDefaultSigningProfileAsync(bool resolveCert, Form form, Action<SigningProfile> onFinish)
        {
            Util.CheckInitialized();
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += (sender, e) =>
            {
                // This runs on the worker thread and uses the same static cache as the synchronous
                // calls.
                e.Result = GetDefaultSigningProfile(resolveCert);
            };
            // When started from the UI thread, BackgroundWorker raises this event on that thread,
            // so the form can be touched here. Reading e.Result rethrows any exception thrown in
            // DoWork.
            worker.RunWorkerCompleted += (sender, e) =>
            {
                if (form is FormWithWait)
                {
                    ((form as FormWithWait)).EndWaiting();
                }
                else if (form != null)
                {
                    form.Cursor = Cursors.Default;
                }
                if (onFinish != null)
                {
                    onFinish(e.Result as SigningProfile);
                }
            };
            // The wait state is entered before the worker starts, so it is always balanced by the
            // completed handler.
            if (form is FormWithWait)
            {
                ((form as FormWithWait)).BeginWaiting(Properties.Resources.Message_Wait_LoadingSigningProfiles, false, null);
            }
            else if (form != null)
            {
                form.Cursor = Cursors.WaitCursor;
            }            
            worker.RunWorkerAsync();
        }

        ///<summary>
        /// Gets the signing profile with the specified ID.
        ///<para>Though this is a synchronous method, signing profiles are cached upon being loaded and this method is therefore quite fast, as long as the signing profiles are loaded.</para>
        ///</summary>
        ///<param name="ID">The ID to search for.</param>
        ///<param name="force">Flag indicating whether to force the loading of the profiles even when the signing profiles functionality is not enabled (check <see cref="GetSigningProfilesForCurrentUser"/> for more details.</param>
        ///<param name="resolveCert">Flag indicating whether to resolve the profile certificate (try to find a certificate that matches the certificate thumbpirnt).</param>
        ///<returns>The hit found or null else.</returns>
        public static SigningProfile GetSigningProfileWithID(string ID, bool force, bool resolveCert)
        {
            Logger.Log("SigningProfilesManager - ENTER GetSigningProfileWithID( ID ='{0}' force='{1}' resolveCert='{2}')", Logger.Verbosity.DEFAULT, new object[] { Util.StringValueOrNullStr(ID), force, resolveCert });
            Logger.Indent(1);
            try
            {
                Util.CheckInitialized();
                // IDs that are blank or consist only of white space never match.
                if (string.IsNullOrWhiteSpace(ID))
                {
                    Logger.Log("SigningProfilesManager - EXIT GetSigningProfileWithID() - not found", Logger.Verbosity.DEFAULT);
                    return null;
                }
                if (!force)
                {
                    if (!SigningProfilesActive)
                    {
                        Logger.Log("SigningProfilesManager - EXIT GetSigningProfileWithID() - not enabled", Logger.Verbosity.DEFAULT);
                        return null;
                    }
                }
                List<SigningProfile> curUserSigningProfiles = GetSigningProfilesForCurrentUser(true, false, false, null);
                if ((signingProfiles == null) || (signingProfiles.Count == 0))
                {
                    Logger.Log("SigningProfilesManager - EXIT GetSigningProfileWithID() - no profiles", Logger.Verbosity.DEFAULT);
                    return null;
                }
                SigningProfile profile = null;
                // The ID match ignores case, and the first hit in alias-sorted order wins.
                foreach (SigningProfile candidate in signingProfiles)
                {
                    if (ID.EqualsIgnoreCase(candidate.ID))
                    {
                        Logger.Log("SigningProfilesManager::GetSigningProfileWithID() - found one with the right ID: " + candidate.Alias + ".", Logger.Verbosity.DEFAULT);
                        profile = candidate;
                        break;
                    }
                }
                if (profile == null)
                {
                    Logger.Log("SigningProfilesManager::GetSigningProfileWithID() - not found", Logger.Verbosity.DEFAULT);
                }
                else if (resolveCert)
                {
                    TElX509Certificate cert = profile.ResolveCertificate((error, detail) => false, null);
                }
                return profile;
            }
            finally
            {
                Logger.Unindent(1);
                Logger.Log("SigningProfilesManager - EXIT GetSigningProfileWithID()", Logger.Verbosity.DEFAULT);
            }
        }

        ///<summary>
        /// Gets the signing profiles for the current user.
        ///<para>This involves loading the signing profiles from disk. The method is synchronous to avoid race conditions and the time it takes depends on the number of signing profiles.</para>
        ///</summary>
        ///<param name="bForce">Flag indicating whether to force the loading of the profiles even when the signing profiles functionality is not enabled. This is normally set to <c>false</c> and no profiles are getting not loaded and <c>null</c> is returned when the functionality is not enabled. If set to <c>true</c>, the profiles are loaded anyway.</param>
        ///<param name="resolveCerts">Flag indicating whether to resolve the profile certificates (try to find a certificate that matches the certificate thumbpirnt).</param>
        ///<param name="showError">Whether to show the <paramref name="errorParent"/> form when the signing profiles have failed to load.</param>
        ///<param name="errorParent">Parent of the window that will be shown when the signing profiles have failed to load.</param>
        ///<returns>List of loaded signing profiles.</returns>
        public static List<SigningProfile> GetSigningProfilesForCurrentUser(bool bForce, bool resolveCerts, bool showError, IWin32Window errorParent)
        {
            Logger.Log("SigningProfilesManager - ENTER GetSigningProfilesForCurrentUser( force='{0}' resolveCerts='{1}', showError='{2}')", Logger.Verbosity.DEFAULT, bForce, resolveCerts, showError);
            Logger.Indent(1);
            Util.CheckInitialized();
            List<SigningProfile> profiles = new List<SigningProfile>();
            bool needsResaving = false;
            try
            {
                // CustomTSAAllowed is refreshed on every call, even when the method returns early.
                CustomTSAAllowed = Common.SpecMode == SpecialMode.KB;
                if (!SigningProfilesActive)
                {
                    if (!bForce)
                    {
                        Logger.Log("SigningProfilesManager - EXIT GetSigningProfilesForCurrentUser() - not enabled", Logger.Verbosity.DEFAULT);
                        return profiles;
                    }
                }
                // A null list means nothing was ever loaded, so the name counter and both lists
                // are set up first. A non-empty cached list is returned as is unless bForce is
                // set. An empty list falls through and reads the file again on every call.
                if (signingProfiles == null)
                {
                    initDefaultNameCounter();
                }
                else if ((signingProfiles.Count > 0) && !bForce)
                {
                    Logger.Log("SigningProfilesManager.GetSigningProfilesForCurrentUser() - returning loaded profiles: " + signingProfiles.Count, Logger.Verbosity.DEFAULT);
                    return signingProfiles;
                }
                LoadingError = null;
                // MAX_LOADED_SIGNING_PROFILE_SIZE (0xa000, that is 40960) is passed as the read
                // limit. An empty or unreadable result skips parsing, and signingProfiles becomes
                // the new empty list.
                string fileContent = Util.ReadStringFile(GetSigningProfilesFile(), MAX_LOADED_SIGNING_PROFILE_SIZE, false);
                if (!string.IsNullOrEmpty(fileContent))
                {
                    // The other-users list is rebuilt only when the file has content. With an
                    // empty file, the previous contents of signingProfiles_notCurrentUser stay in
                    // memory and are written back by the next Save.
                    if (signingProfiles_notCurrentUser == null)
                    {
                        signingProfiles_notCurrentUser = new List<SigningProfile>();
                    }
                    else
                    {
                        signingProfiles_notCurrentUser.Clear();
                    }
                    Logger.Log("SigningProfilesManager.GetSigningProfilesForCurrentUser() - Load the file", Logger.Verbosity.DEFAULT);
                    bool defChanged = false;
                    // The reader settings come from Util.CreateXMLInjectionPreventingSettings and
                    // apply to the whole document before any profile is built.
                    using (XmlReader reader = XmlReader.Create(new StringReader(fileContent), Util.CreateXMLInjectionPreventingSettings()))
                    {
                        XmlDocument document = new XmlDocument();
                        document.Load(reader);
                        foreach (XmlElement element in document.GetElementsByTagName("signing_profile"))
                        {
                            // Each profile is parsed in its own try, so one malformed element is
                            // logged and skipped without aborting the rest of the file.
                            try
                            {
                                SigningProfile profile = new SigningProfile(element, resolveCerts, showError, errorParent);
                                // Profiles with a blank alias are dropped, and they disappear from
                                // the file on the next Save. This also guarantees that the alias
                                // sort below never sees a null Alias.
                                if (string.IsNullOrWhiteSpace(profile.Alias))
                                {
                                    Logger.Log("SigningProfilesManager.GetSigningProfilesForCurrentUser() - Alias null", Logger.Verbosity.DEFAULT);
                                    continue;
                                }
                                var profileType = profile.Type;
                                needsResaving |= profile.NeedsResaving;
                                if (Common.UserData != null)
                                {
                                    // When neither the profile nor the current user has a name,
                                    // the profile is shown. It does not feed the name counter and
                                    // is never considered for the default.
                                    if (string.IsNullOrEmpty(profile.User) && string.IsNullOrEmpty(Common.UserData.UserName))
                                    {
                                        profiles.Add(profile);
                                    }
                                    else if (profile.AvailableToCurrentUser)
                                    {
                                        profiles.Add(profile);
                                        AddToIDCounter(profile.Alias);
                                        if (profile.IsDefault)
                                        {
                                            // Only the first profile marked default in file order
                                            // wins. Later ones are unmarked in memory, so after a
                                            // resave the file holds at most one default for this
                                            // user.
                                            if (!defChanged)
                                            {
                                                defaultSigningProfile = profile;
                                                defChanged = true;
                                            }
                                            else
                                            {
                                                profile.IsDefault = false;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        Logger.Log("Signing profile for user: '" + profile.User + "' has been ignored for the current user...", Logger.Verbosity.DEFAULT);
                                        signingProfiles_notCurrentUser.Add(profile);
                                    }
                                }
                                else
                                {
                                    Logger.Log("Signing profile has been ignored - no user...", Logger.Verbosity.DEFAULT);
                                    signingProfiles_notCurrentUser.Add(profile);
                                }
                            }
                            catch (Exception exception)
                            {
                                Logger.Log("SigningProfilesManager.GetSigningProfilesForCurrentUser() - Got an exception while loading a profile: " + exception.Message + ".", Logger.Verbosity.DEFAULT);
                            }
                        }
                    }
                    Logger.Log(string.Format("SigningProfilesManager.GetSigningProfilesForCurrentUser() - Loaded '{0}' profiles.", profiles.Count), Logger.Verbosity.DEFAULT);
                    // With no default among the loaded profiles, the first one in file order,
                    // before sorting, is flagged. defaultSigningProfile is not assigned here, so
                    // GetDefaultSigningProfile finds it later by scanning for IsDefault.
                    if (!defChanged && (profiles.Count > 0))
                    {
                        Logger.Log("SigningProfilesManager.GetSigningProfilesForCurrentUser() - No profile marked as default found, set the first one '" + profiles[0].Alias + "' as default...", Logger.Verbosity.DEFAULT);
                        profiles[0].IsDefault = true;
                    }
                }
                if (profiles.Count > 1)
                {
                    // The sort runs after the default has been chosen, so the default depends on
                    // file order, not alias order. string.CompareTo is culture-sensitive.
                    profiles.Sort((p1, p2) => p1.Alias.CompareTo(p2.Alias));
                }                
                // The cache is replaced as a whole, which discards any in-memory changes not yet
                // saved.
                signingProfiles = profiles;
                // Profiles that report NeedsResaving trigger an immediate Save, and the result is
                // ignored. Because signingProfiles was assigned just above, the freshly loaded
                // lists are what get written.
                if (needsResaving)
                {
                    Logger.Log("SigningProfilesManager.GetSigningProfilesForCurrentUser() - Needs resaving...", Logger.Verbosity.DEFAULT);
                    bool saved = Save();
                }
            }
            catch (Exception exception)
            {
                Logger.Log("SigningProfilesManager.GetSigningProfilesForCurrentUser() - Exception: " + exception.Message, Logger.Verbosity.DEFAULT);
                LoadingError = exception.Message;
            }
            finally
            {
                Logger.Unindent(1);
                Logger.Log("SigningProfilesManager - EXIT GetSigningProfilesForCurrentUser()", Logger.Verbosity.DEFAULT);
            }
            return signingProfiles;
        }

        ///<summary>
        /// Gets the signing profiles.
        ///<para>This involves loading the signing profiles from disk. The method is synchronous to avoid race conditions and the time it takes depends on the number of signing profiles.</para>
        ///</summary>
        ///<param name="resolveCerts">Flag indicating whether to resolve the profile certificates (try to find a certificate that matches the certificate thumbpirnt).</param>
        ///<returns>List of loaded signing profiles.</returns>
        public static List<SigningProfile> GetSigningProfiles(bool resolveCerts)
        {
            Logger.Log("SigningProfilesManager - ENTER GetSigningProfiles( resolveCerts='{0}')", Logger.Verbosity.DEFAULT, resolveCerts);
            Logger.Indent(1);
            Util.CheckInitialized();
            // This builds a separate list containing every user's profiles. It neither reads nor
            // replaces the cache.
            List<SigningProfile> profiles = new List<SigningProfile>();
            bool needsResaving = false;
            try
            {
                if (!SigningProfilesActive)
                {
                    Logger.Log("SigningProfilesManager - EXIT GetSigningProfilesForCurrentUser() - not enabled", Logger.Verbosity.DEFAULT);
                    return profiles;
                }
                LoadingError = null;
                string fileContent = Util.ReadStringFile(GetSigningProfilesFile(), MAX_LOADED_SIGNING_PROFILE_SIZE, false);
                if (!string.IsNullOrEmpty(fileContent))
                {
                    Logger.Log("SigningProfilesManager.GetSigningProfilesForCurrentUser() - Load the file", Logger.Verbosity.DEFAULT);
                    using (XmlReader reader = XmlReader.Create(new StringReader(fileContent), Util.CreateXMLInjectionPreventingSettings()))
                    {
                        XmlDocument document = new XmlDocument();
                        document.Load(reader);
                        foreach (XmlElement element in document.GetElementsByTagName("signing_profile"))
                        {
                            try
                            {
                                SigningProfile profile = new SigningProfile(element, resolveCerts);
                                if (string.IsNullOrWhiteSpace(profile.Alias))
                                {
                                    Logger.Log("SigningProfilesManager.GetSigningProfilesForCurrentUser() - Alias null", Logger.Verbosity.DEFAULT);
                                    continue;
                                }                                        
                                var profileType = profile.Type;
                                needsResaving |= profile.NeedsResaving;
                                profiles.Add(profile);
                            }
                            catch (Exception exception)
                            {
                                Logger.Log("SigningProfilesManager.GetSigningProfilesForCurrentUser() - Got an exception while loading a profile: " + exception.Message + ".", Logger.Verbosity.DEFAULT);
                            }
                        }
                    }
                    Logger.Log(string.Format("SigningProfilesManager.GetSigningProfilesForCurrentUser() - Loaded '{0}' profiles.", profiles.Count), Logger.Verbosity.DEFAULT);
                }
                if (profiles.Count > 1)
                {
                    profiles.Sort((p1, p2) => p1.Alias.CompareTo(p2.Alias));
                }
                // The resave writes the cached lists, not the profiles loaded in this method.
                if (needsResaving)
                {
                    Logger.Log("SigningProfilesManager.GetSigningProfilesForCurrentUser() - Needs resaving...", Logger.Verbosity.DEFAULT);
                    bool saved = Save();
                }
            }
            catch (Exception exception)
            {
                Logger.Log("SigningProfilesManager.GetSigningProfilesForCurrentUser() - Exception: " + exception.Message, Logger.Verbosity.DEFAULT);
                LoadingError = exception.Message;
            }
            finally
            {
                Logger.Unindent(1);
                Logger.Log("SigningProfilesManager - EXIT GetSigningProfiles()", Logger.Verbosity.DEFAULT);
            }
            return profiles;
        }

        ///<summary>
        /// Gets the signing profiles for the current user asynchronously. Displays a progress form to indicate the progress and allow canceling.
        ///</summary>
        ///<param name="form">Form that will be disabled and a progress form shown above it.</param>
        ///<param name="bForce">Flag indicating whether to force the loading of the profiles even when the signing profiles functionality is not enabled (check <see cref="GetSigningProfilesForCurrentUser"/> for more details.</param>
        ///<param name="resolveCerts">Flag indicating whether to resolve the profile certificates (try to find a certificate that matches the certificate thumbpirnt).</param>
        ///<param name="showError">Whether to show the <paramref name="errorParent"/> form when the signing profiles have failed to load.</param>
        ///<param name="errorParent">Parent of the window that will be shown when the signing profiles have failed to load.</param>
        ///<param name="onFinish">Callback that is invoked when the process finishes.</param>
        public static void GetSigningProfilesAsync(Form form, bool bForce, bool resolveCerts, bool showError, IWin32Window errorParent, Action<List<SigningProfile>> onFinish)
        {
            Util.CheckInitialized();
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += (sender, e) =>
            {
                e.Result = GetSigningProfilesForCurrentUser(bForce, resolveCerts, showError, errorParent);
            };
            worker.RunWorkerCompleted += (sender, e) =>
            {
                if (form is FormWithWait)
                {
                    (form as FormWithWait).EndWaiting();
                }
                else if (form != null)
                {
                    form.Cursor = Cursors.Default;
                }
                if (onFinish != null)
                {
                    onFinish((e.Result as List<SigningProfile>));
                }                
            };
            if (form is FormWithWait)
            {
                FormWithWait wait = form as FormWithWait;
                string msg;
                // When the feature is disabled, the wait form gets no message, since the load
                // returns immediately unless forced.
                if (!SigningProfilesActive)
                {
                    msg = null;
                }
                else
                {
                    msg = Properties.Resources.Message_Wait_LoadingSigningProfiles;
                }
                wait.BeginWaiting(msg, false, null);
            }
            else if (form != null)
            {
                form.Cursor = Cursors.WaitCursor;
            }
            worker.RunWorkerAsync();
        }


        ///<summary>
        /// Clear the current default profile..
        ///</summary>
        public static void ClearDefaultProfile()
        {
            Logger.Log("SigningProfilesManager.ClearDefaultProfile() - ENTER", Logger.Verbosity.DEFAULT);
            Logger.Indent(1);
            Util.CheckInitialized();
            // Clearing the default triggers a load only when nothing is loaded yet. Only the
            // current user's profiles are unmarked, and nothing is saved.
            foreach (SigningProfile profile in signingProfiles ?? GetSigningProfilesForCurrentUser(false, false, false, null))
            {
                profile.IsDefault = false;
            }
            defaultSigningProfile = null;
            Logger.Unindent(1);
            Logger.Log("SigningProfilesManager.ClearDefaultProfile() - EXIT", Logger.Verbosity.DEFAULT);
        }

        ///<summary>
        /// Clear the loaded signing profiles.
        ///</summary>
        public static void Clear()
        {
            Util.CheckInitialized();
            if (signingProfiles != null)
            {
                // The lists are emptied but not set to null. Because an empty list does not count
                // as cached, the next unforced load reads the file again.
                signingProfiles.Clear();
            }
            if (signingProfiles_notCurrentUser != null)
            {
                signingProfiles_notCurrentUser.Clear();
            }
            defaultSigningProfile = null;
            // Resetting the counter lets default names restart from 1 after the next load.
            processedCommonNames = 0;
        }

        ///<summary>
        /// Searches for a profile with the given <paramref name="alias"/> that is available for the current user.
        ///</summary>
        ///<param name="alias">Alias to search for.</param>
        ///<returns>Profile if finds it with the current user or null, if not found.</returns>
        public static SigningProfile FindProfileWithAliasForCurrentUser(string alias)
        {
            if (string.IsNullOrEmpty(alias))
            {
                return null;
            }
            // The file is loaded only when nothing has been loaded yet. An empty cache is searched
            // as is.
            if (signingProfiles == null)
            {
                List<SigningProfile> loadedProfiles = GetSigningProfilesForCurrentUser(true, false, false, null);
            }
            // The alias match here is exact and case-sensitive, unlike ContainsAlias.
            return signingProfiles.Find(p => (p.Alias.Equals(alias)));
        }

        ///<summary>
        /// Searches for a profile with the given <paramref name="id"/> that is available for the current user.
        ///</summary>
        ///<param name="id">ID to search for.</param>
        ///<returns>Profile if finds it with the current user or null, if not found.</returns>
        public static SigningProfile FindProfileWithIDForCurrentUser(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }
            if (signingProfiles == null)
            {
                List<SigningProfile> loadedProfiles = GetSigningProfilesForCurrentUser(true, false, false, null);
            }
            // The ID match ignores case, the same as GetSigningProfileWithID.
            return signingProfiles.Find(p => id.EqualsIgnoreCase(p.ID));
        }

        ///<summary>
        /// Gets the Signing Profile Index.
        ///</summary>
        ///<param name="profile">The Profile to be searched for its index.</param>
        ///<returns>Index of the provided profile or -1 if not found.</returns>
        public static int GetProfileIndex(SigningProfile profile)
        {
            if (profile == null) return -1;
            // The index refers to the alias-sorted current-user list, so it changes whenever
            // profiles are added or reloaded.
            List<SigningProfile> profiles = GetSigningProfilesForCurrentUser(false, false, false, null);
            if (profiles == null)
            {
                return -1;
            }
            for (int i = 0; i < profiles.Count; i++)
            {
                if (profiles[i].Equals(profile))
                {
                    return i;
                }
            }
            return -1;
        }
        #endregion


        ///<summary>
        /// Specifies a reason for the profile removal.
        ///</summary>
        public enum DeletionReason
        {
            ///<summary>
            /// Profile was deleted due to the Delete All command.
            ///</summary>
            DeleteAll,
            ///<summary>
            /// Profile was deleted due to its ID matching the provided regular expression.
            ///</summary>
            ID_Regex_Match,
            ///<summary>
            /// Profile was deleted due to its Alias matching the provided regular expression.
            ///</summary>
            Alias_Regex_Match
        }

        ///<summary>
        /// Checks if the given <paramref name="alias"/> is contained in the loaded profiles that are available to the current user.
        ///</summary>
        ///<param name="alias">Alias to search for.</param>
        ///<returns><c>true</c> if the <paramref name="alias"/> exists at least once.</returns>
        public static bool ContainsAlias(string alias)
        {
            Util.CheckInitialized();
            if (!string.IsNullOrEmpty(alias))
            {
                // The forced load makes this work even when the feature is disabled. The alias
                // match ignores case.
                return (GetSigningProfilesForCurrentUser(true, false, false, null).Find(sp => sp.Alias.EqualsIgnoreCase(alias)) != null);
            }
            return false;
        }

        ///<summary>
        /// Checks if the given <paramref name="id"/> is contained in the loaded profiles.
        ///</summary>
        ///<param name="id">ID to search for.</param>
        ///<returns><c>true</c> if the <paramref name="id"/> exists at least once.</returns>
        public static bool ContainsID(string id)
        {
            Util.CheckInitialized();            
            if ((!string.IsNullOrEmpty(id)))
            {
                // This checks all users' profiles, not just the current user's. Because it reads
                // the file, the result reflects the saved state, not unsaved changes. When the
                // feature is disabled, the list is empty and this returns false.
                return (GetSigningProfiles(false).Find(sp => id.EqualsIgnoreCase(sp.ID)) != null);
            }
            return false;
        }

        public static bool SetSigningProfilesActive(bool active, bool save)
        {
            // The in-memory flag changes immediately, and the registry write goes to the user key
            // only. alreadyLoadedSigningProfilesEnabledState is not set here, so if the getter has
            // not run yet, its first read replaces this value from the registry.
            signingProfilesActive = active;
            if (save)
            {
                try
                {
                    Microsoft.Win32.Registry.SetValue(Constants.Registry.Keys.User.SIGNER, "SigningProfilesActive", signingProfilesActive ? 1 : 0);
                    return true;
                }
                catch(Exception)
                {
                    return false;
                }
            }
            return true;
        }
        ///<summary>
        /// Gets the maximum name number seen so far. Useful for naming new profiles.
        ///</summary>
        ///<returns>The max name number.</returns>
        public static int GetMaxNameNumber()
        {
            return processedCommonNames;
        }

        ///<summary>
        /// Gets number of loaded profiles for the current user. If not loaded yet, it returns 0.
        ///</summary>
        ///<returns>Number of profiles for the current user.</returns>
        public static int GetProfilesCount()
        {
            Util.CheckInitialized();
            // Nothing is loaded here, so the count is 0 until some load has run.
            List<SigningProfile> profiles = signingProfiles;
            if (profiles != null)
            {
                return profiles.Count;
            }            
            return 0;
        }

        private static string GetSigningProfilesFile()
        {
            // The cached path is reused only while the file exists there. Otherwise the path is
            // resolved again, which may move the file from the install path into the user's home
            // folder.
            if ((cachedSigningProfilesFile != null) && File.Exists(cachedSigningProfilesFile))
            {
                return cachedSigningProfilesFile;
            }
            cachedSigningProfilesFile = Util.MoveFromInstallPathToUser(null, signingProfileFile, Util.GetHomeFolder(null, null), null);
            Logger.DebugLog("New signing profile file path: " + cachedSigningProfilesFile);
            return cachedSigningProfilesFile;
        }

        private static void initDefaultNameCounter()
        {
            // Both lists are created here before any file read. A load that later throws still
            // leaves empty, non-null lists behind.
            signingProfiles = new List<SigningProfile>();
            signingProfiles_notCurrentUser = new List<SigningProfile>();
            string defaultName = Properties.Resources.SigningProfile_DefaultName;
            if (!string.IsNullOrWhiteSpace(defaultName))
            {
                // The prefix is everything before the "{0}" placeholder. For example, "Profile
                // {0}" yields "Profile ". When the placeholder is at index 0 or absent,
                // defaultCommonName stays null and AddToIDCounter never counts anything.
                int index = defaultName.IndexOf("{0}");
                if (index > 0)
                {
                    defaultCommonName = defaultName.Substring(0, index);
                }
            }
        }

        /// <summary>
        /// Tries to add the provided <paramref name="alias"/> to the tracking.
        /// </summary>
        /// <param name="alias">Alias of the profile.</param>
        private static void AddToIDCounter(string alias)
        {
            if (string.IsNullOrWhiteSpace(alias)) return;
            if (string.IsNullOrWhiteSpace(defaultCommonName)) return;
            // The prefix match is ordinal and case-sensitive, so only aliases built from the
            // default-name resource count toward the numbering.
            if (!alias.StartsWith(defaultCommonName))
            {
                return;
            }
            // Only the text after the last space is taken as the number. An alias whose only space
            // is at index 0, or that has no space, is ignored.
            int index = alias.LastIndexOf( " ");
            if (index <= 0)
            {
                return;
            }
            int number;
            // Substring keeps the leading space, but int.TryParse accepts leading white space. For
            // example, with prefix "Profile " the alias "Profile 7" gives " 7" and parses to 7. A
            // failed parse leaves 0, which never exceeds the counter because the counter only
            // grows from 0.
            int.TryParse(alias.Substring(index), out number);
            // The counter only ever rises to the largest number seen. Removing profiles does not
            // lower it; only Clear resets it to 0.
            if (number <= processedCommonNames)
            {
                return;
            }
            processedCommonNames = number;
        }

        public static bool SyncWithLocalLow()
        {
            // A process started from IE protected mode does no syncing and returns false, leaving
            // both copies untouched.
            if (Common.StartedFromIEProtectedMode)
            {
                return false;
            }
            string lowFolderPath = Util.GetLocalLowFolderPath();
            if (string.IsNullOrEmpty(lowFolderPath) || !Directory.Exists(lowFolderPath))
            {
                return false;
            }
            try
            {
                // This resolves the same path Save writes to. A missing local file means there is
                // nothing to copy either way.
                string signingProfilesFile = GetSigningProfilesFile();
                if (!File.Exists(signingProfilesFile))
                {
                    return false;
                }
                // The per-application subfolder is created on every sync. CreateDirectory does
                // nothing when it already exists, so this is idempotent.
                Directory.CreateDirectory(Path.Combine(lowFolderPath, Common.APP_NAME_SHORT));
                string path = Path.Combine(lowFolderPath, Common.APP_NAME_SHORT, signingProfileFile);
                FileInfo sourceInfo = new FileInfo(signingProfilesFile);
                FileInfo lowInfo = new FileInfo(path);
                // A strictly older local file means the low-integrity copy was written later, so
                // it is copied back over the local file. Otherwise, including equal times, the
                // local file is pushed out. A low copy that does not exist reports a far-past
                // write time, so it always receives the local file.
                if (sourceInfo.Exists && (sourceInfo.LastWriteTime.CompareTo(lowInfo.LastWriteTime) == -1))
                {
                    File.Copy(path, signingProfilesFile, true);
                    Logger.Log("SigningProfilesManager.SyncWithLocalLow() - Updated the user's documents with a copy from LowFolder", Logger.Verbosity.DEFAULT);
                }
                else
                {
                    File.Copy(signingProfilesFile, path, true);
                    Logger.Log("SigningProfilesManager.SyncWithLocalLow() - Update the LowFolder with a copy from user's documents", Logger.Verbosity.DEFAULT);
                }
                return true;
            }
            catch (Exception exception)
            {
                Logger.Log("SigningProfilesManager.SyncWithLocalLow() - Exception: " + exception.Message, Logger.Verbosity.DEFAULT);
                return false;
            }
        }

        /// <summary>
        /// This is the resolved path of the profiles file, cached for as long as the file exists
        /// there.
        /// </summary>
        private static string cachedSigningProfilesFile;
        private static List<SigningProfile> signingProfiles;
        /// <summary>
        /// These are the profiles of other accounts. They are kept only so that Save can write them
        /// back unchanged.
        /// </summary>
        private static List<SigningProfile> signingProfiles_notCurrentUser;

        /// <summary>
        /// This holds the highest number found after the default-name prefix in any alias seen so
        /// far.
        /// </summary>
        private static int processedCommonNames;
        private static SigningProfile defaultSigningProfile = null;

        private static string defaultCommonName = null;
        private static bool alreadyLoadedSigningProfilesEnabledState = false;
        private static bool signingProfilesActive = false;
        private static string mLoadingError = null;

        #region Custom TSA Support
        /// <summary>
        /// Returns whether the custom TSA is supported.
        /// </summary>
        public static bool CustomTSAAllowed { get; private set; } = false;

        public static string LoadingError
        {
            get
            {
                return mLoadingError;
            }

            private set
            {
                mLoadingError = value;
            }
        }
        #endregion
    }
}
