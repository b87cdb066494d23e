/*
 * Abstract CancelEventArgs with an int State rather than a StreamingServerStates value.
 */
using System.ComponentModel;

namespace DORSAZA.HostAddInViews
{
    public abstract class RecorderStateEventArgs : CancelEventArgs
    {
        public abstract int State { get; }
    }
}
