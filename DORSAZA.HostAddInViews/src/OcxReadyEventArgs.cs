/*
 * Abstract CancelEventArgs whose implementer supplies a bare int Status.
 */
using System.ComponentModel;

namespace DORSAZA.HostAddInViews
{
    public abstract class  OcxReadyEventArgs : CancelEventArgs
    {
        public abstract int Status { get; }
    }
}
