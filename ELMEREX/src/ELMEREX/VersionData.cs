/*
 * Plain data holder for gateway address and port, resource and current version strings, CDN URL,
 * server state, error code and maintenance timestamp.
 */
namespace ELMEREX
{
    public class VersionData
    {
        public string gateway_ip;
        public int gateway_port;
        public string res_version;
        public string cdn_url;
        public int game_server_stat;
        public string current_version;

        public int error_code;


        public long maintain_timestamp;
    }
}
