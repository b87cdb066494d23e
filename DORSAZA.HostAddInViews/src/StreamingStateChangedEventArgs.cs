using System.ComponentModel;

namespace DORSAZA.HostAddInViews
{
    /// <summary>
    /// Carries a single IChangedState snapshot. As with the other arguments, Cancel is settable,
    /// but its meaning lies with the add-in.
    /// </summary>
    public class  StreamingStateChangedEventArgs : CancelEventArgs
    {
        private readonly IChangedState changedState;

        protected StreamingStateChangedEventArgs() { }

        /// <summary>
        /// For a host that raises a change itself: the state of item itemId.
        /// </summary>
        public StreamingStateChangedEventArgs(string itemId, StreamingState state)
        {
            state.ItemId = itemId;
            changedState = state;
        }

        public virtual IChangedState ChangedState { get { return changedState; } }
    }
}
