/*
 * Declares a streaming server the host configures with Init, which optionally takes a temp folder.
 * The server is then addressed per itemId: both Get…StreamingUrl calls return a string for an mrl,
 * and StartById and StopById act on that item.
 */
using System;

namespace DORSAZA.HostAddInViews
{
    public interface IAddInStreamingServer
    {
        event System.EventHandler<StreamingServerExceptionEventArgs> StreamingServerException;
        event System.EventHandler<StreamingStateChangedEventArgs> StreamingStateChanged;
        void Init(string config, string serverIP, bool loggerFlag);
        void Init(string config, string serverIP, bool loggerFlag, string tempFolder);
        void StopById(string itemId);        
        void StartById(string itemId);
        string GetHttpStreamingUrl(string itemId, string mrl, float scale, int userPort, bool autoStartFlag);
        string GetRtpStreamingUrl(string itemId, string mrl, float scale, int userPort, bool autoStartFlag);
    }
}
