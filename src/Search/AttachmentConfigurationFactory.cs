/*
 * Builds the attachment manager configuration for a case by choosing a single storage mode from
 * feature flags and recording the case output folder. Create checks the flags in a fixed priority
 * order, and the first enabled flag decides the "AttachmentManager" value. When no flag is
 * enabled, the value is "db".
 */
using System;
using Zaldaro.Features;
using Zaldaro.Manager.Attachments;

namespace Zaldaro.Engine.Common.Search
{
    public class AttachmentConfigurationFactory : IAttachmentConfigurationFactory
    {
        public static readonly Guid FEATURE_NOATTACHMENTWRITING = new Guid("{98A31317-1EBE-4132-A97D-3ADB2661A535}");
        private static readonly Guid FEATURE_ZIPPED_ATTACHMENTS = new Guid("{FBBF497D-07BF-45D6-9459-8425F5EF0B59}");
        private static readonly Guid FEATURE_FOLDER_ATTACHMENTS = new Guid("{2E86811F-06ED-48B9-8C2A-93685B6E3B95}");

        private readonly IFeatureManager _featureManager;

        public AttachmentConfigurationFactory(IFeatureManager featureManager)
        {
            _featureManager = featureManager;
        }

        public ICaseAttachmentManagerConfiguration Create(string outputFolderPath)
        {
            var config = new CaseAttachmentManagerConfiguration();

            // Priority runs zip, then folder, then null, then db. For example, if both the zipped
            // and folder flags are enabled, "zip" wins and the folder flag is ignored.
            if (_featureManager[FEATURE_ZIPPED_ATTACHMENTS].Enabled)
            {
                config.Values["AttachmentManager"] = "zip";
            }
            else if (_featureManager[FEATURE_FOLDER_ATTACHMENTS].Enabled)
            {
                config.Values["AttachmentManager"] = "folder";
            }
            else if (_featureManager[FEATURE_NOATTACHMENTWRITING].Enabled)
            {
                config.Values["AttachmentManager"] = "null";
            }
            else
            {
                config.Values["AttachmentManager"] = "db";
            }

            // CaseFolder is set whatever mode was chosen, including "null" and "db".
            config.Values["CaseFolder"] = outputFolderPath;

            return config;
        }
    }
}
