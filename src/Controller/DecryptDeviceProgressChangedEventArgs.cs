using Zaldaro.Io.Encryption.Api.Statistics;
using System;

namespace Zaldaro.Engine.Common.Controller
{
    /// <summary>
    /// Progress changed event for the 
    /// <see cref="IDecryptDeviceController.ProgressChanged"/> event.
    /// </summary>
    public class DecryptDeviceProgressChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Expected to be from 0 to 100.
        /// </summary>
        public DecryptDeviceProgressChangedEventArgs(double percentage)
        {
            Percentage = percentage;
        }

        /// <summary>
        /// Provides a progress percentage from 0 to 100.
        /// </summary>
        public double Percentage { get; private set; }
    }
}
