namespace DORSAZA.HostAddInViews
{
    /// <summary>
    /// Snapshot passed with a state change, identifying the item and its source.
    /// </summary>
    public interface IChangedState
    {
        string ItemId { get; }
        string Mrl { get; }
        StreamingServerStates State { get; }
        /// <summary>
        /// Why the state changed, when the add-in says; otherwise null.
        /// </summary>
        string ErrorMessage { get; }
    }
}
