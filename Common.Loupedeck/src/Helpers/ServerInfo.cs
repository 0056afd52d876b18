/*
 * Holds the listener endpoint: a fixed port, and the first address DNS returns for localhost,
 * looked up again on every read.
 */
using System.Linq;
using System.Net;

namespace Common.Loupedeck.Helpers
{
    internal static class ServerInfo
    {
        public const int LISTENER_PORT = 61883;
        private const string LISTENER_ADDRESS = "localhost";
        public static IPAddress LISTENER_HOST
            => Dns.GetHostAddresses(LISTENER_ADDRESS).FirstOrDefault();
    }
}
