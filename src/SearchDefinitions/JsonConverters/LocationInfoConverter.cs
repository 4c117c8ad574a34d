/*
 * Reads and writes location descriptions declared as ILocationInfo, choosing the concrete class
 * from the numeric Platform field. Reading loads the JSON object and checks Platform against the
 * smallest and largest Platform values gathered at construction. It then deserializes an iOS
 * backup as IosBackupLocationInfo and anything else as LocationInfo, while writing accepts only
 * those two classes. Any failure while reading is logged as fatal and produces null instead of an
 * exception.
 */
using Zaldaro.Application.Search.Locations;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Contracts;
using Zaldaro.Features;
using Zaldaro.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;

namespace Zaldaro.Engine.Common.SearchDefinitions.JsonConverters
{
    public sealed class LocationInfoConverter : JsonConverter
    {
        private static readonly Type ILocationInfoType = typeof(ILocationInfo);
        private readonly IFeatureManager _featureManager;
        private readonly ILocationInfoFactory _locationInfoFactory;
        private readonly ILogger _logger;
        /// <summary>
        /// These bounds of all Platform enum values are computed once in the constructor and used
        /// by ReadJson's range check.
        /// </summary>
        private readonly int _maxPlatformValue;
        private readonly int _minimumPlatformValue;

        public LocationInfoConverter(ILocationInfoFactory locationInfoFactory, IFeatureManager featureManager, ILogger logger)
        {
            Contract.RequireNotNull(featureManager, nameof(featureManager));
            Contract.RequireNotNull(locationInfoFactory, nameof(locationInfoFactory));
            Contract.RequireNotNull(logger, nameof(logger));

            _featureManager = featureManager;
            _locationInfoFactory = locationInfoFactory;
            _logger = logger;
            var vals = Enum.GetValues(typeof(Platform)).Cast<int>();
            _maxPlatformValue = vals.Max();
            _minimumPlatformValue = vals.Min();
        }

        /// <summary>
        /// This matches only the interface type itself, so properties typed as a concrete class
        /// bypass this converter. That is also why the nested Serialize calls in WriteJson and the
        /// ToObject calls below do not come back here.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return objectType == ILocationInfoType;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {

            if (value is IosBackupLocationInfo iosBackup)
            {
                serializer.Serialize(writer, iosBackup);
            }
            else if (value is LocationInfo locationInfo)
            {
                serializer.Serialize(writer, locationInfo);
            }
            else
            {
                throw new NotSupportedException($"{value.GetType()} cannot be written to JSON by {nameof(LocationInfoConverter)}");
            }
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Any other requested type yields null before the reader is touched.
            if (objectType != ILocationInfoType)
            {
                return null;
            }
            try
            {
                var jo = JObject.Load(reader);

                int platform;

                // The result is null when the Platform key is missing, when its value fails to
                // convert with a FormatException, or when the number is below
                // _minimumPlatformValue or above _maxPlatformValue.
                if (!TryGetValueFromJObject(jo, nameof(LocationInfo.Platform), out platform) || platform > _maxPlatformValue || platform < _minimumPlatformValue)
                {
                    return null;
                }
                
                var locationPlatform = (Platform)platform;

                if (locationPlatform == Platform.IOSBackup)
                {
                    return CreateIosBackupLocationInfo(jo, serializer);
                }

                return CreateLegacyLocationInfo(jo, serializer);
            }
            catch (Exception e)
            {
                _logger.Fatal("Failed to process the location from the scan definition file.", e);
                return null;
            }
        }

        private ILocationInfo CreateIosBackupLocationInfo(JToken jtoken, JsonSerializer serializer)
        {
            return jtoken.ToObject<IosBackupLocationInfo>(serializer);
        }

        private ILocationInfo CreateLegacyLocationInfo(JToken jtoken, JsonSerializer serializer)
        {
            return jtoken.ToObject<LocationInfo>(serializer);
        }

        /// <summary>
        /// Reads the named property as T and returns false when the key is absent or conversion
        /// throws a FormatException. Other conversion exceptions propagate to ReadJson's catch,
        /// which logs them and returns null.
        /// </summary>
        private bool TryGetValueFromJObject<T>(JObject jo, string key, out T value)
        {
            value = default(T);
            var token = jo[key];
            if (token == null)
            {
                return false;
            }

            try
            {
                value = token.Value<T>();
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }
    }
}
