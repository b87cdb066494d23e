/*
 * Exposes an ActiveX media control, axAMCCtrl1, through the IAMCCtrlAddIn add-in interface. The
 * three test methods do not call the control directly; each wraps its call in a Worker and hands
 * it to appDispatcher. The properties and SetResolution call axAMCCtrl1 straight away on the
 * caller's thread. AudioChannel and GetControl return without touching the control.
 */
using System;
using System.AddIn;
using System.Windows.Forms;

using DORSAZA.AddInViews;
using AxMelbetraMediaControlLib;
using PostSharp.Aspects;



namespace MelbeTra.NVR.AddIn
{
    public partial class AVCOCX : IAMCCtrlAddIn
    {
        /// <summary>
        /// Throws NotSupportedException for every index, so callers cannot get a control from this
        /// add-in.
        /// </summary>
        public Control GetControl(int idx)
        {
            throw new NotSupportedException();
        }

        public void test_live()
        {
            // The control call runs whenever appDispatcher runs the Worker, not at the point
            // test_live returns.
            appDispatcher.DoWork(new Worker(() =>
            {
                axAMCCtrl1.test_live();
            }));
        }
        public void test_download()
        {
            appDispatcher.DoWork(new Worker(() =>
            {
                axAMCCtrl1.test_download();
            }));
        }
        public void test_playback()
        {
            appDispatcher.DoWork(new Worker(() =>
            {
                axAMCCtrl1.test_playback();
            }));
        }

        public int ChannelCount
        {
            get
            {
                return axAMCCtrl1.GetChannelCount;
            }
        }

        public string SysDateTime
        {
            get
            {
                return axAMCCtrl1.GetSysDateTime;
            }
        }

        public string Version
        {
            get
            {
                return axAMCCtrl1.GetVersion;
            }
        }

        public string FirmwareVer
        {
            get
            {
                return axAMCCtrl1.GetFirmwareVer;
            }
        }

        public int AudioChannel
        {
            get
            {
                // Always reports 0; the control is not queried.
                return 0;
            }
        }

        public int SetResolution(string resolution)
        {
            // Passes the resolution string through and returns the control's integer result
            // unchanged.
            return axAMCCtrl1.get_SetResolution(resolution);
        }

        public int AlarmInput
        {
            get
            {
                return axAMCCtrl1.GetAlarmInput;
            }
        }

        public string FileDuration
        {
            get
            {
                return axAMCCtrl1.GetFileDuration;
            }
        }

        public string LiveInfo
        {
            get
            {
                return axAMCCtrl1.GetLiveInfo;
            }
        }

        public int FocusChannel
        {
            get
            {
                return axAMCCtrl1.GetFocusChannel;
            }
        }

        public string Action
        {
            get
            {
                // Action is the only read-write member here; both accessors pass straight through
                // to the control.
                return axAMCCtrl1.Action;
            }
            set
            {
                axAMCCtrl1.Action = value;
            }
        }
    }
}
