// Stand-in for Zaldaro.Application.Ief.Api.Settings.IEFSetting, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Application.Ief.Api.Settings
{
    public interface IEFSetting { }
}
