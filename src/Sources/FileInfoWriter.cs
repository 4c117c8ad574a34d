/*
 * Records a file's metadata in the case in a fixed order: converted file-system attributes first,
 * then the source's accessibility relative to its parent, then one attribute for each supplied
 * hash. Attributes the converter maps to null are skipped. A null or empty hash string adds
 * nothing, so a file whose hashing failed gets no hash attributes.
 */
using System.Linq;
using DiscUtils;
using JetBrains.Annotations;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Contracts;
using Zaldaro.Engine.Common.AccessibilityFilters;
using Zaldaro.Engine.Common.Search.Sources;
using Zaldaro.Manager;

namespace Zaldaro.Engine.Common.Sources
{
    internal sealed class FileInfoWriter : IFileInfoWriter
    {
        private readonly IManagerProvider _managerProvider;
        private readonly IAccessibilityWriter _accessibilityWriter;
        private readonly IDiscUtilsSourceAttributeConverter _attributeConverter;

        public FileInfoWriter([NotNull] IManagerProvider managerProvider, [NotNull] IAccessibilityWriter accessibilityWriter, [NotNull] IDiscUtilsSourceAttributeConverter attributeConverter)
        {
            Contract.RequireNotNull(managerProvider, nameof(managerProvider));
            Contract.RequireNotNull(accessibilityWriter, nameof(accessibilityWriter));
            Contract.RequireNotNull(attributeConverter, nameof(attributeConverter));

            _managerProvider = managerProvider;
            _accessibilityWriter = accessibilityWriter;
            _attributeConverter = attributeConverter;
        }

        /// <summary>
        /// A failure in any step stops the later ones, so a throw from the accessibility writer
        /// leaves the hashes unwritten.
        /// </summary>
        public void WriteFileInfo(IFileSystemEntry file, ISearchInformation searchInfo, ISource parent, ISource source, string md5Hash, string sha1Hash, string sha256Hash)
        {
            Contract.RequireNotNull(file, "Could not load file for SourceAttributeType writing: file=null");

            // Write source attributes to case database

            var attributes = file.GetSourceAttributes().Select(_attributeConverter.Convert).Where(a => a != null);
            foreach (var attribute in attributes)
            {
                _managerProvider.Source.AddSourceAttribute(source, attribute.Type, attribute.Value, attribute.Category);
            }
            _accessibilityWriter.WriteSourceAccessibility(parent, source, searchInfo.FileSystem);

            // Each hash is checked on its own: with only md5Hash set, as when the hasher returned
            // just MD5, one attribute is written and the other two checks add nothing.
            if (!string.IsNullOrEmpty(md5Hash))
            {
                _managerProvider.Source.AddSourceAttribute(source, SourceAttributeType.MD5Hash, md5Hash);
            }

            if (!string.IsNullOrEmpty(sha1Hash))
            {
                _managerProvider.Source.AddSourceAttribute(source, SourceAttributeType.SHA1Hash, sha1Hash);
            }

            if (!string.IsNullOrEmpty(sha256Hash))
            {
                _managerProvider.Source.AddSourceAttribute(source, SourceAttributeType.SHA256Hash, sha256Hash);
            }
        }
    }
}
