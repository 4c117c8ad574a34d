// Stand-in for Zaldaro.Jobs.GeneralSettingService, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Jobs
{
    public enum GeneralSettingService { }
}
