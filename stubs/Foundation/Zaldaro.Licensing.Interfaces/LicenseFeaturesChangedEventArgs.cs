// Stand-in for Zaldaro.Licensing.Interfaces.LicenseFeaturesChangedEventArgs, from an assembly that cannot be had here.
// A change of the licensed features: the licences that were removed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zaldaro.Licensing.Interfaces
{
    public class LicenseFeaturesChangedEventArgs : EventArgs
    {
        public LicenseFeaturesChangedEventArgs(IEnumerable<ILicense> removedLicenses)
        {
            RemovedLicenses = (removedLicenses ?? Enumerable.Empty<ILicense>()).ToList().AsReadOnly();
        }

        public IReadOnlyCollection<ILicense> RemovedLicenses { get; }
    }
}
