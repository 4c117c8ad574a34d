// Stand-in for DiscUtils.HuntStatusId, from an assembly that cannot be had here.
using System;

namespace DiscUtils
{
    public class HuntStatusId { }
}
