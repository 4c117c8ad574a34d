namespace Zaldaro.Engine.Common.Search.ProblemPublisher
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Zaldaro.Analytics;
    using Zaldaro.Artifacts.Api;
    using Zaldaro.Artifacts.Api.Engine;
    using Zaldaro.Artifacts.Api.Hunters;
    using Zaldaro.Contracts;
    using Zaldaro.Model.Case.Errors;
    using Zaldaro.Utilities.Exceptions;

    /// <summary>
    /// An <see cref="IProblemPublisher"/> that publishes messages to telemetry.
    /// </summary>
    public sealed class TelemetryProblemPublisher :
        IProblemPublisher
    {
        /// <summary>
        /// This may be null; each publish call then does nothing, apart from argument evaluation.
        /// </summary>
        private readonly IEngineTelemetryManager _engineTelemetryManager;
        /// <summary>
        /// This is required because it formats every non-null exception.
        /// </summary>
        private readonly IExceptionStringFormatter _exceptionStringFormatter;

        /// <summary>
        /// Initializes a new instance of the <see cref="TelemetryProblemPublisher"/> class.
        /// </summary>
        /// <param name="engineTelemetryManager">Specifies the <see cref="IEngineTelemetryManager"/>.</param>
        /// <param name="exceptionStringFormatter">Specifies the <see cref="IExceptionStringFormatter"/>.</param>
        public TelemetryProblemPublisher(
            IEngineTelemetryManager engineTelemetryManager,
            IExceptionStringFormatter exceptionStringFormatter)
        {
            // Only the formatter is required; a null telemetry manager is allowed and turns
            // publishing off.
            Contract.RequireNotNull(exceptionStringFormatter, nameof(exceptionStringFormatter));

            _engineTelemetryManager = engineTelemetryManager;
            // The formatter is kept even when telemetry is off, because the null-conditional call
            // skips all formatting then.
            _exceptionStringFormatter = exceptionStringFormatter;
        }

        /// <summary>
        /// Gets a value indicating whether this publisher is a user-facing publisher.
        /// </summary>
        public bool UserFacing { get; }

        /// <summary>
        /// Publishes an error that has occurred during a scan for an artifact.
        /// </summary>
        /// <param name="artifact">The artifact being performed.</param>
        /// <param name="source">Specifies the <see cref="ISearchableSource"/> object that the artifact was searching when the problem occurred.</param>
        /// <param name="errorGroup">The <see cref="ErrorGroup"/> that groups errors together.</param>
        /// <param name="reason">The specific  <see cref="ErrorReason"/> that is specific to the exception (e.g. Not Implemented, Too Many Files, Access Denied, etc.).</param>
        /// <param name="e">Specifies the exception causing the problem.</param>
        /// <param name="details">(Optional) Details regarding the problem.</param>
        public void PublishProblem(
            IArtifact artifact,
            ISearchableSource source,
            ErrorGroup errorGroup,
            ErrorReason reason,
            Exception e,
            string details)
        {
            // The arguments are only evaluated when the manager is non-null. In that case a null
            // artifact, errorGroup or reason throws NullReferenceException. The exception string
            // is built with the argument 15; without an exception, an empty string is sent instead
            // of null.
            _engineTelemetryManager?.NotifyProblem(
                artifact.GetType().FullName,
                errorGroup.FriendlyName,
                reason.FriendlyReason,
                e == null ?
                    string.Empty :
                    _exceptionStringFormatter.FormatExceptionString(e, 15),
                details);
        }

        /// <summary>
        /// Publishes an error that has occurred during a scan for a hunter .
        /// </summary>
        /// <param name="hunter">The <see cref="IHunter"/> being performed.</param>
        /// <param name="source">Specifies the <see cref="ISearchableSource"/> object that the hunter was hunting when the problem occurred.</param>
        /// <param name="errorGroup">The <see cref="ErrorGroup"/> that groups errors together.</param>
        /// <param name="reason">The specific  <see cref="ErrorReason"/> that is specific to the exception (e.g. Not Implemented, Too Many Files, Access Denied, etc.).</param>
        /// <param name="e">Specifies the exception causing the problem.</param>
        /// <param name="details">(Optional) Details regarding the problem.</param>
        public void PublishProblem(
            Zaldaro.Artifacts.Api.Hunters.IHunter hunter,
            ISearchableSource source,
            ErrorGroup errorGroup,
            ErrorReason reason,
            Exception e,
            string details)
        {
            // A null hunter throws here before any telemetry check.
            PublishProblem(
                hunter.GetType(),
                source,
                errorGroup,
                reason,
                e,
                details);
        }

        /// <summary>
        /// Publishes an error that has occurred during a scan for a hunter type.
        /// </summary>
        /// <param name="hunterType">The <see cref="Type"/> of <see cref="IHunter"/>.</param>
        /// <param name="source">Specifies the <see cref="ISearchableSource"/> object that the hunter was hunting when the problem occurred.</param>
        /// <param name="errorGroup">The <see cref="ErrorGroup"/> that groups errors together.</param>
        /// <param name="reason">The specific  <see cref="ErrorReason"/> that is specific to the exception (e.g. Not Implemented, Too Many Files, Access Denied, etc.).</param>
        /// <param name="e">Specifies the exception causing the problem.</param>
        /// <param name="details">(Optional) Details regarding the problem.</param>
        public void PublishProblem(
            Type hunterType,
            ISearchableSource source,
            ErrorGroup errorGroup,
            ErrorReason reason,
            Exception e,
            string details)
        {
            // errorGroup and reason are dereferenced without null checks, unlike the string-based
            // overload. A null exception still sends an empty string.
            _engineTelemetryManager?.NotifyProblem(
                hunterType.FullName,
                errorGroup.FriendlyName,
                reason.FriendlyReason,
                e == null ?
                    string.Empty :
                    _exceptionStringFormatter.FormatExceptionString(e, 15),
                details);
        }

        /// <summary>
        /// Publishes an error that has occurred during a scan for a hunter .
        /// </summary>
        /// <param name="hunter">The <see cref="IHunter"/> being performed.</param>
        /// <param name="evidenceNumber">The <see cref="ISearchableSource"/> object that the hunter was hunting when the problem occurred.</param>
        /// <param name="sourceString">Specifies the string version of the source object that the hunter was hunting when the problem occurred.</param>
        /// <param name="group">The <see cref="ErrorGroup"/> that groups errors together.</param>
        /// <param name="reason">The specific  <see cref="ErrorReason"/> that is specific to the exception (e.g. Not Implemented, Too Many Files, Access Denied, etc.).</param>
        /// <param name="e">Specifies the exception causing the problem.</param>
        /// <param name="details">(Optional) Details regarding the problem.</param>
        public void PublishProblem(
            Zaldaro.Artifacts.Api.Hunters.IHunter hunter,
            string evidenceNumber,
            string sourceString,
            ErrorGroup group,
            ErrorReason reason,
            Exception e,
            string details)
        {
            // This is the only overload that tolerates nulls: a null hunter falls back to
            // sourceString as the name, and a null group or reason sends null.
            _engineTelemetryManager?.NotifyProblem(
                hunter == null ? sourceString : hunter.GetType().FullName,
                group?.FriendlyName,
                reason?.FriendlyReason,
                e == null ?
                    string.Empty :
                    _exceptionStringFormatter.FormatExceptionString(e, 15),
                details);
        }

        /// <summary>
        /// Publishes an error that has occurred during a scan for a hunter .
        /// </summary>
        /// <param name="hunters">The <see cref="IReadOnlyCollection{IHunter}"/> being performed.</param>
        /// <param name="source">Specifies the <see cref="ISearchableSource"/> object that the hunter was hunting when the problem occurred.</param>
        /// <param name="errorGroup">The <see cref="ErrorGroup"/> that groups errors together.</param>
        /// <param name="reason">The specific  <see cref="ErrorReason"/> that is specific to the exception (e.g. Not Implemented, Too Many Files, Access Denied, etc.).</param>
        /// <param name="e">Specifies the exception causing the problem.</param>
        /// <param name="details">(Optional) Details regarding the problem.</param>
        public void PublishProblem(
            IReadOnlyCollection<IHunter> hunters,
            ISearchableSource source,
            ErrorGroup errorGroup,
            ErrorReason reason,
            Exception e,
            string details)
        {
            // This line runs even when telemetry is off, so a null collection throws regardless.
            // Full type names are comma-joined, for example "A.H1,B.H2".
            var hunterTypes = string.Join(",", hunters.Select(h => h.GetType().FullName));
            // The source is not sent; only the joined hunter type names identify the origin.
            _engineTelemetryManager?.NotifyProblem(
                hunterTypes,
                errorGroup.FriendlyName,
                reason.FriendlyReason,
                e == null ?
                    string.Empty :
                    _exceptionStringFormatter.FormatExceptionString(e, 15),
                details);
        }
    }
}
