using System.Net;
using System.Net.Sockets;

namespace TinyNet
{
    public static class NetTools
    {
        /// <summary>
        /// Takes an IP address or a host name (its first IPv4 address is preferred). Returns null
        /// when the name can't be resolved.
        /// </summary>
        public static IPEndPoint ResolveEndPoint(string address, int port)
        {
            IPAddress ip;
            if (string.IsNullOrEmpty(address))
                return null;
            if (IPAddress.TryParse(address, out ip))
                return new IPEndPoint(ip, port);
            try
            {
                IPAddress[] ips = Dns.GetHostAddresses(address);
                if (ips.Length == 0)
                    return null;
                ip = System.Array.Find(ips, a => a.AddressFamily == AddressFamily.InterNetwork) ?? ips[0];
                return new IPEndPoint(ip, port);
            }
            catch (SocketException)
            {
                return null;
            }
        }
    }
}
