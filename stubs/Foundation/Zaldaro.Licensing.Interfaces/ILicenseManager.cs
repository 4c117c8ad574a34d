// Stand-in for Zaldaro.Licensing.Interfaces.ILicenseManager, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;

namespace Zaldaro.Licensing.Interfaces
{
    public interface ILicenseManager
    {
        /// <summary>Whether the licence allows searching.</summary>
        bool HasSearchFeature { get; }

        /// <summary>The features the licence grants.</summary>
        IEnumerable<IFeature> LicensedFeatures { get; }

        /// <summary>Raised when the licensed features are checked again and may have changed.</summary>
        event EventHandler<LicenseFeaturesChangedEventArgs> LicensedFeaturesChanged;
    }
}
