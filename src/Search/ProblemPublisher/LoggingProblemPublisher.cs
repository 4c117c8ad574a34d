namespace Zaldaro.Engine.Common.Search.ProblemPublisher
{
    using System;
    using System.Collections.Generic;
    using Zaldaro.Artifacts.Api;
    using Zaldaro.Artifacts.Api.Engine;
    using Zaldaro.Artifacts.Api.Hunters;
    using Zaldaro.Contracts;
    using Zaldaro.Logging;
    using Zaldaro.Model.Case.Errors;

    /// <summary>
    /// An <see cref="IProblemPublisher"/> that publishes messages to the logged.
    /// </summary>
    public sealed class LoggingProblemPublisher :
        IProblemPublisher
    {
        /// <summary>
        /// The logger is required by the constructor and never reassigned, so every publish method
        /// can call it without a null check.
        /// </summary>
        private readonly ILogger _logger;
        /// <summary>
        /// Every log line starts with this fixed id, so lines from this publisher can be told apart
        /// from other debug output.
        /// </summary>
        private static readonly Guid VersionId = new Guid("F2BF9CC1-859A-408D-801B-32AA1E89E15D");

        /// <summary>
        /// Initializes a new instance of the <see cref="LoggingProblemPublisher"/> class.
        /// </summary>
        /// <param name="logger">Where to publish messages to.</param>
        public LoggingProblemPublisher(ILogger logger)
        {
            // A null logger is rejected here instead of failing later inside a publish call.
            Contract.RequireNotNull(logger, nameof(logger));

            _logger = logger;
        }

        /// <summary>
        /// Gets a value indicating whether this publisher is a user-facing publisher.
        /// </summary>
        public bool UserFacing { get; }

        /// <summary>
        /// Publishes an error that has occurred during a scan.
        /// </summary>
        /// <param name="artifact">The artifact being performed.</param>
        /// <param name="source">(Optional) - Specifies the <see cref="ISearchableSource"/> object that the hunter was hunting when the problem occurred.</param>
        /// <param name="errorGroup">(Optional) - The <see cref="ErrorGroup" /> that groups errors together.</param>
        /// <param name="reason">
        /// (Optional) - The <see cref="ErrorReason" /> that is specific to the exception (e.g. Not Implemented, Too Many Files,
        /// Access Denied, etc.)
        /// </param>
        /// <param name="e">Specifies the exception causing the problem.</param>
        /// <param name="details">(Optional) - Details regarding the problem.</param>
        public void PublishProblem(
            IArtifact artifact,
            ISearchableSource source,
            ErrorGroup errorGroup,
            ErrorReason reason,
            Exception e,
            string details)
        {
            // The exception is passed as a separate argument so the logger can record it whole;
            // the message text is the same in both branches.
            if (e != null)
            {
                // The message has six pipe-separated fields: id, artifact, group, reason, source
                // value, details. Only details is sanitized, so a pipe in the artifact text or
                // source value still adds extra fields.
                _logger.Debug($"{VersionId}|{artifact}|{errorGroup?.FriendlyName}|{reason?.FriendlyReason}|{source?.Value}|{SanitizeString(details)}", e);
            }
            else
            {
                // A null group, reason or source leaves its field empty but keeps the pipe, so the
                // field count stays at six.
                _logger.Debug($"{VersionId}|{artifact}|{errorGroup?.FriendlyName}|{reason?.FriendlyReason}|{source?.Value}|{SanitizeString(details)}");
            }
        }

        /// <summary>
        /// Publishes an error that has occurred during a scan.
        /// </summary>
        /// <param name="hunter">The hunter being performed.</param>
        /// <param name="source">(Optional) - Specifies the <see cref="ISearchableSource"/> object that the hunter was hunting when the problem occurred.</param>
        /// <param name="errorGroup">(Optional) - The <see cref="ErrorGroup" /> that groups errors together.</param>
        /// <param name="reason">
        /// (Optional) - The <see cref="ErrorReason" /> that is specific to the exception (e.g. Not Implemented, Too Many Files,
        /// Access Denied, etc.)
        /// </param>
        /// <param name="e">Specifies the exception causing the problem.</param>
        /// <param name="details">(Optional) - Details regarding the problem.</param>
        public void PublishProblem(
            IHunter hunter,
            ISearchableSource source,
            ErrorGroup errorGroup,
            ErrorReason reason,
            Exception e,
            string details)
        {
            // Only the hunter's type is logged, not the instance. A null hunter throws here.
            PublishProblem(
                hunter.GetType(),
                source,
                errorGroup,
                reason,
                e,
                details);
        }

        /// <summary>
        /// Publishes an error that has occurred during a scan.
        /// </summary>
        /// <param name="hunterType">The type of hunter performing the search.</param>
        /// <param name="source">(Optional) - Specifies the <see cref="ISearchableSource"/> object that the hunter was hunting when the problem occurred.</param>
        /// <param name="errorGroup">(Optional) - The <see cref="ErrorGroup" /> that groups errors together.</param>
        /// <param name="reason">
        /// (Optional) - The <see cref="ErrorReason" /> that is specific to the exception (e.g. Not Implemented, Too Many Files,
        /// Access Denied, etc.)
        /// </param>
        /// <param name="e">Specifies the exception causing the problem.</param>
        /// <param name="details">(Optional) - Details regarding the problem.</param>
        public void PublishProblem(
            Type hunterType,
            ISearchableSource source,
            ErrorGroup errorGroup,
            ErrorReason reason,
            Exception e,
            string details)
        {
            // The Type is formatted with ToString, which gives the namespace-qualified name.
            if (e != null)
            {
                // hunterType is not null-checked, but a null Type formats as an empty field rather
                // than throwing.
                _logger.Debug($"{VersionId}|{hunterType}|{errorGroup?.FriendlyName}|{reason?.FriendlyReason}|{source?.Value}|{SanitizeString(details)}", e);
            }
            else
            {
                _logger.Debug($"{VersionId}|{hunterType}|{errorGroup?.FriendlyName}|{reason?.FriendlyReason}|{source?.Value}|{SanitizeString(details)}");
            }
        }

        /// <summary>
        /// Publishes an error that has occurred during a scan.
        /// </summary>
        /// <param name="hunter">The hunter being performed.</param>
        /// <param name="evidenceNumber">Specifies the evidence for the source object that the hunter was hunting when the problem occurred.</param>
        /// <param name="sourceString">Specifies the string version of the source object that the hunter was hunting when the problem occurred.</param>
        /// <param name="group">(Optional) - The <see cref="ErrorGroup" /> that groups errors together.</param>
        /// <param name="reason">
        /// (Optional) - The <see cref="ErrorReason" /> that is specific to the exception (e.g. Not Implemented, Too Many Files,
        /// Access Denied, etc.)
        /// </param>
        /// <param name="e">Specifies the exception causing the problem.</param>
        /// <param name="details">(Optional) - Details regarding the problem.</param>
        public void PublishProblem(
            IHunter hunter,
            string evidenceNumber,
            string sourceString,
            ErrorGroup group,
            ErrorReason reason,
            Exception e,
            string details)
        {
            // evidenceNumber is not written to the log; sourceString stands in the source field as
            // given.
            if (e != null)
            {
                // The hunter instance is formatted with its own ToString, unlike the other hunter
                // overload, which logs the type.
                _logger.Debug($"{VersionId}|{hunter}|{group?.FriendlyName}|{reason?.FriendlyReason}|{sourceString}|{SanitizeString(details)}", e);
            }
            else
            {
                _logger.Debug($"{VersionId}|{hunter}|{group?.FriendlyName}|{reason?.FriendlyReason}|{sourceString}|{SanitizeString(details)}");
            }
        }

        /// <summary>
        /// Publishes an error that has occurred during a scan.
        /// </summary>
        /// <param name="hunters">The hunters being performed.</param>
        /// <param name="source">(Optional) - Specifies the <see cref="ISearchableSource"/> object that the hunter was hunting when the problem occurred.</param>
        /// <param name="errorGroup">(Optional) - The <see cref="ErrorGroup" /> that groups errors together.</param>
        /// <param name="reason">
        /// (Optional) - The <see cref="ErrorReason" /> that is specific to the exception (e.g. Not Implemented, Too Many Files,
        /// Access Denied, etc.)
        /// </param>
        /// <param name="e">Specifies the exception causing the problem.</param>
        /// <param name="details">(Optional) - Details regarding the problem.</param>
        public void PublishProblem(
            IReadOnlyCollection<IHunter> hunters,
            ISearchableSource source,
            ErrorGroup errorGroup,
            ErrorReason reason,
            Exception e,
            string details)
        {
            // A null hunters collection makes string.Join throw ArgumentNullException. An empty
            // collection gives an empty field.
            if (e != null)
            {
                // Hunters are joined with commas, so this field does not split on the pipe.
                _logger.Debug($"{VersionId}|{string.Join(",", hunters)}|{errorGroup?.FriendlyName}|{reason?.FriendlyReason}|{source?.Value}|{SanitizeString(details)}", e);
            }
            else
            {
                _logger.Debug($"{VersionId}|{string.Join(",", hunters)}|{errorGroup?.FriendlyName}|{reason?.FriendlyReason}|{source?.Value}|{SanitizeString(details)}");
            }
        }

        // Removes any occurrences of the | character from search errors to prevent parsing issues.
        private string SanitizeString(string original)
        {
            // When there is no pipe, the original reference comes back and no new string is built.
            // A null value stays null.
            if (original == null ||
                !original.Contains("|"))
            {
                return original;
            }

            // Pipes are deleted, not escaped. For example "a|b" becomes "ab", so the field count
            // stays fixed.
            return original.Replace("|", string.Empty);
        }
    }
}
