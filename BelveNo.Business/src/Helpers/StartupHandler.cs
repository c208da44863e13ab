internal sealed class StartupHandler : IEventHandler
{
}
