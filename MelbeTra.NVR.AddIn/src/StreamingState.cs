/*
 * Supplies event arguments that carry a changed-state object, plus a StreamingState implementation
 * holding an item id, Mrl and server state fixed at construction.
 */
using DORSAZA.AddInViews;
using MELBETRA.NVR.AOP;

namespace MelbeTra.NVR.AddIn
{
    public class StreamingStateChangedEventArgs : DORSAZA.AddInViews.StreamingStateChangedEventArgs
    {
        private IChangedState obj;

        public StreamingStateChangedEventArgs(IChangedState i)
        {
            // ChangedState returns this object as given; a null argument is stored and returned as
            // null.
            this.obj = i;
        }

        public override IChangedState ChangedState => obj;
    }

    public class StreamingState : IChangedState
    {
        /// <summary>
        /// These fields are set only by the constructor and exposed through read-only properties.
        /// </summary>
        private string _itemId;
        private string _mrl;
        private StreamingServerStates _state;

        public StreamingState(string itemId, string mrl, StreamingServerStates state)
        {
            _itemId = itemId;
            _mrl = mrl;
            _state = state;
        }

        public string ItemId => _itemId;
        public string Mrl => _mrl;
        public StreamingServerStates State => _state;
    }
}
