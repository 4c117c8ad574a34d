using Zaldaro.Logging;
using System;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace Zaldaro.Engine.Common.Utilities.Networking
{
    /// <summary>
    /// Logon to a remote server
    /// </summary>
    public class RemoteLogon
    {
        #region constants
        const int CONNECT_TEMPORARY = 4;
        const int CONNECT_INTERACTIVE = 8;
        const int CONNECT_PROMPT = 0x10;
        #endregion

        #region enums
        private enum ResourceScope : int
        {
            RESOURCE_CONNECTED = 1,
            RESOURCE_GLOBALNET = 2,
            RESOURCE_REMEMBERED = 3,
            RESOURCE_RECENT = 4,
            RESOURCE_CONTEXT = 5
        }
        private enum ResourceType : int { RESOURCETYPE_ANY = 0, RESOURCETYPE_DISK = 1, RESOURCETYPE_PRINT = 2, RESOURCETYPE_RESERVED = 3 }
        private enum ResourceDisplayType : int
        {
            RESOURCEDISPLAYTYPE_GENERIC = 0x0,
            RESOURCEDISPLAYTYPE_DOMAIN = 0x1,
            RESOURCEDISPLAYTYPE_SERVER = 0x2,
            RESOURCEDISPLAYTYPE_SHARE = 0x3,
            RESOURCEDISPLAYTYPE_FILE = 0x4,
            RESOURCEDISPLAYTYPE_GROUP = 0x5,
            RESOURCEDISPLAYTYPE_NETWORK = 0x6,
            RESOURCEDISPLAYTYPE_ROOT = 0x7,
            RESOURCEDISPLAYTYPE_SHAREADMIN = 0x8,
            RESOURCEDISPLAYTYPE_DIRECTORY = 0x9,
            RESOURCEDISPLAYTYPE_TREE = 0xa,
            RESOURCEDISPLAYTYPE_NDSCONTAINER = 0xb
        }
        private enum ResourceUsage : int
        {
            RESOURCEUSAGE_CONNECTABLE = 0x00000001,
            RESOURCEUSAGE_CONTAINER = 0x00000002,
            RESOURCEUSAGE_NOLOCALDEVICE = 0x00000004,
            RESOURCEUSAGE_SIBLING = 0x00000008,
            RESOURCEUSAGE_ATTACHED = 0x00000010,
        }
        #endregion

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct NETRESOURCE
        {
            public ResourceScope ResourceScope;
            public ResourceType ResourceType;
            public ResourceDisplayType DisplayType;
            public ResourceUsage ResourceUsage;
            public string LocalName;
            public string RemoteName;
            public string Comments;
            public string Provider;
        }

        [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
        private static extern int WNetAddConnection2(ref NETRESOURCE networkResource, string password, string userName, int flags);

        #region public methods
        /// <summary>
        /// Make a connection to the \\WhereEver\IPC$ resource
        /// and let windows figure out the username / password to use by providng a prompt.
        /// </summary>
        /// <param name="serverName">The server to connect to.</param>
        /// <returns>true if the connection was successful, otherwise false</returns>
        public static bool AccessRemoteWithPrompt(string serverName)
        {
            return AccessRemoteWithPrompt(serverName, null, null);
        }
        /// <summary>
        /// Make a connection to the \\WhereEver\IPC$ reource and provied credientals to use
        /// </summary>
        /// <param name="serverName">The server to connect to.</param>
        /// <param name="username">The user name to connect with.</param>
        /// <param name="password">The password to connect with.</param>
        /// <returns>true if the connection was successful, otherwise false</returns>
        public static bool AccessRemoteWithPrompt(string serverName, string username, string password)
        {
            // Temporary, interactive and prompt together let Windows ask the user for credentials,
            // and the connection is not remembered across logons.
            int flags = CONNECT_TEMPORARY;
            flags |= CONNECT_INTERACTIVE;
            flags |= CONNECT_PROMPT;

            var result = Logon(serverName, username, password, flags);

            if (result != 0)
            {
                // Only the server name and the error code are logged, never the password.
                Logger.Warn("An attempt to access a remote server '" + serverName + "' returned a windows error code of '" + result + "'.", null);
            }

            return result == 0;
        }
        /// <summary>
        /// Make a connection to the \\WhereEver\IPC$ reource and provied credientals to use
        /// </summary>
        /// <param name="serverName">The server to connect to.</param>
        /// <param name="username">The user name to connect with.</param>
        /// <param name="password">The password to connect with.</param>
        /// <returns>true if the connection was successful, otherwise false</returns>
        public static bool AccessRemote(string serverName, string username, string password)
        {
            // Without CONNECT_INTERACTIVE no dialog is shown, so bad or missing credentials simply
            // return an error code.
            int flags = CONNECT_TEMPORARY;

            var result = Logon(serverName, username, password, flags);
            if (result != 0)
            {
                Logger.Warn("An attempt to access a remote server '" + serverName + "' returned a windows error code of '" + result + "'.", null);
            }

            return result == 0;
        }
        #endregion

        #region private methods
        private static int Logon(string serverName, string username, string password, int flags)
        {
            // serverName must not be null. A bare name such as "HOST" becomes "\\HOST".
            if (!serverName.StartsWith(@"\\"))
            {
                serverName = @"\\" + serverName;
            }

            NETRESOURCE resource = new NETRESOURCE();

            resource.ResourceType = ResourceType.RESOURCETYPE_ANY;
            // No local device is redirected. The connection is only to the remote name.
            resource.LocalName = null; //This is an IPC connection so we don't care about local name.
            resource.RemoteName = serverName;

            return WNetAddConnection2(ref resource, password, username, flags);
        }
        #endregion
    }
}
