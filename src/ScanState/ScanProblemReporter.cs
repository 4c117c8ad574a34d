/*
 * Turns search-location failures into scan problem records in the case database. An instance is
 * bound to one scan id. Its HandleSearchLocationFailed method has the EventHandler shape, so it
 * can be subscribed to SearchLocationFailed. Each failure is converted to an error reason and
 * stored against that scan.
 */
using System;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;
using Zaldaro.Contracts;
using Zaldaro.Engine.Common.Search;
using Zaldaro.Manager;
using Newtonsoft.Json;

namespace Zaldaro.Engine.Common.ScanState
{
    /// <summary>
    /// Reports scan problems to the case database.
    /// </summary>
    public sealed class ScanProblemReporter
    {
        private readonly IScanProblemManager _scanProblemManager;
        private readonly IExceptionToErrorReasonConverter _exceptionToErrorReasonConverter;
        private readonly ScanTypeId _scanId;

        /// <summary>
        /// Constructor
        /// </summary>
        public ScanProblemReporter(
            IScanProblemManager scanProblemManager,
            IExceptionToErrorReasonConverter exceptionToErrorReasonConverter,
            ScanTypeId scanId)
        {
            Contract.RequireNotNull(scanProblemManager, nameof(scanProblemManager));
            Contract.RequireNotNull(scanId, nameof(scanId));
            Contract.RequireNotNull(exceptionToErrorReasonConverter, nameof(exceptionToErrorReasonConverter));

            _scanProblemManager = scanProblemManager;
            _scanId = scanId;
            _exceptionToErrorReasonConverter = exceptionToErrorReasonConverter;
        }

        /// <summary>
        /// Handle the search location failed event.
        /// </summary>
        public void HandleSearchLocationFailed(object sender, SearchLocationFailedEventArgs eventArgs)
        {
            // The conversion runs outside the try block, so an exception thrown by the converter
            // reaches the event raiser instead of being logged here.
            ErrorReasonWithStringFormattingParameters errorReason =
                _exceptionToErrorReasonConverter.GetErrorReason(eventArgs.Exception);

            try
            {
                // The location is recorded by its hierarchical friendly name, and the formatting
                // parameters are stored as one JSON string alongside the reason key.
                _scanProblemManager.Add(_scanId,
                    eventArgs.LocationInfo.HierarchicalFriendlyname,
                    errorReason.ErrorReason,
                    JsonConvert.SerializeObject(errorReason.StringFormatParameters));
            }
            catch (Exception e)
            {
                // A failed write is logged as a warning and swallowed, so it does not propagate to
                // the code that raised the event.
                DiscUtils.Logging.Logger.Warn("Cannot add scan problem to case db", e);
            }
        }
    }
}
