// Stand-in for Zaldaro.Axiom.Common.Api.CaseWriting.Helpers.IHitConverterFactory, from an assembly that cannot be had here.
using System;
using Zaldaro.Utilities.DateTimeFormat;

namespace Zaldaro.Axiom.Common.Api.CaseWriting.Helpers
{
    public interface IHitConverterFactory
    {
        IHitConverter Create(IArtifactVersionCache artifactVersionCache, IFragmentSourceHelper fragmentSourceHelper, IDateTimeFormatter dateTimeFormatter);
    }
}
