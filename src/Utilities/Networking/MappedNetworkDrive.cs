namespace Zaldaro.Engine.Common.Utilities.Networking
{
    /// <summary>
    /// Drive always ends with a backslash when built by NetworkBrowser, e.g. "Z:\".
    /// </summary>
    public class MappedNetworkDrive
    {
        /// <summary>
        /// Gets the associated drive name.
        /// </summary>
        public string Drive { get; set; }

        /// <summary>
        /// Gets the network share name (provider name).
        /// </summary>
        public string Name { get; set; }
    }
}
