/*
 * Names the two ways a callback item can be executed: Post or Send.
 */
namespace BelveNo.Recorder.Card.StaThreadSyncronizer
{
    internal enum ExecutionType
    {
        Post,
        Send
    }
}
