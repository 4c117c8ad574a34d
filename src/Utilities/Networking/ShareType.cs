/*
 * Declares share type values as a Flags enum backed by int.
 */
using System;

namespace Zaldaro.Engine.Common.Utilities.Networking {

    [Flags]
    public enum ShareType : int {
        Disk = 0,
        Printer = 1,
        Device = 2,
        IPC = 3,
        /// <summary>
        /// The unchecked cast is required because 0x80000000 exceeds int.MaxValue; it wraps to
        /// int.MinValue, so only the sign bit is set.
        /// </summary>
        Special = unchecked( (int)0x80000000 )
    }

}
