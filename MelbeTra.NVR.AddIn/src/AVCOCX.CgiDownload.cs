/*
 * Exposes the media ActiveX control to the add-in host through thin wrappers. Each public method
 * passes its arguments unchanged to a get_ accessor on axAMCCtrl1 and returns that accessor's
 * integer result as is. InitializeAxControl builds the control and attaches nine of its events to
 * handler methods of this class. Each nested relay class carries an owning AVCOCX and one captured
 * event-argument object, and its Raise method turns those arguments into OcxMouseEventArgs for the
 * owner's matching handler field. The forwarding methods dereference axAMCCtrl1, so they need that
 * field assigned, as InitializeAxControl does, before they run.
 */
using System.Windows.Forms;
using DORSAZA.AddInViews;
using System.AddIn;
using AxMelbetraMediaControlLib;
using MELBETRA.NVR.AOP;



namespace MelbeTra.NVR.AddIn
{
    public partial class AVCOCX : IAMCCtrlAddIn
    {
        /// <summary>
        /// Four opaque integers are forwarded in their given order; their meaning and that of the
        /// returned code are defined by the control.
        /// </summary>
        public int CGIDownloadPBControl(int lParam1, int lParam2, int lParam3, int lParam4)
        {
            return axAMCCtrl1.get_CGIDownloadPBControl(lParam1, lParam2, lParam3, lParam4);
        }
        /// <summary>
        /// Same forwarding as CGIDownloadPBControl, with uid added as the first argument so the
        /// call names a particular stream.
        /// </summary>
        public int CGIDownloadPBExtraControl(int uid, int lParam1, int lParam2, int lParam3, int lParam4)
        {
            return axAMCCtrl1.get_CGIDownloadPBExtraControl(uid, lParam1, lParam2, lParam3, lParam4);
        }

        /// <summary>
        /// The resolution string goes through unmodified, so this wrapper checks no format and any
        /// rejection comes back in the return code.
        /// </summary>
        public int SetSwitchResolution(int uid, string resolution)
        {
            return axAMCCtrl1.get_SetSwitchResolution(uid, resolution);
        }

        public int SetSingleChannel(int uid, int channel)
        {
            return axAMCCtrl1.get_SetSingleChannel(uid, channel);
        }

        public int SetMobilePath(int uid, int mobilepath)
        {
            return axAMCCtrl1.get_SetMobilePath(uid, mobilepath);
        }

        public int SetMonitor(int uid, int flag)
        {
            return axAMCCtrl1.get_SetMonitor(uid, flag);
        }

        /// <summary>
        /// The colour arrives as three separate components rather than one packed value, and no
        /// range check is done here.
        /// </summary>
        public int SetRectRGBColor(int uid, int rcolor, int gcolor, int bcolor)
        {
            return axAMCCtrl1.get_SetRectRGBColor(uid, rcolor, gcolor, bcolor);
        }        

        /// <summary>
        /// Unlike the uid-based setters, this takes only a flag, so no stream is selected by this
        /// call.
        /// </summary>
        public int SetDrag(int flag)
        {
            return axAMCCtrl1.get_SetDrag(flag);
        }

        /// <summary>
        /// The time string and the integer position are both forwarded together for the stream
        /// named by uid.
        /// </summary>
        public int CGIDownloadPBSeek(int uid, string seektime, int seekpos)
        {
            return axAMCCtrl1.get_CGIDownloadPBSeek(uid, seektime, seekpos);
        }

        public int SetAutoFocus(int flag)
        {
            return axAMCCtrl1.get_SetAutoFocus(flag);
        }

