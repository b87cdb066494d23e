namespace DORSAZA.HostAddInViews
{
    /// <summary>
    /// A state that the host itself reports for a stream; the item id comes from the event arguments.
    /// </summary>
    public class StreamingState : IChangedState
    {
        public StreamingState(StreamingServerStates state, WebCastSequenceNr sequenceNr, WebCastDeviceId deviceId)
        {
            State = state;
            SequenceNr = sequenceNr;
            Mrl = deviceId.Value;
        }

        public string ItemId { get; internal set; }
        public string Mrl { get; private set; }
        public StreamingServerStates State { get; private set; }
        public string ErrorMessage { get { return null; } }
        public WebCastSequenceNr SequenceNr { get; private set; }
    }

    public struct WebCastSequenceNr
    {
        public ulong Value;

        public static WebCastSequenceNr FromULong(ulong value) { return new WebCastSequenceNr { Value = value }; }

        public static implicit operator WebCastSequenceNr(ulong value) { return FromULong(value); }
    }

    /// <summary>
    /// The stream's source locator.
    /// </summary>
    public struct WebCastDeviceId
    {
        public string Value;

        public static WebCastDeviceId FromString(string value) { return new WebCastDeviceId { Value = value }; }

        public static implicit operator WebCastDeviceId(string value) { return FromString(value); }
    }
}
