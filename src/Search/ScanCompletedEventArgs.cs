/*
 * Carries what handlers need after a scan finishes, from the case writer and output location to
 * the artifact hits and case summary. Each value is a get-only property set once in the
 * constructor.
 */
using System;
using Zaldaro.ApplicationSettings;
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Engine.Common.Case;
using Zaldaro.Engine.Common.Search.Artifacts;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Model.Case;

namespace Zaldaro.Engine.Common.Search
{
    public sealed class ScanCompletedEventArgs : EventArgs, IScanCompletedEventArgs
    {
        /// <summary>
        /// Status-only form for a scan that ends without results. The output path is an empty
        /// string and only a ScanCompleteDetails built from the status is set, so handlers reading
        /// any other property get null.
        /// </summary>
        public ScanCompletedEventArgs(ScanStatus scanStatus)
            : this(null,
                string.Empty,
                null,
                null,
                null,
                null,
                new ScanCompleteDetails(scanStatus),
                null)
        {
        }

        /// <summary>
        /// No argument is checked, so any of them may arrive as null.
        /// </summary>
        public ScanCompletedEventArgs(
            ICaseWriter caseWriter,
            string outputPath,
            ISearchApplicationConfig searchApplicationConfig,
            IScanDefinition scanDefinition,
            IApplicationSettings applicationSettings,
            IArtifactHits artifactHits,
            IScanCompleteDetails scanCompleteDetails,
            ICaseSummary caseSummary
        )
        {
            OutputPath = outputPath;
            SearchApplicationConfig = searchApplicationConfig;
            ScanDefinition = scanDefinition;
            ApplicationSettings = applicationSettings;
            ArtifactHits = artifactHits;
            CaseWriter = caseWriter;
            ScanCompleteDetails = scanCompleteDetails;
            CaseSummary = caseSummary;
        }

        public ICaseWriter CaseWriter { get; }

        public ISearchApplicationConfig SearchApplicationConfig { get; }

        public string OutputPath { get; }

        public IScanDefinition ScanDefinition { get; }

        public IApplicationSettings ApplicationSettings { get; }

        public IArtifactHits ArtifactHits { get; }

        public IScanCompleteDetails ScanCompleteDetails { get; }

        public ICaseSummary CaseSummary { get; }
    }
}
