/*
 * Declares a recorder the host sets up with one of three Init overloads, which add a space-check
 * flag and then a logger flag. Each recording is started per itemId with Record or RecordByMP4 and
 * ended by Stop with the same itemId. Exceptions and stream state changes come back through the
 * two events.
 */
using System;

namespace DORSAZA.HostAddInViews
{
    public interface IAddInRecorder
    {
        void Init(string config);
        void Init(string config, bool checkSpaceFlag);
        void Init(string config, bool checkSpaceFlag, bool loggerFlag);

        void Stop(string itemId);
        void Record(string itemId, string mrl, string store, DateTime date, DateTime period, double interval);
        void Record(string itemId, string mrl, string store, DateTime date, DateTime period);
        void RecordByMP4(string itemId, string mrl, string store, DateTime date, DateTime period, double interval);
        void RecordByMP4(string itemId, string mrl, string store, DateTime date, DateTime period);
        string[] Search(string baseFolder, DateTime date, TimeSpan period, bool flagCheckData);
        event System.EventHandler<RecorderExceptionEventArgs> RecorderException;
        event System.EventHandler<StreamingStateChangedEventArgs> OnStreamingStateChanged;
    }
}
