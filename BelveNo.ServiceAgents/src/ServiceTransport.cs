namespace BelveNo.ServiceAgents
{
    public enum ServiceTransport
    {
        Tcp,
        HttpSoap,
        HttpsSoap
    }
}
