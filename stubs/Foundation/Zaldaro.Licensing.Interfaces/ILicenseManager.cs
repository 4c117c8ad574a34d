// Stand-in for Zaldaro.Licensing.Interfaces.ILicenseManager, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Licensing.Interfaces
{
    public interface ILicenseManager { }
}
