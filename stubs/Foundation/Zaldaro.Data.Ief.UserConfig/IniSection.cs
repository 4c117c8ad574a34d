// Stand-in for Zaldaro.Data.Ief.UserConfig.IniSection, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Data.Ief.UserConfig
{
    public class IniSection { }
}
