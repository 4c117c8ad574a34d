/*
 * Records a folder's file-system metadata in the case. Each attribute reported by the entry is
 * converted, attributes the converter maps to null are dropped, and the rest are added to the
 * source. After that, the source's accessibility relative to its parent is written for the
 * search's file system. The three hash parameters are not read.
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
    internal sealed class DirectoryInfoWriter : IFileInfoWriter
    {
        private readonly IManagerProvider _managerProvider;
        private readonly IAccessibilityWriter _accessibilityWriter;
        private readonly IDiscUtilsSourceAttributeConverter _attributeConverter;

        public DirectoryInfoWriter([NotNull] IManagerProvider managerProvider, [NotNull] IAccessibilityWriter accessibilityWriter, [NotNull] IDiscUtilsSourceAttributeConverter attributeConverter)
        {
            Contract.RequireNotNull(managerProvider, nameof(managerProvider));
            Contract.RequireNotNull(accessibilityWriter, nameof(accessibilityWriter));
            Contract.RequireNotNull(attributeConverter, nameof(attributeConverter));

            _managerProvider = managerProvider;
            _accessibilityWriter = accessibilityWriter;
            _attributeConverter = attributeConverter;
        }

        public void WriteFileInfo(IFileSystemEntry file, ISearchInformation searchInfo, ISource parent, ISource source, string md5Hash, string sha1Hash, string sha256Hash)
        {
            Contract.RequireNotNull(file, "Could not load file for SourceAttributeType writing:  file=null");
            // Write source attributes to case database
            var attributes = file.GetSourceAttributes().Select(_attributeConverter.Convert).Where(a => a != null);
            foreach(var attribute in attributes)
            {
                _managerProvider.Source.AddSourceAttribute(source, attribute.Type, attribute.Value, attribute.Category);
            }

            // Runs after all attributes are added; searchInfo itself is not checked, so it must be
            // non-null.
            _accessibilityWriter.WriteSourceAccessibility(parent, source, searchInfo.FileSystem);
        }
    }
}
