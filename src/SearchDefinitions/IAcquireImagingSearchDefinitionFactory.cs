/*
 * Declares one factory method that builds an acquire-imaging search definition from a device, an
 * output folder, descriptive text, an evidence number, an imaging option, a search level and a
 * platform.
 */
using Zaldaro.Imager.Devices;
using Zaldaro.Imager.Imaging;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Utilities.Monads;

namespace Zaldaro.Engine.Common.SearchDefinitions
{
    public interface IAcquireImagingSearchDefinitionFactory
    {
        IAcquireImagingSearchDefinition Create(IDevice device, string outputFolder,
            string description, string examinerName, string evidenceNumber, IImagingOption selectedImagingOption,
            SearchLevel searchLevel, Platform platform);
    }
}
