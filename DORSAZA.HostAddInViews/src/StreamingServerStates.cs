using System;

namespace DORSAZA.HostAddInViews
{
    /// <summary>
    /// Marked as flags, but the values are sequential, so compare them only for equality and never
    /// combine them bitwise.
    /// </summary>
    [FlagsAttribute]
       public enum StreamingServerStates
    {
        NothingSpecial = 0,
        Opening = 1,
        Buffering = 2,
        Playing = 3,
        Paused = 4,
        Stopped = 5,
        Forward = 6,
        Backward = 7,
        Ended = 8,
        Error = 9,
        // Names that other versions of this view use. Each takes the value of the state it means, so what 003 stores is
        // one of the ten above (a lost or idle connection shows as offline; 3 Record, 5 NULL and 0 Prepare as 005 reads
        // them). Streaming and Stopping keep values of their own: no stream reports them, and 003 leaves a Stopping stream
        // alone when asked to play, which a Stopped one must not be.
        StateNothingSpecial = NothingSpecial,
        StateOpening = Opening,
        StateStopped = Stopped,
        StateEnded = Ended,
        StateError = Error,
        StateConnectionLost = Ended,
        StateNotStreaming = NothingSpecial,
        EndReached = Ended,
        Idle = NothingSpecial,
        Starting = Opening,
        Streaming = 20,
        Stopping = 21,
        Teardown = Ended,
        Prepare = NothingSpecial,
        Record = Playing,
        NULL = Stopped,
        Terminated = Ended,
        Disconnected = Ended,
        ConnectionError = Error,
    }
}
