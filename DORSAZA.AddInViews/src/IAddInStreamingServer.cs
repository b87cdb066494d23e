// Add-in views of the streaming and recorder add-ins, as 009's host views.
using System;
using System.AddIn.Pipeline;

namespace DORSAZA.AddInViews
{
    /// <summary>
    /// Declares the views that the streaming server and recorder add-ins implement, each marked
    /// [AddInBase] for discovery, plus the IChangedState view that both send with a state change.
    /// Both add-ins report errors through events that carry the Exception, and their Init overloads
    /// add parameters one at a time. Items are addressed by a string itemId shared between the
    /// start, stop, record and URL calls.
    /// </summary>
    [AddInBase]
    public interface IAddInStreamingServer
    {
        event EventHandler<StreamingServerExceptionEventArgs> StreamingServerException;
        event EventHandler<StreamingStateChangedEventArgs> StreamingStateChanged;
        void Init(string config, string serverIP, bool loggerFlag);
        void Init(string config, string serverIP, bool loggerFlag, string tempFolder);
        void StopById(string itemId);
        void StartById(string itemId);
        /// <summary>
        /// The two URL methods share one signature, and itemId is the same key that StopById and
        /// StartById take.
        /// </summary>
        string GetHttpStreamingUrl(string itemId, string mrl, float scale, int userPort, bool autoStartFlag);
        string GetRtpStreamingUrl(string itemId, string mrl, float scale, int userPort, bool autoStartFlag);
    }

    [AddInBase]
    public interface IAddInRecorder
    {
        void Init(string config);
        void Init(string config, bool checkSpaceFlag);
        void Init(string config, bool checkSpaceFlag, bool loggerFlag);
        /// <summary>
        /// Stop takes the itemId that Record or RecordByMP4 was given.
        /// </summary>
        void Stop(string itemId);
        void Record(string itemId, string mrl, string store, DateTime date, DateTime period, double interval);
        void Record(string itemId, string mrl, string store, DateTime date, DateTime period);
        void RecordByMP4(string itemId, string mrl, string store, DateTime date, DateTime period, double interval);
        void RecordByMP4(string itemId, string mrl, string store, DateTime date, DateTime period);
        /// <summary>
        /// period is a TimeSpan here, while Record takes period as a DateTime.
        /// </summary>
        string[] Search(string baseFolder, DateTime date, TimeSpan period, bool flagCheckData);
        event EventHandler<RecorderExceptionEventArgs> RecorderException;
        event EventHandler<StreamingStateChangedEventArgs> OnStreamingStateChanged;
    }

    /// <summary>
    /// IChangedState has no [AddInBase] because it is a view passed inside event arguments, not one
    /// that add-ins are discovered by.
    /// </summary>
    public interface IChangedState
    {
        string ItemId { get; }
        string Mrl { get; }
        StreamingServerStates State { get; }
    }
}
