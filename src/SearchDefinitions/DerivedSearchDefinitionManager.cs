/*
 * Keeps the search definitions derived from a scan as one JSON array in a scan attribute named
 * "DerivedSearchDefinitions". Adding either creates the attribute or rewrites it with the stored
 * entries followed by the new ones, and reading deserializes the array again. Writing and reading
 * use the same serializer settings, which carry converters for location info and parent sources.
 */
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Manager;
using Zaldaro.Model.Case;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using Zaldaro.Application.Search.Locations;
using Zaldaro.Engine.Common.SearchDefinitions.JsonConverters;
using Zaldaro.Features;
using Zaldaro.Logging;

namespace Zaldaro.Engine.Common.SearchDefinitions
{
    /// <inheritdoc />
    public sealed class DerivedSearchDefinitionManager : IDerivedSearchDefinitionManager
    {
        /// <summary>
        /// The add and get paths both look up this attribute key; definitions stored under a
        /// different name would not be found.
        /// </summary>
        private const string AttributeName = "DerivedSearchDefinitions";
        private readonly IManagerProvider _manager;
        private readonly JsonSerializerSettings _serializationSettings;

        public DerivedSearchDefinitionManager(IManagerProvider manager,
                                              ILocationInfoFactory locationInfoFactory,
                                              IFeatureManager featureManager,
                                              ILogger logger)
            : this(manager, CreateSerializationSettings(locationInfoFactory, featureManager, logger))
        {
        }

        /// <summary>
        /// Takes ready-made serializer settings; the other constructor builds them with the
        /// location-info and parent-source converters.
        /// </summary>
        public DerivedSearchDefinitionManager(IManagerProvider manager, JsonSerializerSettings serializerSettings)
        {
            _manager = manager;
            _serializationSettings = serializerSettings;
        }

        /// <inheritdoc />
        public void AddSearchDefinitions(IScan scan, IReadOnlyCollection<ISearchDefinition> searchDefinitions)
        {
            var searchDefinitionScanAttribute = _manager.Scan.GetScanAttribute(scan, AttributeName);
            if (searchDefinitionScanAttribute == null)
            {
                var json = JsonConvert.SerializeObject(searchDefinitions, _serializationSettings);
                _manager.Scan.AddScanAttribute(scan, AttributeName, json);
                return;
            }

            // Stored entries are read back as SearchDefinition objects, and the new ones are
            // appended after them with no check for duplicates before the whole array replaces the
            // attribute value; two stored plus one added gives a three-entry array.
            var existingSearchDefinitions = JsonConvert.DeserializeObject<IList<SearchDefinition>>(searchDefinitionScanAttribute.Value, _serializationSettings);
            var newSearchDefenitions = JsonConvert.SerializeObject(existingSearchDefinitions.Concat(searchDefinitions), _serializationSettings);
            _manager.Scan.UpdateScanAttribute(searchDefinitionScanAttribute, newSearchDefenitions);
        }

        /// <inheritdoc />
        public IEnumerable<ISearchDefinition> GetSearchDefinitions(IScan scan)
        {
            var searchDefinitionScanAttribute = _manager.Scan.GetScanAttribute(scan, AttributeName);
            if (searchDefinitionScanAttribute != null)
            {
                // Entries come back typed as SearchDefinition, whatever ISearchDefinition
                // implementation was saved.
                return JsonConvert.DeserializeObject<List<SearchDefinition>>(searchDefinitionScanAttribute.Value, _serializationSettings);
            }
            // A scan without the attribute yields an empty sequence, not null.
            return Enumerable.Empty<ISearchDefinition>();
        }

        private static JsonSerializerSettings CreateSerializationSettings(ILocationInfoFactory locationInfoFactory, IFeatureManager featureManager, ILogger logger)
        {
            var serializationSettings = new JsonSerializerSettings();
            serializationSettings.Converters.Add(new LocationInfoConverter(locationInfoFactory, featureManager, logger));
            serializationSettings.Converters.Add(new ParentSourceConverter());
            return serializationSettings;
        }
    }
}
