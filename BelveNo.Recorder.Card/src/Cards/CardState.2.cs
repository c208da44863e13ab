/*
 * Lists the states a card can be in; Error is the zero default.
 */
namespace BelveNo.Recorder.Card.Cards
{
    internal enum CardState
    {
        Error,
        Idle,
        Running,
        Scanning,
        GrabbingEpg
    }
}
