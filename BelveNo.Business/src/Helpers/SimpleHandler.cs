internal sealed class SimpleHandler : IEventHandler
{
}
