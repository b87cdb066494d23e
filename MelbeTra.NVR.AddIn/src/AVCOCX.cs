/*
 * Wraps the AxAMCCtrl ActiveX media control as an add-in view. The constructor builds the control
 * and subscribes its callbacks through the application dispatcher, GetControl hands the control
 * out, and ReleaseOCX closes and disposes it. Mouse callbacks are not raised inline: each one is
 * packed with this instance into a relay object whose raise method runs on a thread-pool thread.
 * The live-info, event-info and ready callbacks instead run synchronously under syncRoot, so only
 * one of them executes at a time, and any exception they hit is only written to the debug output.
 */
using System;
using System.AddIn;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using AxMelbetraMediaControlLib;
using DORSAZA.AddInViews;
using System.Diagnostics;
using MELBETRA.NVR.AOP;
namespace MelbeTra.NVR.AddIn
{
    public partial class AVCOCX : DORSAZA.AddInViews.IAMCCtrlAddIn
    {
        #region Events
        /// <summary>
        /// Each accessor adds or removes the delegate while holding the lock on this instance, so
        /// concurrent subscriptions from different threads cannot lose an update to the handler
        /// field.
        /// </summary>
        public event EventHandler<DORSAZA.AddInViews.MouseEventArgs> OnMouseHover
        {
            add { lock (this) { mouseHoverHandler += value; } }
            remove { lock (this) { mouseHoverHandler -= value; } }
        }
        public event EventHandler<DORSAZA.AddInViews.MouseEventArgs> OnRButtonDown
        {
            add { lock (this) { rButtonDownHandler += value; } }
            remove { lock (this) { rButtonDownHandler -= value; } }
        }
        public event EventHandler<DORSAZA.AddInViews.MouseEventArgs> OnRButtonDblClk
        {
            add { lock (this) { rButtonDblClkHandler += value; } }
            remove { lock (this) { rButtonDblClkHandler -= value; } }
        }
        public event EventHandler<DORSAZA.AddInViews.MouseEventArgs> OnRButtonUp
        {
            add { lock (this) { rButtonUpHandler += value; } }
            remove { lock (this) { rButtonUpHandler -= value; } }
        }
        #endregion

        /// <summary>
        /// The ready event uses the same locking pattern, and its handler is invoked from
        /// axAMCCtrl1_OnOcxReady with the status the control reports.
        /// </summary>
        public event EventHandler<DORSAZA.AddInViews.OcxReadyEventArgs> OnOcxReady
        {
            add { lock (this) { ocxReadyHandler += value; } }
            remove { lock (this) { ocxReadyHandler -= value; } }
        }

        /// <summary>
        /// Sets up the shared state first, then hands creation and wiring of the ActiveX control to
        /// the current dispatcher, so GetControl returns null until that work item has executed.
        /// </summary>
        public AVCOCX()
        {
            liveInfoList = new Dictionary<string, StringBuilder>(16);
            syncRoot = new object();
            appDispatcher = AppDispatcher.Current;
            // Control construction, zero padding and margin, and subscription of all eleven
            // callbacks happen together inside this one work item.
            appDispatcher.DoWork(new Worker((() => {
                this.axAMCCtrl1 = new AxMelbetraMediaControlLib.AxAMCCtrl();
                this.axAMCCtrl1.Padding = new System.Windows.Forms.Padding(0);
                this.axAMCCtrl1.Margin = new System.Windows.Forms.Padding(0);

                this.axAMCCtrl1.OnOcxReady += new AxMelbetraMediaControlLib._IAMCCtrlEvents_OnOcxReadyEventHandler(this.axAMCCtrl1_OnOcxReady);
                this.axAMCCtrl1.OnMouseMove += new AxMelbetraMediaControlLib._IAMCCtrlEvents_OnMouseMoveEventHandler(this.axAMCCtrl1_OnMouseMove);
                this.axAMCCtrl1.OnLButtonDown += new AxMelbetraMediaControlLib._IAMCCtrlEvents_OnLButtonDownEventHandler(this.axAMCCtrl1_OnLButtonDown);
                this.axAMCCtrl1.OnLButtonDblClk += new AxMelbetraMediaControlLib._IAMCCtrlEvents_OnLButtonDblClkEventHandler(this.axAMCCtrl1_OnLButtonDblClk);
                this.axAMCCtrl1.OnLButtonUp += new AxMelbetraMediaControlLib._IAMCCtrlEvents_OnLButtonUpEventHandler(this.axAMCCtrl1_OnLButtonUp);

                this.axAMCCtrl1.OnMouseHover += new AxMelbetraMediaControlLib._IAMCCtrlEvents_OnMouseHoverEventHandler(this.axAMCCtrl1_OnMouseHover);
                this.axAMCCtrl1.OnRButtonDown += new AxMelbetraMediaControlLib._IAMCCtrlEvents_OnRButtonDownEventHandler(this.axAMCCtrl1_OnRButtonDown);
                this.axAMCCtrl1.OnRButtonDblClk += new AxMelbetraMediaControlLib._IAMCCtrlEvents_OnRButtonDblClkEventHandler(this.axAMCCtrl1_OnRButtonDblClk);
                this.axAMCCtrl1.OnRButtonUp += new AxMelbetraMediaControlLib._IAMCCtrlEvents_OnRButtonUpEventHandler(this.axAMCCtrl1_OnRButtonUp);
                this.axAMCCtrl1.OnLiveInfo += new AxMelbetraMediaControlLib._IAMCCtrlEvents_OnLiveInfoEventHandler(this.axAMCCtrl1_OnLiveInfo);
                this.axAMCCtrl1.OnEventInfo += new AxMelbetraMediaControlLib._IAMCCtrlEvents_OnEventInfoEventHandler(this.axAMCCtrl1_OnEventInfo);
            })));
        }

