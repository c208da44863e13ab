internal sealed class TimerHandler : IEventHandler
{
}
