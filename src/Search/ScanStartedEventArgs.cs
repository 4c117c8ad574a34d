/*
 * Event data for a scan that has begun: its output path, whether artifacts are included, and the
 * scan record. The getters are internal, so only this assembly can read them.
 */
using System;
using Zaldaro.Axiom.Model.Case.Api.Scan;

namespace Zaldaro.Engine.Common.Search
{
    public class ScanStartedEventArgs : EventArgs
    {
        public ScanStartedEventArgs(
            string outputPath,
            bool includesArtifacts,
            IScan scanInfo)
        {
            OutputPath = outputPath;
            IncludesArtifacts = includesArtifacts;
            ScanInfo = scanInfo;
        }

        internal string OutputPath { get; }

        internal bool IncludesArtifacts { get; }

        internal IScan ScanInfo { get; }
    }
}
