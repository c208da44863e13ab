internal sealed class DefaultHandler : IEventHandler
{
}
