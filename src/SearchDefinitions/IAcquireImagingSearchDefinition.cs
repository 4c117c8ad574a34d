/*
 * Declares an acquire-imaging search definition. It has a read-only imager wizard context, a
 * settable platform, status and search level, and child registration paired with a
 * ChildSearchDefinitionAdded event.
 */
using System;
using Zaldaro.Imager.Application.Imaging;
using Zaldaro.Axiom.Platform.Api;

namespace Zaldaro.Engine.Common.SearchDefinitions
{
    public interface IAcquireImagingSearchDefinition
    {
        event EventHandler<SearchDefinitionEventArgs> ChildSearchDefinitionAdded;

        IImagerWizardContext Context { get; }
        Platform Platform { get; set; }
        string Status { get; set; }
        SearchLevel SearchLevel { get; set; }

        void RegisterChildSearchDefinition(ISearchDefinition child);
    }
}
