// Stand-in for Zaldaro.ApplicationSettings.IApplicationSettings, from an assembly that cannot be had here.
using System;

namespace Zaldaro.ApplicationSettings
{
    public interface IApplicationSettings { }
}
