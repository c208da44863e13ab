internal sealed class GuideHandler : IEventHandler
{
}
