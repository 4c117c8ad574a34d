// Stand-in for Zaldaro.Artifacts.Api.Engine.SourceAttributes.SourceAttributeType, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Artifacts.Api.Engine.SourceAttributes
{
    public class SourceAttributeType { }
}
