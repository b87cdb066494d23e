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
    }
}
