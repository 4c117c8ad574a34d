// Stand-in for Zaldaro.Application.Ief.Case.ArtifactPlatformTranslator, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Application.Ief.Case
{
    public class ArtifactPlatformTranslator { }
}
