internal sealed class UpcomingHandler : IEventHandler
{
}
