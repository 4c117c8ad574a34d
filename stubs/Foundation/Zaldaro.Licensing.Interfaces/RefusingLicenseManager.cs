// Stand-in for the licence service of Zaldaro.Licensing, from an assembly that cannot be had here.
// It always refuses: no licence can be had here, so no feature is licensed and searching is never licensed. No key,
// setting or call changes that.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zaldaro.Licensing.Interfaces
{
    public sealed class RefusingLicenseManager : ILicenseManager
    {
        public bool HasSearchFeature => false;

        public IEnumerable<IFeature> LicensedFeatures => Enumerable.Empty<IFeature>();

        public event EventHandler<LicenseFeaturesChangedEventArgs> LicensedFeaturesChanged;

        /// <summary>
        /// Checks the licence again (it is still refused) and tells the listeners, which then see no licensed feature.
        /// Returns false: the licence is not valid.
        /// </summary>
        public bool CheckLicense()
        {
            LicensedFeaturesChanged?.Invoke(this, new LicenseFeaturesChangedEventArgs(Enumerable.Empty<ILicense>()));
            return false;
        }
    }
}
