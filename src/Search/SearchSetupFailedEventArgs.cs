/*
 * Holds the exception and an optional user-facing message for a search that failed to start.
 */
using Zaldaro.Engine.Common.Search;
using System;

namespace Zaldaro.Engine.Common.Search {
    public class SearchSetupFailedEventArgs : EventArgs {
        public SearchSetupFailedEventArgs() {
        }

        public SearchSetupFailedEventArgs(Exception exception) : this() {
            Exception = exception;
        }

        /// <summary>
        /// The constructors chain, so this one sets the exception through the overload above before
        /// it adds the message.
        /// </summary>
        public SearchSetupFailedEventArgs(Exception exception, string friendlyMessage) : this(exception) {
            FriendlyMessage = friendlyMessage;
        }

        public Exception Exception { get; private set; }
        public string FriendlyMessage { get; private set; }
    }
}
