using System;
using System.Text;
namespace MelbeTra.NVR.AddIn
{
    using System.Windows.Forms;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.AddIn;
    using DORSAZA.AddInViews;
    using VideoLan;
    using Amib.Threading;
    using log4net;
    using System.Timers;
    using MelbeTra.NVR.AddIn.Util;

    public partial class UserVLCControl : UserControl, IAddInPlayer
    {
        #region Windows Components
        private System.ComponentModel.IContainer components = null;
        [DllImport("Imm32.dll")]
        private static extern System.IntPtr ImmAssociateContext(System.IntPtr hWnd, System.IntPtr hIMC);

        [DllImport("user32", SetLastError = true)]
        private static extern int BroadcastSystemMessage(UserVLCControl.MessageBroadcastFlags flags, ref UserVLCControl.MessageBroadcastRecipients lpInfo, uint Msg, System.IntPtr wParam, System.IntPtr lParam);

        [Flags]
        private enum MessageBroadcastRecipients : uint
        {
            BSM_ALLCOMPONENTS = 0x00000000,
            BSM_VXDS = 0x00000001,
            BSM_NETDRIVER = 0x00000002,
            BSM_INSTALLABLEDRIVERS = 0x00000004,
            BSM_APPLICATIONS = 0x00000008,
            BSM_ALLDESKTOPS = 0x00000010,
        }

        [Flags]
        private enum MessageBroadcastFlags : uint
        {
            BSF_QUERY = 0x00000001,
            BSF_IGNORECURRENTTASK = 0x00000002,
            BSF_FLUSHDISK = 0x00000004,
            BSF_NOHANG = 0x00000008,
            BSF_POSTMESSAGE = 0x00000010,
            BSF_FORCEIFHUNG = 0x00000020,
            BSF_NOTIMEOUTIFNOTHUNG = 0x00000040,
            BSF_ALLOWSFW = 0x00000080,
            BSF_SENDNOTIFYMESSAGE = 0x00000100,
            BSF_RETURNHDESK = 0x00000200,
            BSF_LUID = 0x00000400,
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // UserVLCControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.DoubleBuffered = true;
            this.ForeColor = System.Drawing.Color.White;
            this.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.Name = "UserVLCControl";
            this.Size = new System.Drawing.Size(410, 293);
            this.Load += new System.EventHandler(this.UserVLCControl_Load);
            this.ResumeLayout(false);
        }
        #endregion
    }

}

namespace MelbeTra.NVR.AddIn
{
    using System;
    using System.Windows.Forms;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.AddIn;
    using System.Diagnostics;
    using System.Threading;
    using System.Timers;
    using DORSAZA.AddInViews;
    using VideoLan;
    using Amib.Threading;
    
