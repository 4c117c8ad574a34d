// Stand-in for Zaldaro.Image.Categorization.Hits.New.HashProviders.IHitHashProviderFactoryFactory, from an assembly that cannot be had here.
using Zaldaro.Artifacts.Api.Capabilities.Media;
using Zaldaro.Model.Case;

namespace Zaldaro.Image.Categorization.Hits.New.HashProviders
{
    public interface IHitHashProviderFactoryFactory
    {
        bool IsSchemaSupported(IMediaCapability mediaCapability);

        IHitHashProviderFactory CreateFactoryForSchema(IArtifactSchema schema, IMediaCapability mediaCapability);
    }
}
