/*
 * Forwards per-channel and control-wide viewer settings to the hosted ActiveX control axAMCCtrl1,
 * passing each argument through unchanged and returning the control's integer result as is. The
 * get_ calls are how interop exposes the control's parameterized properties, so each method reads
 * one property with its arguments and shares no state beyond the control.
 */
using System.Windows.Forms;
using System.AddIn;
using MELBETRA.NVR.AOP;
using AxMelbetraMediaControlLib;
using DORSAZA.AddInViews;
using MelbeTra.NVR.AddIn.Util;

namespace MelbeTra.NVR.AddIn
{
    public partial class AVCOCX : IAMCCtrlAddIn
    {
        public int AudioOutOn(int uid)
        {
            return axAMCCtrl1.get_AudioOutOn(uid);
        }

        public int AudioOutOff(int uid)
        {
            return axAMCCtrl1.get_AudioOutOff(uid);
        }

        public int DecodeOn(int uid)
        {
            return axAMCCtrl1.get_DecodeOn(uid);
        }

        public int DecodeOff(int uid)
        {
            return axAMCCtrl1.get_DecodeOff(uid);
        }

        public int PTZOn(int uid)
        {
            return axAMCCtrl1.get_PTZOn(uid);
        }

        public int PTZOff(int uid)
        {
            return axAMCCtrl1.get_PTZOff(uid);
        }

        /// <summary>
        /// Takes no uid, so the setting applies to the whole control rather than one channel.
        /// </summary>
        public int SetTransferMethod(string transferMethod)
        {
            return axAMCCtrl1.get_SetTransferMethod(transferMethod);
        }

        public int DownloadFilePath(string filepath)
        {
            return axAMCCtrl1.get_DownloadFilePath(filepath);
        }

        /// <summary>
        /// isFlip is an int rather than a bool and is not range-checked here; the control decides
        /// which values it accepts.
        /// </summary>
        public int SetFlip(int uid, int isFlip)
        {
            return axAMCCtrl1.get_SetFlip(uid, isFlip);
        }

        public int InitDeviceCmd(int uid, string info)
        {
            return axAMCCtrl1.get_InitDeviceCmd(uid, info);
        }

        public int SetResizeResolution(int uid, int isResize)
        {
            return axAMCCtrl1.get_SetResizeResolution(uid, isResize);
        }

        public int SetPlusMinusChannel(int uid, int action)
        {
            return axAMCCtrl1.get_SetPlusMinusChannel(uid, action);
        }

        /// <summary>
        /// action and isSequence are passed through unvalidated, so their meaning rests entirely on
        /// the control.
        /// </summary>
        public int SetSequence(int uid, int action, int isSequence)
        {
            return axAMCCtrl1.get_SetSequence(uid, action, isSequence);
        }

        public int SetFocusRectFlag(int flag)
        {
            return axAMCCtrl1.get_SetFocusRectFlag(flag);
        }

        public int SetAudioChannel(int channel)
        {
            return 0;
        }

        /// <summary>
        /// Like SetFocusRectFlag, this takes no uid and so affects the whole control.
        /// </summary>
        public int SetOverlayFlag(int flag)
        {
            return axAMCCtrl1.get_SetOverlayFlag(flag);
        }
    }
}
