// Stand-in for Zaldaro.Features.AppConfig.FeatureManagerFactory, from an assembly that cannot be had here.
// Makes the feature manager over the settings file that ships with the host: features.conf next to the executable.
using System;
using System.IO;

namespace Zaldaro.Features.AppConfig
{
    public class FeatureManagerFactory
    {
        /// <summary>The name of the feature settings file beside the executable.</summary>
        public const string SettingsFileName = "features.conf";

        public IFeatureManager Create()
        {
            return new FileFeatureManager(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SettingsFileName));
        }
    }
}
