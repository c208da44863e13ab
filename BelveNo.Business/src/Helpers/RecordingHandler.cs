internal sealed class RecordingHandler : IEventHandler
{
}
