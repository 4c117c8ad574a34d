// Stand-in for the feature-flag type of Zaldaro.Features, from an assembly that cannot be had here.
// A flag as read from the feature settings file.
using System;
using System.Collections.Generic;

namespace Zaldaro.Features
{
    public sealed class FeatureFlag : IFeatureFlag
    {
        public FeatureFlag(Guid id, bool enabled, IDictionary<string, string> configuration)
        {
            Id = id;
            Enabled = enabled;
            Configuration = new Dictionary<string, string>(
                configuration ?? new Dictionary<string, string>(), StringComparer.OrdinalIgnoreCase);
        }

        public Guid Id { get; }

        public bool Enabled { get; }

        public IDictionary<string, string> Configuration { get; }
    }
}
