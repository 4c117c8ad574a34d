// Stand-in for Zaldaro.Licensing.Interfaces.LicenseFeaturesChangedEventArgs, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Licensing.Interfaces
{
    public class LicenseFeaturesChangedEventArgs : EventArgs { }
}
