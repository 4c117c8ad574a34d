namespace Zaldaro.Engine.Common.Utilities.Networking
{
    /// <summary>
    /// Encapsulates a network share with server, path, shareType, etc.
    /// </summary>
    public class Share
    {
        #region fields
        private string _server;
        private string _name;
        private string _path;
        private ShareType _shareType;
        #endregion

        #region constructors
        /// <summary>
        /// Parameterized constructor for the <see cref="Share"/> class.
        /// </summary>
        /// <param name="server">The server name.</param>
        /// <param name="netName">The share name.</param>
        /// <param name="path">The network path.</param>
        /// <param name="shareType">The network share type.</param>
        public Share(string server, string netName, string path, ShareType shareType)
        {
            // The IPC flag is added only when the type is exactly Special, and the "IPC$" name
            // comparison is case-sensitive.
            if (ShareType.Special == shareType && @"IPC$" == netName)
            {
                shareType |= ShareType.IPC;
            }

            _server = server;
            _name = netName;
            _path = path;
            _shareType = shareType;
        }
        #endregion

        #region properties
        /// <summary>
        /// Get the server name.
        /// </summary>
        public string Server
        {
            get { return _server; }
        }

        /// <summary>
        /// Get the share name.
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Get the network path.
        /// </summary>
        public string Path
        {
            get { return _path; }
        }

        /// <summary>
        /// Get the network share type.
        /// </summary>
        public ShareType ShareType
        {
            get { return _shareType; }
        }
        #endregion

        #region public methods
        public static bool IsFilesystem(ShareType shareType, string shareName)
        {
            // Device, IPC and printer shares are never treated as filesystems, whatever other
            // flags they carry.
            if (0 != (shareType & ShareType.Device) ||
                    0 != (shareType & ShareType.IPC) ||
                    0 != (shareType & ShareType.Printer))
            {
                return false;
            }

            if (0 == (shareType & ShareType.Special))
            {
                return true;
            }

            // Special shares count as filesystems only when Special is the only flag set and the
            // share has a name, for example an administrative disk share.
            return (ShareType.Special == shareType && !string.IsNullOrEmpty(shareName));
        }
        #endregion
    }
}