        /// <summary>
        /// A fresh relay object carries the arguments and this instance to a thread-pool thread, so
        /// the ActiveX callback returns at once; because pool work items can run concurrently,
        /// subscribers may see a down and an up from one click out of order.
        /// </summary>
        private void axAMCCtrl1_OnRButtonUp(object sender, AxMelbetraMediaControlLib._IAMCCtrlEvents_OnRButtonUpEvent e) {
            ThreadPool.QueueUserWorkItem(new RButtonUpRelay { RButtonUpArgs = e, OwnerControl = this }.RaiseRButtonUp, null);
        }

        private void axAMCCtrl1_OnRButtonDblClk(object sender, AxMelbetraMediaControlLib._IAMCCtrlEvents_OnRButtonDblClkEvent e) {
            ThreadPool.QueueUserWorkItem(new RButtonDblClkRelay { RButtonDblClkArgs = e, OwnerControl = this }.RaiseRButtonDblClk, null);
        }

        private void axAMCCtrl1_OnRButtonDown(object sender, AxMelbetraMediaControlLib._IAMCCtrlEvents_OnRButtonDownEvent e) {
            ThreadPool.QueueUserWorkItem(new RButtonDownRelay { RButtonDownArgs = e, OwnerControl = this }.RaiseRButtonDown, null);
        }

        private void axAMCCtrl1_OnMouseHover(object sender, AxMelbetraMediaControlLib._IAMCCtrlEvents_OnMouseHoverEvent e) {
            ThreadPool.QueueUserWorkItem(new MouseHoverRelay { MouseHoverArgs = e, OwnerControl = this }.RaiseMouseHover, null);
        }

        private void axAMCCtrl1_OnLButtonUp(object sender, AxMelbetraMediaControlLib._IAMCCtrlEvents_OnLButtonUpEvent e) {
            ThreadPool.QueueUserWorkItem(new LButtonUpRelay { LButtonUpArgs = e, OwnerControl = this }.RaiseLButtonUp, null);
        }

        private void axAMCCtrl1_OnLButtonDown(object sender, AxMelbetraMediaControlLib._IAMCCtrlEvents_OnLButtonDownEvent e) {
            ThreadPool.QueueUserWorkItem(new LButtonDownRelay { LButtonDownArgs = e, OwnerControl = this }.RaiseLButtonDown, null);
        }

        private void axAMCCtrl1_OnLButtonDblClk(object sender, AxMelbetraMediaControlLib._IAMCCtrlEvents_OnLButtonDblClkEvent e) {
            ThreadPool.QueueUserWorkItem(new LButtonDblClkRelay { LButtonDblClkArgs = e, OwnerControl = this }.RaiseLButtonDblClk, null);
        }

        /// <summary>
        /// Mouse moves take the same queued path, so a burst of moves becomes one pool work item
        /// per move.
        /// </summary>
        private void axAMCCtrl1_OnMouseMove(object sender, AxMelbetraMediaControlLib._IAMCCtrlEvents_OnMouseMoveEvent e) {
            ThreadPool.QueueUserWorkItem(new MouseMoveRelay { MouseMoveArgs = e, OwnerControl = this }.RaiseMouseMove, null);
        }

