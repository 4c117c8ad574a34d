// Stand-in for Zaldaro.Axiom.Common.Api.CaseWriting.Helpers.CaseHitConverterFactory, from an assembly that cannot be had here.
// Makes hit converters that requeue hits with missing sources into one shared collection.
using System;
using Zaldaro.Engine.ArtifactProcessing;
using Zaldaro.Utilities.DateTimeFormat;

namespace Zaldaro.Axiom.Common.Api.CaseWriting.Helpers
{
    public class CaseHitConverterFactory : IHitConverterFactory
    {
        private readonly ISharedHitsCollection _sharedHits;

        /// <param name="sharedHits">Where hits whose sources are not in the case yet go back to; null drops them instead.</param>
        public CaseHitConverterFactory(ISharedHitsCollection sharedHits)
        {
            _sharedHits = sharedHits;
        }

        public IHitConverter Create(IArtifactVersionCache artifactVersionCache, IFragmentSourceHelper fragmentSourceHelper, IDateTimeFormatter dateTimeFormatter)
        {
            return new CaseHitConverter(artifactVersionCache, fragmentSourceHelper, dateTimeFormatter, _sharedHits);
        }
    }
}
