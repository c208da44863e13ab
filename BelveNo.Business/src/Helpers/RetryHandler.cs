internal sealed class RetryHandler : IEventHandler
{
}
