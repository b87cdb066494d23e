/*
 * Exposes live viewing, playback, download, snapshot, audio and device-command operations by
 * passing every argument unchanged to the axAMCCtrl1 control and returning its result. Every
 * public method carries the ErrorAspect and TraceAspect attributes. Only LiveOpen adds its own
 * handling: it writes debug lines before and after the call, and it catches any exception so that
 * it returns -1 instead of throwing. LiveClose writes a single start line before forwarding.
 */
using System;
using System.AddIn;
using System.Windows.Forms;
using System.Diagnostics;
using DORSAZA.AddInViews;
using System.Windows;
using MELBETRA.NVR.AOP;

namespace MelbeTra.NVR.AddIn
{
    public partial class AVCOCX : IAMCCtrlAddIn
    {
        [ErrorAspect, TraceAspect]
        public int SetAutoRelogin(int uid, int count, int milliseconds)
        {
            return axAMCCtrl1.SetAutoRelogin(uid, count, milliseconds);
        }

        [ErrorAspect, TraceAspect]
        public string GetServerConfig(string userInfo, string cgiInfo)
        {
            return axAMCCtrl1.GetServerConfig(userInfo, cgiInfo);
        }

        [ErrorAspect, TraceAspect]
        public int LiveOpen(int uid, string ip, int port, string uname, string upassword)
        {
            // Starts at -1 and is overwritten only when the control call returns, so -1 reaches
            // the caller only if that call throws.
            int returnCode = -1;
            try
            {
                // The password appears as the literal *** in every log line of this method, while
                // uid, address, port and user name are written as passed.
                Debug.WriteLine(string.Format("LiveOpen Start:{0},{1},{2},{3},{4}", uid, ip, port, uname, "***"));
                returnCode = axAMCCtrl1.LiveOpen(uid, ip, port, uname, upassword);
                Debug.WriteLine(string.Format("LiveOpen End:{0},{1},{2},{3},{4}", uid, ip, port, uname, "***"));
            }
            catch (Exception e)
            {
                // The exception is logged and not rethrown, so callers see only the -1 code, not
                // the message or the stack trace.
                Debug.WriteLine(string.Format("LiveOpen Exception:{0},{1},{2},{3},{4}", uid, ip, port, uname, "***"));
                Debug.WriteLine(string.Format("LiveOpen Exception:{0}", e.Message));
                Debug.WriteLine(string.Format("LiveOpen Exception:{0}", e.StackTrace));
                // Inner exception details are written only when one is attached; without this
                // check, reading its Message would throw inside the catch block.
                if (e.InnerException != null)
                {
                    Debug.WriteLine(string.Format("LiveOpen Inner Exception:{0}", e.InnerException.Message));
                    Debug.WriteLine(string.Format("LiveOpen Inner Exception:{0}", e.InnerException.StackTrace));
                }
            }
            return returnCode;
        }

        [ErrorAspect, TraceAspect]
        public int LiveClose(int uid)
        {
            // Only a start line is logged here; the close result goes straight back to the caller
            // with no matching end line.
            Debug.WriteLine(string.Format("LiveClose Starting:{0}", uid));
            return axAMCCtrl1.LiveClose(uid);
        }

        [ErrorAspect, TraceAspect]
        public int SetDeviceCmd(int uid, int cmd)
        {
            return axAMCCtrl1.SetDeviceCmd(uid, cmd);
        }

        [ErrorAspect, TraceAspect]
        public int DownloadPBOpen(string dVRPB_Username, string dVRPB_Password, string dVRPB_IPAddr, int dVRPB_Port, int dVRPB_Channel, int dVRPB_HddNum, string dVRPB_StartDateTime, string dVRPB_EndDateTime, int dVRPB_IsDisplay)
        {
            // Credentials, address, channel, disk number and the date range strings are passed
            // through without any checks or logging.
            return axAMCCtrl1.DownloadPBOpen(dVRPB_Username, dVRPB_Password, dVRPB_IPAddr, dVRPB_Port, dVRPB_Channel, dVRPB_HddNum, dVRPB_StartDateTime, dVRPB_EndDateTime, dVRPB_IsDisplay);
        }

        [ErrorAspect, TraceAspect]
        public int DownloadPBClose(int reserve)
        {
            return axAMCCtrl1.DownloadPBClose(reserve);
        }

        [ErrorAspect, TraceAspect]
        public int PlaybackOpen(int uid, string filepath)
        {
            return axAMCCtrl1.PlaybackOpen(uid, filepath);
        }

        [ErrorAspect, TraceAspect]
        public int PlaybackClose(int uid)
        {
            return axAMCCtrl1.PlaybackClose(uid);
        }

        [ErrorAspect, TraceAspect]
        public int PlaybackControl(int uid, int playControl, int playDirection, int playSpeed)
        {
            return axAMCCtrl1.PlaybackControl(uid, playControl, playDirection, playSpeed);
        }

        [ErrorAspect, TraceAspect]
        public int SaveCurrentImage(string filepath, int nFormat)
        {
            return axAMCCtrl1.SaveCurrentImage(filepath, nFormat);
        }

        [ErrorAspect, TraceAspect]
        public int AudioOn(int uid)
        {
            return axAMCCtrl1.AudioOn(uid);
        }

        [ErrorAspect, TraceAspect]
        public int AudioOff(int uid)
        {
            return axAMCCtrl1.AudioOff(uid);
        }

        [ErrorAspect, TraceAspect]
        public int DvrPBOpen(int uid, string search)
        {
            return axAMCCtrl1.DvrPBOpen(uid, search);
        }

        [ErrorAspect, TraceAspect]
        public int DvrPBClose(int uid)
        {
            return axAMCCtrl1.DvrPBClose(uid);
        }
    }
}
