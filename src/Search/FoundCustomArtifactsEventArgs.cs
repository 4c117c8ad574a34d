/*
 * Event arguments that bundle a scan's context: the case writer factory, scan and source
 * information, file systems, definition, output folder, start time and status. They are set once
 * in the constructor and are read-only afterwards. Every property is internal, so only code in
 * this assembly can read them.
 */
using System;
using System.Collections.Generic;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Engine.Common.SearchDefinitions;
using DiscUtils;

namespace Zaldaro.Engine.Common.Search
{
    public class FoundCustomArtifactsEventArgs : EventArgs
    {
        /// <summary>
        /// Arguments are stored as given, with no null checks.
        /// </summary>
        public FoundCustomArtifactsEventArgs(ICaseWriterFactory caseWriterFactory, IScanInformation<ISource> scanInformation, IEnumerable<IFileSystem> filesystems, IScanDefinition scanDefinition, string outputFolder, DateTime startTime, ScanStatus status)
        {
            this.CaseWriterFactory = caseWriterFactory;            
            Filesystems = filesystems;
            ScanInformation = scanInformation;
            ScanDefinition = scanDefinition;
            OutputFolder = outputFolder;
            StartTime = startTime;
            ScanStatus = status;
        }
        
        internal ICaseWriterFactory CaseWriterFactory { get; }

        internal IScanInformation<ISource> ScanInformation { get; }

        internal IEnumerable<IFileSystem> Filesystems { get; }

        internal IScanDefinition ScanDefinition { get; }

        internal string OutputFolder { get; }

        internal DateTime StartTime { get; }

        internal ScanStatus ScanStatus { get; }
    }
}
