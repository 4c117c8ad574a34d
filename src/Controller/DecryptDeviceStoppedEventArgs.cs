using Zaldaro.Engine.Common.Decryption;
using Zaldaro.Io.Encryption.Api.Statistics;
using System;

namespace Zaldaro.Engine.Common.Controller
{
    public class DecryptDeviceStoppedEventArgs : EventArgs
    {
        /// <summary>
        /// Used on success and cancellation, where there is no exception to report.
        /// </summary>
        public DecryptDeviceStoppedEventArgs(DecryptionStatus decryptionStatus) : this(decryptionStatus, null) { }
        public DecryptDeviceStoppedEventArgs(DecryptionStatus decryptionStatus, Exception exception)
        {
            DecryptionStatus = decryptionStatus;
            // Null unless the status is Failed.
            Exception = exception;
        }

        public DecryptionStatus DecryptionStatus { get; }

        public Exception Exception { get; }
    }
}
