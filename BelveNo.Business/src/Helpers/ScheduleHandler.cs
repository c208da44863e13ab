internal sealed class ScheduleHandler : IEventHandler
{
}