    public partial class UserVLCControl
    {
        private const int WS_CLIPSIBLINGS = 0x04000000;
        private const int WS_CLIPCHILDREN = 0x02000000;

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams createParams = base.CreateParams;
                createParams.Style &= ~WS_CLIPSIBLINGS;
                createParams.Style &= ~WS_CLIPCHILDREN;
                return createParams;
            }
        }



        private void ParentForm_FormClosing(object sender, FormClosingEventArgs e)
        {
        }


        /// <summary>
        /// Change the value of Title.
        /// </summary>
        public String Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
            }
        }

        /// <summary>
        /// 取得控制器.
        /// </summary>
        /// <returns></returns>
        public Control GetControl()
        {
            return this;
        }


        #region Player Attribute
        /// <summary>
        /// VideoFile Play.( PlayMode = Normal )
        /// </summary>
        public void Play()
        {
            stp.QueueWorkItem(new WorkItemCallback(delegate(object state)
            {
                Worker w = null;
                try
                {
                    this.vlcState = VlcState.NothingSpecial;
                    this.CurrentVideoPosition = 0;
                    if (IsPlayerEnabled())
                    {
                        Debug.WriteLine("UserVLCControl before Execute Play Command");
                        log.Debug("UserVLCControl before Execute Play Command");
                        ad.DoWork(w ?? (w = new Worker(delegate()
                        {
                            try
                            {
                                VlcPlayer.Play();
                            }
                            catch (Exception e)
                            {
                                Debug.WriteLine(e.Message);
                                Debug.WriteLine(e.StackTrace);
                                log.Error("Play", e);
                            }
                        })));
                        this.flagProcessStop = false;
                        Debug.WriteLine("UserVLCControl after Execute Play Command");
                        log.Debug("UserVLCControl after Execute Play Command");
                    }
                }
                catch (Exception e)
                {
                    Debug.WriteLine(e.Message);
                    Debug.WriteLine(e.StackTrace);
                    log.Error("Play", e);
                }
                return null;
            }), null);

        }


        /// <summary>
        /// VideoFile Play.( PlayMode = Normal )
        /// </summary>
        /// <param name="mrlList"></param>
        public void Play(String[] mrlList, String[] options,bool flagAutoPlay,bool flagPS)
        {
            this.videoLength = -1;
            this.CurrentVideoPosition = -1;
            lock (syncRoot)
            {
                foreach (String mrl in mrlList)
                {
                    if (mrl.ToLower().IndexOf("rtsp") < 0 && mrl.ToLower().IndexOf("http") < 0)
                    {
                        this.videoLength = MelbeTra.NVR.AddIn.Util.Helper.CheckVideoFile(mrl);
                        if (this.videoLength <= -1 && flagPS)
                        {
                            this.videoLength = -1;
                            return;
                        }
                        break;
                    }
                }
            }
            stp.QueueWorkItem(new WorkItemCallback(delegate(object state)
            {
                try
                {
                    InitVLC();
                    this._flagPS = flagPS;
                    foreach (String mrl in mrlList)
                    {
                        log.InfoFormat("MRL={0}", mrl);
                        if (mrl.ToLower().IndexOf("rtsp") < 0 && mrl.ToLower().IndexOf("http") < 0)
                        {
                            this.videoLength = MelbeTra.NVR.AddIn.Util.Helper.CheckVideoFile(mrl);
                            if (this.videoLength <= -1)
                            {
                                if (flagPS)
                                {
                                    this.videoLength = -1;
                                    throw new ArgumentException(String.Format("UserVLCControl The video file {0} is not available", mrl));
                                }
                            }
                        }
                        this.desc = Vlc.NewMedia(mrl);
                        Boolean flagTitle = false;
                        foreach (String option in options)
                        {
                            this.desc.AddOption(option);
                            if (option.ToLower().IndexOf("video-title-position") > 0)
                                flagTitle = true;
                        }
                        if (!flagTitle)
                            this.desc.AddOption("video-title-position=9");

                        this.desc.AddOption(String.Format(":no-autoscale"));
                        this.desc.AddOption(String.Format(":scale=10"));
                        this.desc.AddOption(String.Format(":align=0"));
                        this.desc.AddOption(String.Format(":crop=4:3"));
                        this.desc.AddOption(String.Format(":no-video-deco"));
                        this.desc.AddOption(String.Format(":access={0}", MelbeTra.NVR.AddIn.Util.Helper.GetAccessModule(mrl)));
                        this.VlcPlayer.Load(this.desc);
                        this.desc.Dispose();

                        if (String.IsNullOrEmpty(this.Title))
                            this.Title = "1234567890";
                        break;
                    }
                    if (flagAutoPlay)
                    {
                        this.vlcState = VlcState.NothingSpecial;
                        this.CurrentVideoPosition = 0;
                        Play();
                        lock (syncRoot)
                        {
                            this.flagProcessStop = false;
                        }
                    }
                    timerFfRewind.Stop();
                    timerFfRewind.Elapsed -= new ElapsedEventHandler(timerFfRewind_Elapsed);
                    timerFfRewind.Elapsed += new ElapsedEventHandler(timerFfRewind_Elapsed);
                    speed = 1;
                }
                catch (Exception e)
                {
                    log.Error("Play & Append", e);
                }
                return null;
            }), null);
        }

        /// <summary>
        /// Plays the list at once, without the file check of playback mode.
        /// </summary>
        public void Play(String[] mrlList, String[] options)
        {
            Play(mrlList, options, true, false);
        }

        private void timerEndCheck_Elapsed(object sender, ElapsedEventArgs e)
        {

        }

        private void VlcPlayer_StateChanged(object sender, StateChangedEventArgs e)
        {
            stp.QueueWorkItem(new WorkItemCallback(delegate(object state)
            {
                try
                {
                    this.vlcState = e.NewState;
                    if (e.NewState == VlcState.Playing && this._flagPS)
                    {
                        if (this.videoLength > this.VlcPlayer.Length)
                            this.videoLength = this.VlcPlayer.Length;
                    }
                    if (e.NewState == VlcState.Playing)
                    {
                        stp.QueueWorkItem(delegate(object s)
                        {
                            for (int i = 0; i < 6; i++)
                            {
                                System.Threading.Thread.Sleep(500);
                                try
                                {
                                    if (this.VlcPlayer != null)
                                    {
                                        this.VlcPlayer.Video.SetOSDMessage(Title);
                                        break;
                                    }
                                }
                                catch (VLCException vle)
                                {
                                    log.Error(string.Format("SetOSDMessage={0}, RetryTime={1}", Title, i), vle);
                                }
                                catch (Exception ee)
                                {
                                    log.Error(string.Format("SetOSDMessage={0}, RetryTime={1}", Title, i), ee);
                                }
                            }
                            return null;
                        });
                    }

                    if (e.NewState == VlcState.Error || e.NewState == VlcState.Paused)
                        this.CurrentVideoPosition = -2;
                    if (e.NewState == VlcState.Error)
                    {
                        this.Stop();
                    }
                    this.CurrentVideoPosition = -2;
                }
                catch (Exception ee)
                {
                    log.Error("StateChanged", ee);
                }
                return null;
            }), null);
        }
        /// <summary>
        /// Stop Playback.
        /// </summary>
        public void Stop()
        {
            lock (syncRoot)
            {
                if ((bool)this.flagProcessStop)
                    return;
                this.flagProcessStop = true;
            }
            stp.QueueWorkItem(new WorkItemCallback(delegate(object state)
            {
                try
                {
                    if (IsPlayerEnabled())
                    {
                        this.BeginInvoke(new MethodInvoker(delegate() { this.Enabled = false; }));
                        log.DebugFormat("UserVLCControl State={0} Check stop command", this.vlcState);
                        ThreadPool.QueueUserWorkItem(new WaitCallback(delegate(object ss)
                        {
                            if (Environment.OSVersion.Platform != PlatformID.Win32NT) return;
                            IntPtr hwnd = IntPtr.Zero;
                            this.Invoke(new MethodInvoker(delegate() { hwnd = this.Handle; }));
                            log.DebugFormat("HWND={0:X8}", hwnd.ToInt32());
                            UserVLCControl.WindowEnumDelegate childProc = new UserVLCControl.WindowEnumDelegate(WindowEnumProc);
                            EnumChildWindows(hwnd, childProc, 0);
                        }));
                        VlcPlayer.Stop();
                        VlcPlayer.TimeChanged -= new EventHandler<TimeChangedEventArgs>(VlcPlayer_TimeChanged);
                        this.BeginInvoke(new MethodInvoker(delegate() { this.Enabled = true; }));
                    }
                    timerFfRewind.Stop();
                    timerFfRewind.Elapsed -= new ElapsedEventHandler(timerFfRewind_Elapsed);
                    this.CurrentVideoPosition = -1;
              }
                catch (Exception e)
                {
                    Debug.WriteLine(e.Message);
                    Debug.WriteLine(e.StackTrace);
                    log.Error("Stop", e);
                }
                return null;
            }), null);
        }
        public static bool WindowEnumProc(IntPtr hwnd, int lParam)
        {
            // Window enum callback

            // Get text length (silly api this way, can this be done with a single call?)
            int numChars = GetWindowTextLength(hwnd);

            // Allocate text
            StringBuilder sb = new StringBuilder(numChars + 1);

            // Get text
            // Can get text fetch text with WM_GETTEXT, but need to marshal strings ect etc
            GetWindowText(hwnd, sb, sb.Capacity);
            if (sb.ToString().ToUpper().IndexOf("VLC") > 0)
            {
                PostMessage(hwnd, 0x10, new IntPtr(0), new IntPtr(0));
                log.DebugFormat("Child HWND={0:X8} , Title={1}",hwnd.ToInt32(), sb.ToString());
            }

            return true;
        }

        /// <summary>
        /// Fast Forward.
        /// </summary>
        public void FastForward()
        {
            lock (this.flagProcessStop)
            {
                if ((bool)this.flagProcessStop)
                    return;
            }
            stp.QueueWorkItem(new WorkItemCallback(delegate(object state)
            {
                ad.DoWork(new Worker(delegate()
                {
                    try
                    {
                        timerFfRewind.Stop();
                        if (speed > 0)
                        {
                            if (speed < 16)
                            {
                                speed *= 2;
                            }
                        }
                        else if (speed <= -2)
                        {
                            speed /= 2;
                        }
                        else
                            speed = 1;
                        timerFfRewind.Start();
                    }
                    catch (Exception e)
                    {
                        Debug.WriteLine(e.Message);
                        Debug.WriteLine(e.StackTrace);
                        log.Error("FastForward", e);
                    }
                }));
                return null;
            }), null);
        }
        #endregion
    }
}
