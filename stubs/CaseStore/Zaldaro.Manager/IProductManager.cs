// Stand-in for Zaldaro.Manager.IProductManager, from an assembly that cannot be had here.
using Zaldaro.Axiom.Model.Case.Api.Artifacts;
using Zaldaro.Axiom.Model.Case.Api.Scan;

namespace Zaldaro.Manager
{
    public interface IProductManager
    {
        /// <summary>The product record of that name and version, or null.</summary>
        IProductConfig GetByVersion(string name, string version);

        IProductConfig CreateProduct(string name, string version);

        /// <summary>The product that ran the scan, or null.</summary>
        IProductConfig GetByScan(IScan scan);

        void AddArtifactVersionIfNotExists(IProductConfig productConfig, IArtifactDefinitionVersion artifactVersion);
    }
}
