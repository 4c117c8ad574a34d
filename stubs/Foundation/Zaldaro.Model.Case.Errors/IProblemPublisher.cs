// Stand-in for Zaldaro.Model.Case.Errors.IProblemPublisher, from an assembly that cannot be had here.
// Publishes a problem met during a scan, for an artifact, a hunter (or its type), or several hunters.
using System;
using System.Collections.Generic;
using Zaldaro.Artifacts.Api;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Artifacts.Api.Hunters;

namespace Zaldaro.Model.Case.Errors
{
    public interface IProblemPublisher
    {
        /// <summary>Whether the user sees what this publisher publishes.</summary>
        bool UserFacing { get; }

        void PublishProblem(IArtifact artifact, ISearchableSource source, ErrorGroup errorGroup, ErrorReason reason, Exception e, string details);

        void PublishProblem(IHunter hunter, ISearchableSource source, ErrorGroup errorGroup, ErrorReason reason, Exception e, string details);

        void PublishProblem(Type hunterType, ISearchableSource source, ErrorGroup errorGroup, ErrorReason reason, Exception e, string details);

        void PublishProblem(IHunter hunter, string evidenceNumber, string sourceString, ErrorGroup group, ErrorReason reason, Exception e, string details);

        void PublishProblem(IReadOnlyCollection<IHunter> hunters, ISearchableSource source, ErrorGroup errorGroup, ErrorReason reason, Exception e, string details);
    }
}
