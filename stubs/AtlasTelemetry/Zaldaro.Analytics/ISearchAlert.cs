// Stand-in for Zaldaro.Analytics.ISearchAlert, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Analytics
{
    public interface ISearchAlert { }
}
