// Stand-in for Zaldaro.ApplicationSettings.Api.Settings.SimpleFragmentDescriptor, from an assembly that cannot be had here.
using System;

namespace Zaldaro.ApplicationSettings.Api.Settings
{
    public class SimpleFragmentDescriptor { }
}
