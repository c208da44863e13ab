internal sealed class AlertHandler : IEventHandler
{
}
