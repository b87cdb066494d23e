/*
 * Abstract CancelEventArgs that reports an Info string for one Uid.
 */
using System.ComponentModel;

namespace DORSAZA.HostAddInViews
{
    public abstract class  InfoByUserEventArgs : CancelEventArgs
    {
        public abstract int Uid { get; }

        public abstract string Info { get; }
    }
}