        /// <summary>
        /// Closes live viewing first and then disposes the control; a second call after the field
        /// is cleared does nothing.
        /// </summary>
        public void ReleaseOCX()
        {
            try
            {
                // Any exception from LiveClose is swallowed by the empty catch so that the finally
                // block still disposes the control.
                if (this.axAMCCtrl1 != null)
                    this.LiveClose(0);
            }
            catch { }
            finally {
                // Clearing the field after Dispose prevents a second disposal and makes GetControl
                // return null afterwards.
                if(this.axAMCCtrl1!=null){
                   this.axAMCCtrl1.Dispose();
                   this.axAMCCtrl1 = null;
                }
            }
        }

        /// <summary>
        /// Holds syncRoot for the whole callback, including the subscriber call, so a slow
        /// subscriber also delays the ready and event-info callbacks.
        /// </summary>
        private void axAMCCtrl1_OnLiveInfo(object sender, AxMelbetraMediaControlLib._IAMCCtrlEvents_OnLiveInfoEvent e) {
            lock (syncRoot) {
                try {
                #region	Verify Arguments
                // With no subscriber the callback exits before any checks or logging.
                if(liveInfoHandler==null)
                return;
                #endregion
                #region Verify Info
                if (e == null)
                    return;
                #region
                // Null and empty strings are dropped, while a whitespace-only string passes this
                // check and reaches subscribers as an empty string after Trim.
                if (string.IsNullOrEmpty(e.info))
                    return;
                #endregion
                #endregion
                Debug.WriteLine(string.Format("OnLiveInfo UId={0}, EventInfo={1}", e.uid, e.info));
                // Trim strips the surrounding whitespace, so info "  ABC \r\n" arrives as "ABC"
                // together with the unchanged uid.
                liveInfoHandler(this, new InfoEventArgs(e.uid, e.info.Trim()));
                }
                catch (Exception ex)
                {
                    // Subscriber exceptions end here, logged as message and stack trace, and are
                    // not passed back to the ActiveX control.
                    Debug.WriteLine("OnLiveInfo Error:" + ex.Message);
                    Debug.WriteLine("OnLiveInfo Error:" + ex.StackTrace);   
                }
            }
        }

        /// <summary>
        /// A null argument is ignored; otherwise the status is logged even when no one subscribes,
        /// then forwarded unchanged in an OcxReadyEventArgs.
        /// </summary>
        private void axAMCCtrl1_OnOcxReady(object sender, AxMelbetraMediaControlLib._IAMCCtrlEvents_OnOcxReadyEvent e) {
            lock (syncRoot) {
            try {
            #region Verify Info
            if (e == null)
                return;
            #endregion            
            Debug.WriteLine(string.Format("OcxStatus={0}", e.status));
            if(ocxReadyHandler!=null)
            ocxReadyHandler(this, new OcxReadyEventArgs(e.status));  
            }
            catch (Exception ex)
            {
                Debug.WriteLine("OnOcxReady Error:" + ex.Message);
                Debug.WriteLine("OnOcxReady Error:" + ex.StackTrace);   
            }
            }//end lock
        }

        /// <summary>
        /// Same locking and error handling as the live-info path, but an empty info string is not
        /// filtered out and is forwarded as an empty string after Trim.
        /// </summary>
        private void axAMCCtrl1_OnEventInfo(object sender, AxMelbetraMediaControlLib._IAMCCtrlEvents_OnEventInfoEvent e) {
            lock (syncRoot) {
                try{
                #region	Verify Arguments
                if(eventInfoHandler==null)
                return;
                #endregion
                #region Verify Info
                if (e == null)
                    return;
                Debug.WriteLine(string.Format("OnEventInfo UId={0}, EventInfo={1}", e.uid, e.info));
                eventInfoHandler(this, new InfoEventArgs(e.uid, e.info.Trim()));
                }
                catch (Exception ex)
                {
                    Debug.WriteLine("OnEventInfo Error:" + ex.Message);
                    Debug.WriteLine("OnEventInfo Error:" + ex.StackTrace);
                }
            }//end lock
            #endregion
        }

        /// <summary>
        /// Returns the hosted control for the caller to place in a form; it is null before the
        /// constructor's work item runs and after ReleaseOCX.
        /// </summary>
        public Control GetControl()
        {
            return this.axAMCCtrl1;
        }
    }
}
