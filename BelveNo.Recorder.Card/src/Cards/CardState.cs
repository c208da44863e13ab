/*
 * Lists the states a card can be in, with Error as the zero value.
 */
namespace BelveNo.Recorder.Card.Cards
{
    enum CardState : int
    {
        Error = 0,
        Idle = 1,
        Running = 2,
        Scanning = 3,
        GrabbingEpg = 4
    }
}
