using System.ComponentModel;

namespace DORSAZA.HostAddInViews
{
    /// <summary>
    /// Carries a single IChangedState snapshot. As with the other arguments, Cancel is settable,
    /// but its meaning lies with the add-in.
    /// </summary>
    public abstract class  StreamingStateChangedEventArgs : CancelEventArgs
    {
        public abstract IChangedState ChangedState { get; }
    }
}
