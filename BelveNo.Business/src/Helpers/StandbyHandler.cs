internal sealed class StandbyHandler : IEventHandler
{
}
