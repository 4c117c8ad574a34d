// Stand-in for Zaldaro.Licensing.Interfaces.ILicense, from an assembly that cannot be had here.
// A licence as a change of licences reports it: where it came from (dongle, server, file...).
using System;

namespace Zaldaro.Licensing.Interfaces
{
    public interface ILicense
    {
        string LicenseSourceType { get; }
    }
}