        /// <summary>
        /// Calling this again replaces axAMCCtrl1 with a new control, and only that new instance
        /// gets the event subscriptions below.
        /// </summary>
        private void InitializeAxControl()
        {
            this.axAMCCtrl1 = new AxMelbetraMediaControlLib.AxAMCCtrl();
            // Zero padding and margin let the control fill its host area with no gap around it.
            this.axAMCCtrl1.Padding = new System.Windows.Forms.Padding(0);
            this.axAMCCtrl1.Margin = new System.Windows.Forms.Padding(0);

            // A control event left out of this list never reaches the add-in, because only these
            // nine are subscribed.
            this.axAMCCtrl1.OnOcxReady += new AxMelbetraMediaControlLib._IAMCCtrlEvents_OnOcxReadyEventHandler(this.axAMCCtrl1_OnOcxReady);
            this.axAMCCtrl1.OnMouseMove += new AxMelbetraMediaControlLib._IAMCCtrlEvents_OnMouseMoveEventHandler(this.axAMCCtrl1_OnMouseMove);
            this.axAMCCtrl1.OnLButtonDown += new AxMelbetraMediaControlLib._IAMCCtrlEvents_OnLButtonDownEventHandler(this.axAMCCtrl1_OnLButtonDown);
            this.axAMCCtrl1.OnLButtonDblClk += new AxMelbetraMediaControlLib._IAMCCtrlEvents_OnLButtonDblClkEventHandler(this.axAMCCtrl1_OnLButtonDblClk);
            this.axAMCCtrl1.OnLButtonUp += new AxMelbetraMediaControlLib._IAMCCtrlEvents_OnLButtonUpEventHandler(this.axAMCCtrl1_OnLButtonUp);
            this.axAMCCtrl1.OnMouseHover += new AxMelbetraMediaControlLib._IAMCCtrlEvents_OnMouseHoverEventHandler(this.axAMCCtrl1_OnMouseHover);
            this.axAMCCtrl1.OnRButtonDown += new AxMelbetraMediaControlLib._IAMCCtrlEvents_OnRButtonDownEventHandler(this.axAMCCtrl1_OnRButtonDown);
            this.axAMCCtrl1.OnRButtonDblClk += new AxMelbetraMediaControlLib._IAMCCtrlEvents_OnRButtonDblClkEventHandler(this.axAMCCtrl1_OnRButtonDblClk);
            this.axAMCCtrl1.OnRButtonUp += new AxMelbetraMediaControlLib._IAMCCtrlEvents_OnRButtonUpEventHandler(this.axAMCCtrl1_OnRButtonUp);
        }

        /// <summary>
        /// These three private helpers only trigger the control's own test routines and return
        /// nothing.
        /// </summary>
        private void TestLive()
        {
            axAMCCtrl1.test_live();
        }

        private void TestDownload()
        {
            axAMCCtrl1.test_download();
        }

        private void TestPlayback()
        {
            axAMCCtrl1.test_playback();
        }

        /// <summary>
        /// The unused object parameter gives each Raise method the shape of a one-argument
        /// callback, so a relay can carry the captured arguments and raise the event later.
        /// </summary>
        private sealed class RButtonUpRelay
        {
            /// <summary>
            /// OwnerControl must be set before RaiseRButtonUp runs, or the handler lookup throws.
            /// </summary>
            public AVCOCX OwnerControl;
            public AxMelbetraMediaControlLib._IAMCCtrlEvents_OnRButtonUpEvent RButtonUpArgs;

            public void RaiseRButtonUp(object state)
            {
                // With no subscriber the event is dropped silently; the sender passed on is the
                // owning AVCOCX, not the ActiveX control.
                if (OwnerControl.rButtonUpHandler != null)
                    OwnerControl.rButtonUpHandler.Invoke(OwnerControl, new OcxMouseEventArgs(RButtonUpArgs.nButton, RButtonUpArgs.fx, RButtonUpArgs.fy));
            }
        }

        private sealed class RButtonDblClkRelay
        {
            public AVCOCX OwnerControl;
            public AxMelbetraMediaControlLib._IAMCCtrlEvents_OnRButtonDblClkEvent RButtonDblClkArgs;

