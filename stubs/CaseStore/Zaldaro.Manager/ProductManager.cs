// Stand-in for Zaldaro.Manager.ProductManager, from an assembly that cannot be had here.
// Product records and the artifact versions they ran, in SQLite.
using System;
using System.Linq;
using Zaldaro.Axiom.Model.Case.Api.Artifacts;
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Data.SQLite;
using static Zaldaro.Data.SQLite.DataStoreSQLite;

namespace Zaldaro.Manager
{
    internal sealed class ProductManager : IProductManager
    {
        private readonly DataStoreSQLite _store;

        public ProductManager(DataStoreSQLite store)
        {
            _store = store;
        }

        public IProductConfig GetByVersion(string name, string version)
        {
            return _store.Query(
                "SELECT product_config_id, name, version FROM product_config WHERE name IS @name AND version IS @version",
                Read,
                ("@name", name), ("@version", version)).FirstOrDefault();
        }

        public IProductConfig CreateProduct(string name, string version)
        {
            var id = Guid.NewGuid();
            _store.Execute(
                "INSERT INTO product_config (product_config_id, name, version) VALUES (@id, @name, @version)",
                ("@id", Text(id)), ("@name", name), ("@version", version));
            return new ProductConfigRecord(id, name, version);
        }

        public IProductConfig GetByScan(IScan scan)
        {
            if (scan == null)
            {
                throw new ArgumentNullException(nameof(scan));
            }
            return _store.Query(
                "SELECT product_config_id, name, version FROM product_config WHERE product_config_id = @id",
                Read,
                ("@id", Text(scan.ProductConfigId))).FirstOrDefault();
        }

        public void AddArtifactVersionIfNotExists(IProductConfig productConfig, IArtifactDefinitionVersion artifactVersion)
        {
            if (artifactVersion == null)
            {
                throw new ArgumentNullException(nameof(artifactVersion));
            }
            _store.Execute(
                "INSERT OR IGNORE INTO product_artifact_version (product_config_id, artifact_version_id, artifact_id, group_id, version, name) VALUES (@product, @version_id, @artifact, @group, @version, @name)",
                ("@product", productConfig == null ? null : Text(productConfig.ProductConfigId)),
                ("@version_id", Text(artifactVersion.ArtifactDefinitionVersionId)),
                ("@artifact", Text(artifactVersion.ArtifactDefinitionId)),
                ("@group", Text(artifactVersion.GroupDefinitionId)),
                ("@version", artifactVersion.Version),
                ("@name", artifactVersion.Name));
        }

        private static IProductConfig Read(System.Data.SQLite.SQLiteDataReader r)
        {
            return new ProductConfigRecord(RecordReader.ReadGuid(r, 0), RecordReader.String(r, 1), RecordReader.String(r, 2));
        }
    }
}
