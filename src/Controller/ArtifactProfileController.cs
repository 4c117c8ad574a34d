using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Zaldaro.Engine.Common.UserConfig;
using Zaldaro.Utilities;
using Zaldaro.Utilities.Future;
using Zaldaro.Utilities.Helpers;

namespace Zaldaro.Engine.Common.Controller
{
    /// <summary>
    /// ArtifactProfileController loads and saves the profiles in the user's profile directory
    /// </summary>
    /// Profiles main operations are to save an artifact selection to the profile directory
    /// and to load all the profiles in the user's profile directory
    /// 
    /// Loading Profiles: we get all the files in the profile directory 
    /// (Shared or per-user depending and IRS or Frehsmart) and check
    /// for files with the .msp extension. For each file we create a
    /// profile, and in the ArtifactProfile constructor we check which 
    /// artifacts are checked/unchecked
    /// 
    /// Saving a profile: this is a bit more complicated to different controls
    /// paths that can trigger profile saving, so we need to have these additinal
    /// checks:
    ///         TreeViewSelectArtifact.UpdateArtifacts -- this is triggered when the 
    ///         tree has been completely loaded
    ///         
    ///         Another one is TreeViewSelectArtifact.HandleAfterCheck --
    ///         this will be triggered whenever you manually select a tree item
    ///         
    ///         This one is EvidenceManagerControl.DetectProfilesMatch -- this needs
    ///         a bit of an explanation, please read more information below:
    ///         
    ///             When the user is choosing to search for artifacts on an image
    ///             the DataView is populated with output artifact type information
    ///             according to the OutputMask.  OutputMask group artifact types by
    ///             searchable and non-searchable. But, in DataView we ignore the 
    ///             artifact type differntiation when showing them to the user. So,
    ///             when saving a profile we go and manually check the Selection.OutputMask
    ///             (selected artifacts), and based on the selected artifacts we automatically
    ///             choose the artifact type to use depending of which profile we happen to be
    ///             saving, then we clear the OutputMask and we set it to the selected artifacts
    ///             artifact type that we just obtained.  Later this same OutputMask is used
    ///             to actually decided which artifacts we are going to end up searching.        
    /// 
    /// OutputMask is Bitmask that specifying which artifact types we will search
    /// Each ArtifactType has a bit associated with it.  When the bit is set then
    /// we will search for all artifacts of this type in this profile.  The most
    /// common use is to distinguish between searchable and non-searchable artifacts
    /// </summary>
    /// 
    internal class ArtifactProfileController
    {
        /// <summary>
        /// Creates every profile object, so tests can pass a factory that does not touch the app
        /// config.
        /// </summary>
        private readonly IArtifactProfileFactory _factory;

        /// <summary>
        /// The profile list starts empty; nothing is read from disk until LoadProfiles runs.
        /// </summary>
        internal ArtifactProfileController(string profileDirectory, IArtifactProfileFactory factory)
        {
            _factory          = factory;
            ProfileDirectory  = profileDirectory;
            Profiles          = new BindingList<IArtifactProfile>();
        }

        /// <summary>
        /// Uses a "profiles" folder under the process's current directory, so the location depends
        /// on the working directory at construction time.
        /// </summary>
        internal ArtifactProfileController(IVersionHelper versionHelper) : this(GetDefaultProfileDirectory(), new ArtifactProfileFactory(versionHelper))
        { }

        /// <summary>
        /// ProfileDirectory where the profile is either stored or loaded from
        /// </summary>
        internal string ProfileDirectory { get; private set; }
        
        /// <summary>
        /// List of profiles that have been loaded - this list is directly bound to the DataView
        /// drop down so we can show all the loaded profiles
        /// </summary>
        internal BindingList<IArtifactProfile> Profiles { get; private set; }
        
        /// <summary>
        /// Factory generated profile loaded from the app.conf file
        /// </summary>
        internal IArtifactProfile IefDefaultProfile { get; private set; }
        
        /// <summary>
        /// This points to the profile in use that has been selected as the default
        /// if the user never selected one, then it should be the default IRS profile
        /// </summary>
        internal IArtifactProfile CurrentDefaultProfile { get; private set; }
        
        /// <summary>
        /// Sets a specific profile as the default and if a previous default was set
        /// it will set that previous default profile default property to false
        /// </summary>
        /// <param name="profile"></param>
        internal void SetProfileAsDefault(IArtifactProfile profile)
        {
            // Get rid of the previous profile set as default
            if (CurrentDefaultProfile != null)
            {
                // The previous default is cleared and saved first, so its file no longer claims to
                // be the default.
                CurrentDefaultProfile.Default = false;
                CurrentDefaultProfile.Save(ProfileDirectory);
            }

            // Passing null here throws, including when DeleteProfile calls this before
            // IefDefaultProfile has been loaded.
            profile.Default = true;
            profile.Save(ProfileDirectory);

            // Only one profile is tracked as default; any other profile still flagged Default in
            // memory is not cleared here.
            CurrentDefaultProfile = profile;

            // ResetBindings makes the bound drop-down redraw, so the changed Default flags show
            // up.
            Profiles.ResetBindings();
        }

