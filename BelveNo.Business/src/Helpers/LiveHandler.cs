internal sealed class LiveHandler : IEventHandler
{
}
