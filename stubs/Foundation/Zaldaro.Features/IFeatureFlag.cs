// Stand-in for the feature-flag type of Zaldaro.Features, from an assembly that cannot be had here.
// (Not called IFeature: src files import Zaldaro.Features and Zaldaro.Licensing.Interfaces together, and the
// licensing IFeature is the one they name.)
using System;
using System.Collections.Generic;

namespace Zaldaro.Features
{
    public interface IFeatureFlag
    {
        bool Enabled { get; }

        /// <summary>The flag's settings, key to value; empty when it has none.</summary>
        IDictionary<string, string> Configuration { get; }
    }
}
