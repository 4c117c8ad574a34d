/*
 * Turns a found hit into an installed-application telemetry record, but only for artifacts whose
 * group and schema field categories mark them as installed applications; for any other artifact,
 * including null, Create returns null. The check runs first, so the getters can rely on the
 * fragments it requires. Each getter finds the fragment with a given category and reads that
 * fragment's value from the hit. "Unknown" replaces any value that is missing, empty or of an
 * unexpected type.
 */
using Zaldaro.Analytics;
using Zaldaro.Artifacts.Api;
using Zaldaro.Artifacts.Api.Descriptors;
using Zaldaro.Artifacts.Api.Hits;
using Zaldaro.Artifacts.Api.Metadata;
using Zaldaro.Artifacts.Api.Metadata.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zaldaro.Engine.Common.Search.Artifacts
{
    public static class ArtifactSpecificTelemetryFactory
    {
        private const string Unknown = "Unknown";

        public static IArtifactSpecificTelemetry Create(IArtifact artifact, string platform, IFoundHit hit)
        {
            if (artifact != null && IsInstalledApplicationsArtifact(artifact))
            {
                string appName = GetAppName(artifact, hit);
                string appVersion = GetAppVersion(artifact, hit);
                string packageName = GetPackageName(artifact, hit);

                return new InstalledApplication(platform, artifact.Descriptor.Name.FriendlyValue, appName, appVersion, packageName);
            }

            return null;
        }

        private static bool IsInstalledApplicationsArtifact(IArtifact artifact)
        {
            // An artifact qualifies only if it is in the ApplicationUsage group and has a Program
            // field and a Version field, plus either a Package field or a Creator field. With
            // Creator but no Package, it still qualifies and the package name comes out as
            // "Unknown".
            if (artifact.Application.Group.Id == ArtifactGroups.ApplicationUsage)
            {
                bool hasPackageIdentifier = artifact.Schema.Fragments.Any(x => x.Categories.Any(y => y.Id == FieldCategories.Entity.Program));
                if (hasPackageIdentifier)
                {
                    bool hasVersion = artifact.Schema.Fragments.Any(x => x.Categories.Any(y => y.Id == FieldCategories.Metadata.Version));
                    if (hasVersion)
                    {
                        bool hasPackageName = artifact.Schema.Fragments.Any(x => x.Categories.Any(y => y.Id == FieldCategories.Entity.Package));
                        if (!hasPackageName)
                        {
                            return artifact.Schema.Fragments.Any(x => x.Categories.Any(y => y.Id == FieldCategories.Metadata.Creator));
                        }

                        return true;
                    }
                }
            }

            return false;
        }

        private static string GetAppName(IArtifact artifact, IFoundHit hit)
        {
            // Create calls this only after the check has found a Program fragment, so the
            // descriptor here is not null. When several match, the first is used.
            IFragmentDescriptor appIdentifierFragmentDescriptor = artifact.Schema.Fragments.FirstOrDefault(x => x.Categories.Any(y => y.Id == FieldCategories.Entity.Program));
            IFragmentName appIdentifierFragmentName = appIdentifierFragmentDescriptor.FragmentName;
            // A value that is not a string becomes null through "as", and then falls back to
            // "Unknown".
            string appIdentifier = hit[appIdentifierFragmentName]?.Value as string;

            if (!string.IsNullOrEmpty(appIdentifier))
            {
                return appIdentifier;
            }

            return Unknown;
        }

        private static string GetAppVersion(IArtifact artifact, IFoundHit hit)
        {
            // When several Version fragments exist, the last one is used, unlike the first-match
            // rule for the name and package.
            IFragmentDescriptor versionFragmentDescriptor = artifact.Schema.Fragments.LastOrDefault(x => x.Categories.Any(y => y.Id == FieldCategories.Metadata.Version));
            IFragmentName versionFragmentName = versionFragmentDescriptor.FragmentName;
            string version = hit[versionFragmentName]?.Value as string;
            if (!string.IsNullOrEmpty(version))
            {
                return version;
            }

            return Unknown;
        }

        private static string GetPackageName(IArtifact artifact, IFoundHit hit)
        {
            IFragmentDescriptor packageNameFragmentDescriptor = artifact.Schema.Fragments.FirstOrDefault(x => x.Categories.Any(y => y.Id == FieldCategories.Entity.Package));
            // This is the case for artifacts that qualified through a Creator field instead of a
            // Package field.
            if (packageNameFragmentDescriptor == null)
            {
                return Unknown;
            }

            string packageName = string.Empty;
            // List fields are joined with ", ", so ["a", "b"] gives "a, b". An empty list, a null
            // value or a value that is not a List<string> gives "Unknown".
            if (packageNameFragmentDescriptor.Type == FieldType.List)
            {
                List<string> packageNameList = hit[packageNameFragmentDescriptor.FragmentName]?.Value as List<string>;
                if (packageNameList?.Count > 0)
                {
                    return string.Join(", ", packageNameList);
                }
                else
                {
                    return Unknown;
                }
            }
            else
            {
                // A non-string value becomes null here and is reported as "Unknown" below.
                packageName = hit[packageNameFragmentDescriptor.FragmentName]?.Value as string;
            }

            if (!string.IsNullOrEmpty(packageName))
            {
                return packageName;
            }

            return Unknown;
        }
    }
}
