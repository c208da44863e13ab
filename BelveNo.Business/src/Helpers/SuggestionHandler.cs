internal sealed class SuggestionHandler : IEventHandler
{
}
