namespace BelveNo.ServiceAgents
{
    /// <summary>
    /// Where the services are: the server's name and port and the transport to reach them with.
    /// </summary>
    public class ServerSettings
    {
        public ServerSettings()
        {
            this.Transport = ServiceTransport.Tcp;
            this.WakeOnLan = new WakeOnLanSettings();
        }

        public ServiceTransport Transport { get; set; }

        public string ServerName { get; set; }

        public int Port { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public WakeOnLanSettings WakeOnLan { get; set; }
    }
}
