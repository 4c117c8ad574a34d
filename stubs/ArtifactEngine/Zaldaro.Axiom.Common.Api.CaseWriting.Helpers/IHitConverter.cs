// Stand-in for Zaldaro.Axiom.Common.Api.CaseWriting.Helpers.IHitConverter, from an assembly that cannot be had here.
// Turns an engine hit into the hit the case stores.
using System;
using System.Collections.Generic;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Artifacts.Api;
using Zaldaro.Artifacts.Api.Hits;
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Manager;

namespace Zaldaro.Axiom.Common.Api.CaseWriting.Helpers
{
    public interface IHitConverter
    {
        /// <summary>
        /// The hit to store; null when it cannot be converted, or HitConverter.RequeuedHit when a
        /// source is not in the case yet and, with requeue, the hit went back to the shared queue.
        /// </summary>
        IScannedHit ConvertFoundHitToScannedHit(IProductConfig productConfig, IScan scan, ISearchInformation searchInfo, IArtifact artifact, IFoundHit hit, Type hunterType, IEnumerable<IFoundAnalyzerHit> analyzerHits, bool requeue);
    }
}
