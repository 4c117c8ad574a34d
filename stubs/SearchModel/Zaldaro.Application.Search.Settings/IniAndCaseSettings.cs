// Stand-in for Zaldaro.Application.Search.Settings.IniAndCaseSettings, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Application.Search.Settings
{
    public static class IniAndCaseSettings { }
}
