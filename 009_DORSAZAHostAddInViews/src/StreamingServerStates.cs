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
    }
}
