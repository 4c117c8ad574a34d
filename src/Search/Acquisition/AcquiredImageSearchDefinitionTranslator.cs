/*
 * Marks the search definitions created from one acquired device as coming from acquisition, gives
 * each one an evidence number derived from the device's, and registers each as a child of the
 * acquire definition. When the device settings carry an image password, it is added to the shared
 * iOS and Android backup password options during the first definition's pass.
 */
using System.Collections.Generic;
using System.Linq;
using Zaldaro.Engine.Artifacts.Options;
using Zaldaro.Engine.Common.SearchDefinitions;

namespace Zaldaro.Engine.Common.Search.Acquisition
{
    public class AcquiredImageSearchDefinitionTranslator : IAcquiredImageSearchDefinitionTranslator
    {
        public void Translate(IAcquireImagingSearchDefinition acquireDefinition, IEnumerable<ISearchDefinition> newDefinitionsforImage, ISearchEngineDeviceImagingSettings deviceImagingSettings, IOptionsManager platformSearchOptionsManagers)
        {
            // Position of the current definition, counted from 1; only the first keeps the
            // device's evidence number unchanged.
            int imageNumber = 1;

            foreach (var newSearchDefinitionForImage in newDefinitionsforImage)
            {
                newSearchDefinitionForImage.IsFromAcquire = true;

                // For evidence number E7 and three definitions, they receive E7, E7 (2) and E7
                // (3).
                if (imageNumber == 1)
                    newSearchDefinitionForImage.LocationInfo.EvidenceNumber = acquireDefinition.Context.ImageMetadata.EvidenceNumber;
                else
                    newSearchDefinitionForImage.LocationInfo.EvidenceNumber =
                        $"{acquireDefinition.Context.ImageMetadata.EvidenceNumber} ({imageNumber})";

                // The password is appended once, with the first image.
                if (imageNumber == 1 && deviceImagingSettings.ImagePassword != null)
                {
                    // The stored list is read, extended and written back as a new array. Nothing
                    // removes duplicates, so translating the same device twice appends the
                    // password twice.
                    string[] passwords = platformSearchOptionsManagers.Get<string[]>(IosBackupsOptions.Passwords);
                    passwords = passwords.Append(deviceImagingSettings.ImagePassword).ToArray();
                    platformSearchOptionsManagers.Set(IosBackupsOptions.Passwords, passwords);

                    passwords = platformSearchOptionsManagers.Get<string[]>(AndroidBackupsOptions.Passwords);
                    passwords = passwords.Append(deviceImagingSettings.ImagePassword).ToArray();
                    platformSearchOptionsManagers.Set(AndroidBackupsOptions.Passwords, passwords);
                }

                acquireDefinition.RegisterChildSearchDefinition(newSearchDefinitionForImage);

                imageNumber++;
            }
        }   
    }
}
