// Stand-in for Zaldaro.Artifacts.Api.Options.Option, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Artifacts.Api.Options
{
    public class Option<T> { }
}
