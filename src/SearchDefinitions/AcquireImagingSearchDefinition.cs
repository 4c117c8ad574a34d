/*
 * Describes an imaging acquisition as a search definition, holding the platform, the search level
 * and the imager wizard context that carries the device and output settings. Children passed to
 * RegisterChildSearchDefinition are handed straight to ChildSearchDefinitionAdded subscribers on
 * the caller's thread.
 */
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Imager.Application.Imaging;
using Zaldaro.Imager.Devices;
using Newtonsoft.Json;
using System;

namespace Zaldaro.Engine.Common.SearchDefinitions
{
    /// <inheritdoc cref="IAcquireImagingSearchDefinition" />
    public sealed class AcquireImagingSearchDefinition : IAcquireImagingSearchDefinition
    {
        public AcquireImagingSearchDefinition(Axiom.Platform.Api.Platform platform, SearchLevel searchLevel,
                                              IImagerWizardContext wizardContext)
        {
            // Status is not set here and stays null until assigned.
            Platform = platform;
            SearchLevel = searchLevel;
            Context = wizardContext;
        }

        /// <inheritdoc />
        public event EventHandler<SearchDefinitionEventArgs> ChildSearchDefinitionAdded;

        /// <summary>
        /// Json.NET skips the wizard context when this definition is serialized, so it is not
        /// written out with the other properties.
        /// </summary>
        [JsonIgnore]
        public IImagerWizardContext Context { get; }

        /// <inheritdoc />
        public Axiom.Platform.Api.Platform Platform { get; set; }

        /// <inheritdoc />
        public string Status { get; set; }

        /// <inheritdoc />
        public SearchLevel SearchLevel { get; set; }

        /// <inheritdoc />
        public void RegisterChildSearchDefinition(ISearchDefinition child)
        {
            OnChildSearchDefinitionFound(new SearchDefinitionEventArgs(child));
        }

        private void OnChildSearchDefinitionFound(SearchDefinitionEventArgs args)
        {
            // The null-conditional call means registering a child does nothing when no handler is
            // subscribed.
            ChildSearchDefinitionAdded?.Invoke(this, args);
        }
    }
}