            public void RaiseRButtonDblClk(object state)
            {
                if (OwnerControl.rButtonDblClkHandler != null)
                    OwnerControl.rButtonDblClkHandler.Invoke(OwnerControl, new OcxMouseEventArgs(RButtonDblClkArgs.nButton, RButtonDblClkArgs.fx, RButtonDblClkArgs.fy));
            }
        }

        private sealed class RButtonDownRelay
        {
            public AVCOCX OwnerControl;
            public AxMelbetraMediaControlLib._IAMCCtrlEvents_OnRButtonDownEvent RButtonDownArgs;

            public void RaiseRButtonDown(object state)
            {
                if (OwnerControl.rButtonDownHandler != null)
                    OwnerControl.rButtonDownHandler.Invoke(OwnerControl, new OcxMouseEventArgs(RButtonDownArgs.nButton, RButtonDownArgs.fx, RButtonDownArgs.fy));
            }
        }

        private sealed class MouseHoverRelay
        {
            public AVCOCX OwnerControl;
            public AxMelbetraMediaControlLib._IAMCCtrlEvents_OnMouseHoverEvent MouseHoverArgs;

            public void RaiseMouseHover(object state)
            {
                // Hover is the only relay that passes a fourth value, nHoverCH, into
                // OcxMouseEventArgs; the others pass just button and coordinates.
                if (OwnerControl.mouseHoverHandler != null)
                    OwnerControl.mouseHoverHandler.Invoke(OwnerControl, new OcxMouseEventArgs(MouseHoverArgs.nButton, MouseHoverArgs.fx, MouseHoverArgs.fy, MouseHoverArgs.nHoverCH));
            }
        }

        private sealed class LButtonUpRelay
        {
            public AVCOCX OwnerControl;
            public AxMelbetraMediaControlLib._IAMCCtrlEvents_OnLButtonUpEvent LButtonUpArgs;

            public void RaiseLButtonUp(object state)
            {
                if (OwnerControl.lButtonUpHandler != null)
                    OwnerControl.lButtonUpHandler.Invoke(OwnerControl, new OcxMouseEventArgs(LButtonUpArgs.nButton, LButtonUpArgs.fx, LButtonUpArgs.fy));
            }
        }

        private sealed class LButtonDownRelay
        {
            public AVCOCX OwnerControl;
            public AxMelbetraMediaControlLib._IAMCCtrlEvents_OnLButtonDownEvent LButtonDownArgs;

            public void RaiseLButtonDown(object state)
            {
                if (OwnerControl.lButtonDownHandler != null)
                    OwnerControl.lButtonDownHandler.Invoke(OwnerControl, new OcxMouseEventArgs(LButtonDownArgs.nButton, LButtonDownArgs.fx, LButtonDownArgs.fy));
            }
        }

        private sealed class LButtonDblClkRelay
        {
            public AVCOCX OwnerControl;
            public AxMelbetraMediaControlLib._IAMCCtrlEvents_OnLButtonDblClkEvent LButtonDblClkArgs;

            public void RaiseLButtonDblClk(object state)
            {
                if (OwnerControl.lButtonDblClkHandler != null)
                    OwnerControl.lButtonDblClkHandler.Invoke(OwnerControl, new OcxMouseEventArgs(LButtonDblClkArgs.nButton, LButtonDblClkArgs.fx, LButtonDblClkArgs.fy));
            }
        }

        private sealed class MouseMoveRelay
        {
            public AVCOCX OwnerControl;
            public AxMelbetraMediaControlLib._IAMCCtrlEvents_OnMouseMoveEvent MouseMoveArgs;

            public void RaiseMouseMove(object state)
            {
                // As in the other relays, nButton, fx and fy are copied through without scaling or
                // conversion.
                if (OwnerControl.mouseMoveHandler != null)
                    OwnerControl.mouseMoveHandler.Invoke(OwnerControl, new OcxMouseEventArgs(MouseMoveArgs.nButton, MouseMoveArgs.fx, MouseMoveArgs.fy));
            }
        }
    }
}
