namespace BelveNo.ServiceAgents
{
    public class WakeOnLanSettings
    {
        public string MacAddresses { get; set; }

        public string IPAddress { get; set; }
    }
}
