/*
 * Forwards motion-detection, recording, stream-format, addressing and CGI playback-download
 * requests from the add-in interface to the hosted axAMCCtrl1 control, and returns the control's
 * integer result unchanged. Most of the control's members are parameterized properties reached
 * through get_ accessors, so reading one is the action itself. Every catch block rethrows with a
 * bare throw, so any exception from the control reaches the caller with its original stack trace.
 * Live and playback open and close are not served here and always raise NotSupportedException.
 */
using MELBETRA.NVR.AOP.AvCocx;
using System;
using System.AddIn;
using System.AddIn.Pipeline;
using System.Windows.Forms;
using DORSAZA.AddInViews;
using Common.Logging;
using log4net.Core;
using log4net;

namespace MelbeTra.NVR.AddIn
{
    public partial class AVCOCX : IAMCCtrlAddIn
    {
        [AvCocxAspect]
        public int SetMotDetChannel(int channel)
        {
            try
            {
                // The control's integer comes back as-is, with no status check or translation
                // here, so callers must interpret it themselves.
                return axAMCCtrl1.get_SetMotDetChannel(channel);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        [AvCocxAspect]
        public int SetMotDetInfo(string motInfo)
        {
            try
            {
                return axAMCCtrl1.get_SetMotDetInfo(motInfo);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        [AvCocxAspect]
        public int RecordOn(int uid, string filepath)
        {
            try
            {
                // Neither uid nor filepath is checked before the call, so empty or null values go
                // straight to the control.
                return axAMCCtrl1.get_RecordOn(uid, filepath);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        [AvCocxAspect]
        public int RecordOff(int uid)
        {
            try
            {
                // Only the uid is passed, so callers must reuse the uid they gave to RecordOn; the
                // file path is not repeated.
                return axAMCCtrl1.get_RecordOff(uid);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        [AvCocxAspect]
        public int SetStreamFormat(string streamFormat)
        {
            try
            {
                // The format string is forwarded untouched; any parsing or rejection of it happens
                // inside the control.
                return axAMCCtrl1.get_SetStreamFormat(streamFormat);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        [AvCocxAspect]
        public int LiveOpen(int ctlId, int uid, string ip, int port, string uname, string upassword)
        {
            try
            {
                // The throw sits inside try, so the catch below catches this NotSupportedException
                // and rethrows it, and callers still see it unchanged.
                throw new NotSupportedException();
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        [AvCocxAspect]
        public int LiveClose(int ctlId, int uid)
        {
            try
            {
                // Always raises NotSupportedException, so a live view cannot be closed through
                // this add-in.
                throw new NotSupportedException();
            }
            catch (Exception ex)
            {
                throw;
            }
        }


        [AvCocxAspect]
        public int PlaybackOpen(int ctlId, int uid, string filepath)
        {
            try
            {
                // Playback from a file is not available here; every call ends in
                // NotSupportedException regardless of the arguments.
                throw new NotSupportedException();
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        [AvCocxAspect]
        public int PlaybackClose(int ctlId, int uid)
        {
            try
            {
                throw new NotSupportedException();
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        [AvCocxAspect]
        public int SetStreamFormatMode(int uid, string ip, int port, string uname, string upassword, int streamformatmode)
        {
            try
            {
                // All six arguments are forwarded in parameter order, including the password as a
                // plain string.
                return axAMCCtrl1.get_SetStreamFormatMode(uid, ip, port, uname, upassword, streamformatmode);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        [AvCocxAspect]
        public int SetOCXId(int ocxUId)
        {
            try
            {
                // The interface name SetOCXId maps to the control member get_SetOCXID, which
                // differs only in the casing of the last letters.
                return axAMCCtrl1.get_SetOCXID(ocxUId);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        [AvCocxAspect]
        public int SetIPPort(int devicekind, string ip, int port)
        {
            try
            {
                return axAMCCtrl1.get_SetIPPort(devicekind, ip, port);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        [AvCocxAspect]
        public int SetAVHChannel(int uId, int avhChannel)
        {
            try
            {
                return axAMCCtrl1.get_SetAVHChannel(uId, avhChannel);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        [AvCocxAspect]
        public int CreateRelayServer()
        {
            try
            {
                // Unlike the other methods, this reads a property that takes no arguments, so
                // creating the relay server needs no input and returns the control's integer.
                return axAMCCtrl1.CreateRelayServer;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        [AvCocxAspect]
        public int CGIDownloadPBOpen(int uid, string DVRPB_Username,
                                        string DVRPB_Password,
                                        string DVRPB_IPAddr,
                                        int DVRPB_Port,
                                        int DVRPB_Channel,
                                        int DVRPB_HddNum,
                                        string DVRPB_StartDateTime,
                                        string DVRPB_EndDateTime,
                                        int DVRPB_IsDisplay)
        {
            try
            {
                // Ten arguments are forwarded by position; the start and end times are strings
                // whose format is left to the control.
                return axAMCCtrl1.get_CGIDownloadPBOpen(uid,DVRPB_Username,DVRPB_Password,DVRPB_IPAddr,DVRPB_Port,DVRPB_Channel,
                                                                        DVRPB_HddNum,DVRPB_StartDateTime,DVRPB_EndDateTime,DVRPB_IsDisplay);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        [AvCocxAspect]
        public int CGIDownloadPBClose(int uid)
        {
            try
            {
                // Only the uid is passed, so it must match the uid given to CGIDownloadPBOpen.
                return axAMCCtrl1.get_CGIDownloadPBClose(uid);
            }
            catch (Exception ex)
            {
                throw;
            }
        }
    }
}