        /// <summary>
        /// Deletes the specified profile from the controller
        /// </summary>
        /// <param name="profile"></param>
        internal void DeleteProfile(IArtifactProfile profile)
        {
            // The file is deleted before the profile leaves the list; if Delete throws, the
            // profile stays listed.
            profile.Delete(ProfileDirectory);
            Profiles.Remove(profile);

            // Deleting the current default moves the default back to the factory profile and saves
            // it.
            if (profile == CurrentDefaultProfile)
            {
                CurrentDefaultProfile = null;
                SetProfileAsDefault(IefDefaultProfile);
            }
        }
        
        /// <summary>
        /// Add a profile to the controller
        /// </summary>
        /// <param name="profilePath"></param>
        internal IArtifactProfile ImportProfile(string profilePath)
        {
            // Rejects a file whose name already exists in the profile directory or that matches
            // the factory default name, so it cannot overwrite a profile.
            if (ProfileExists(profilePath))
                throw new ArgumentException("profilePath");
            
            var profile = LoadProfile(profilePath);

            // Null means the file was the factory default or the factory could not build a
            // profile; nothing is added or saved.
            if (profile == null)
                return null;
            
            AddProfile(profile);
            profile.Save(ProfileDirectory);
            return profile;
        }

        /// <summary>
        /// Unlike the single-argument overload, this skips the ProfileExists check, so an existing
        /// file of the same name can be overwritten.
        /// </summary>
        internal IArtifactProfile ImportProfile(string profilePath, string profileName)
        {
            var profile = _factory.CreateProfileFromPath(profilePath, profileName);

            if (profile == null)
                return null;
            
            AddProfile(profile);
            profile.Save(ProfileDirectory);
            return profile;
        }

        /// <summary>
        /// Saves the new profile to disk with the new names and stores the new selection
        /// </summary>
        internal void SaveProfile(IArtifactProfile profile, ArtifactProfileSelection selection)
        {
            profile.Save(ProfileDirectory, selection);
        }

        internal IArtifactProfile SaveNewProfile(string profileName, ArtifactProfileSelection selection)
        {
            // Throws on the first profile with an exact, case-sensitive name match; the loop body
            // never runs more than once.
            foreach (var dup in Profiles.Filter(p => p.Name == profileName))
                throw new ArgumentException("profileName");
            var profile = _factory.CreateProfile(profileName);

            // The profile is saved before it is added, so a failed save leaves the list unchanged.
            SaveProfile(profile, selection);
            AddProfile(profile);
            return profile;
        }

        /// <summary>
        /// Loads the profiles from the defult directory
        /// </summary>
        internal void LoadProfiles()
        {
            // Creating the directory up front lets GetFiles below succeed on a first run.
            if (!Directory.Exists(ProfileDirectory))
                Directory.CreateDirectory(ProfileDirectory);
            
            // Create our IefDefaultProfile first
            IefDefaultProfile = _factory.CreateIefDefaultProfile();
            // The factory default must be set before the loop, because LoadProfile uses its name
            // to skip a disk copy of it.
            AddProfile(IefDefaultProfile);

            // The extension check is case-sensitive.
            foreach (var f in Directory.GetFiles(ProfileDirectory).Filter(p => p.EndsWith(ArtifactProfile.ProfileExtension)))
            {
                var profile = LoadProfile(f);

                if (profile != null) 
                    AddProfile(profile);
            }
        }
        
        internal bool ProfileExists(string profilePath)
        {
            // Only the file name is kept, so a path in another folder still counts as a clash with
            // a file of the same name here.
            var filename = PathHelper.GetFileFromPath(profilePath); 

            // Matches the factory default name ignoring case; LoadProfile compares it with case.
            return File.Exists(Path.Combine(ProfileDirectory, filename)) || 
                IefDefaultProfile != null && ArtifactProfile.GetProfileName(profilePath).Equals(IefDefaultProfile.Name, StringComparison.OrdinalIgnoreCase);
        }
        
        /// <summary>
        /// Update the current loaded profiles if its pointing to a different folder
        /// that doesnt exist
        /// </summary>
        /// <param name="profile"></param>
        /// <param name="select"></param>
        /// <param name="newArtifacts"></param>
        internal void UpdateProfile(IArtifactProfile profile, bool select, ArtifactProfileSelection newArtifacts)
        {
            // Update runs before the selection is read, so the merge sees the refreshed selection.
            profile.Update();
            // When select is false, the existing selection is saved again unchanged.
            SaveProfile(profile, select ? profile.Selection.Merge(newArtifacts) : profile.Selection);
        }

        private static string GetDefaultProfileDirectory()
        {
            return Path.Combine(Environment.CurrentDirectory, "profiles");
        }
        
        private IArtifactProfile LoadProfile(string profilePath)
        {
            // dont load the default profile from the disk
            if (IefDefaultProfile != null && ArtifactProfile.GetProfileName(profilePath) == IefDefaultProfile.Name)
                return null;
            
            // May return null; every caller checks for that.
            return _factory.CreateProfileFromPath(profilePath);
        }

        private void AddProfile(IArtifactProfile profile)
        {
            Profiles.Add(profile);
            
            // Adding a profile that is flagged Default makes it the current default, so the last
            // such profile loaded wins.
            if (profile.Default)
                SetProfileAsDefault(profile);
        }
    }
}
