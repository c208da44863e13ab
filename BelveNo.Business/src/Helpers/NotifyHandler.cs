internal sealed class NotifyHandler : IEventHandler
{
}
