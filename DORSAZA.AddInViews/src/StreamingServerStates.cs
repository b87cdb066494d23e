// Add-in view of the stream states, the same names and values as 009's host view.
using System;

namespace DORSAZA.AddInViews
{
    [Flags]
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
        // Names that other versions of this view use, each its own value (0..9 stay as stored).
        StateNothingSpecial = 10,
        StateOpening = 11,
        StateStopped = 12,
        StateEnded = 13,
        StateError = 14,
        StateConnectionLost = 15,
        StateNotStreaming = 16,
        EndReached = 17,
        Idle = 18,
        Starting = 19,
        Streaming = 20,
        Stopping = 21,
        Teardown = 22,
        Prepare = 23,
        Record = 24,
        NULL = 25,
        Terminated = 26,
        Disconnected = 27,
        ConnectionError = 28,
    
    }
}
