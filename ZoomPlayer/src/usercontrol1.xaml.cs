/*
 * Plays a video in a MediaElement (mediaelement_org) and shows the region chosen in the Zoom
 * overlay (ui_zoom) by driving a scale and a translate transform. SetFile loads and starts a file.
 * MediaOpened applies a start percent and starts a 500 ms timer that reports progress through
 * OnPlaypos. MediaEnded reloads the same file, so playback loops. Rewind is done with a one-second
 * timer that steps Position back, coordinated with Play, Pause and FastForword through the
 * m_IsRewind and m_IsPause flags. Both timers are created in Loaded, so calls that touch them
 * depend on the control having loaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Diagnostics;
using System.IO;
using System.Windows.Threading;



namespace ZoomPlayer
{
    /// <summary>
    /// UserControl1.xaml の相互作用ロジック
    /// </summary>
    public partial class UserControl1 : UserControl
    {
        #region 変数
        public delegate void PlayposDelegate(double percent);

        DispatcherTimer m_TimerSeek;
        private PlayposDelegate m_eventPlaypos;
        public event PlayposDelegate OnPlaypos
        {
            remove
            {
                this.m_eventPlaypos -= value;
            }
            add
            {
                this.m_eventPlaypos += value;
            }
        }

        /// <summary>
        /// m_Speed is not read or written by this code.
        /// </summary>
        private int m_Speed;
        private string m_FileName;

        /// <summary>
        /// Consumed once by MediaOpened and then reset to 0, so only the first open after SetFile
        /// seeks.
        /// </summary>
        private int m_StartPos_Percent;

        private DispatcherTimer m_TimerRewind;
        private bool m_IsRewind;
        private bool m_IsPause;
        private bool m_IsAbsolutePath;


        #endregion

        #region 依存関係プロパティ
        /// <summary>
        /// Defaults to true. Turning it off hides grid_mediasource and makes the mouse wheel stop
        /// changing the zoom.
        /// </summary>
        private static readonly DependencyProperty ShowZoomPorperty =
            DependencyProperty.Register("ShowZoom", typeof(bool),
            typeof(UserControl1), new PropertyMetadata(true, new PropertyChangedCallback(ShowZoomPorpertyChange)));
        public bool ShowZoom
        {
            get
            {
                return (bool)GetValue(ShowZoomPorperty);
            }
            set
            {
                SetValue(ShowZoomPorperty, value);

            }
        }

        static void ShowZoomPorpertyChange(DependencyObject obj,
      DependencyPropertyChangedEventArgs args)
        {
            UserControl1 self = (UserControl1)obj;
            if((bool)args.NewValue  == true)
            {
                self.grid_mediasource.Visibility = Visibility.Visible;

            }
            else
            {
                // Hidden, rather than Collapsed, keeps the element's layout space, so the
                // surrounding layout does not shift.
                self.grid_mediasource.Visibility = Visibility.Hidden;
            }

  

        }

        #endregion

        public UserControl1()
        {
            InitializeComponent();

            
            m_IsRewind = false;
  

        }


        /// <summary>
        /// Scaling by the zoom factor and shifting by the scaled offset puts the rectangle's
        /// top-left at the origin. With grid_visual 600 wide, movex 0.25 and scalex 2, X becomes
        /// -(600*0.25)*2 = -300.
        /// </summary>
        private void  ui_zoom_OnZoomChange(double scalex ,double scaley ,double movex ,double movey)
        {
            scale_xy.ScaleX = scalex;
            scale_xy.ScaleY = scaley;
            
            trans_xy.X = -(grid_visual.ActualWidth * movex)*scalex;
            trans_xy.Y = -(grid_visual.ActualHeight * movey)*scaley;
   
        }
        

        /// <summary>
        /// A relative name is joined to Environment.CurrentDirectory with a backslash. Any
        /// exception, such as a bad URI, is written to the trace and swallowed. The zoom overlay is
        /// reset first so that it recalculates for the new video.
        /// </summary>
        public void SetFile(string fullname,int startpercent = 0,bool absolutepath =false)
        {
            try
            {

           
                ui_zoom.Init();
                m_StartPos_Percent = startpercent;
                m_FileName = fullname;
                mediaelement_org.Source = null;

                Trace.WriteLine(m_FileName);
                m_IsAbsolutePath = absolutepath;
                if (absolutepath == true)
                {
                    mediaelement_org.Source = new Uri(fullname);

                }
                else
                {
                    mediaelement_org.Source = new Uri(Environment.CurrentDirectory + "\\" + m_FileName, UriKind.RelativeOrAbsolute);
           

            }

                mediaelement_org.Play();
            }
            catch(Exception e)
            {
                Trace.WriteLine(e.Message);
                Trace.WriteLine(m_FileName);
                
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

            m_TimerRewind =new  DispatcherTimer();
            m_TimerRewind.Interval = TimeSpan.FromMilliseconds(1000);
            m_TimerRewind.Tick +=new  EventHandler(m_TimerRewind_Tick);

            m_StartPos_Percent = 0;

            m_TimerSeek  =new  DispatcherTimer();
            m_TimerSeek.Interval = TimeSpan.FromMilliseconds(500);
            m_TimerSeek.Tick += new EventHandler(m_TimerSeek_Tick);  
        }

        /// <summary>
        /// Each tick moves back by SpeedRatio seconds, so 30 s at ratio 3 becomes 27 s. Nothing
        /// happens while paused. Reaching 0 or below ends rewind and plays at normal speed from the
        /// current position.
        /// </summary>
        private void m_TimerRewind_Tick(object sender, EventArgs e)
        {
            //巻き戻し
            if (m_IsPause == false)
            {

                TimeSpan time_now = mediaelement_org.Position;
                double time_now_sed = (double)time_now.TotalSeconds - mediaelement_org.SpeedRatio;
                if (time_now_sed <= 0.0)
                {
                    m_TimerRewind.Stop();
                    mediaelement_org.SpeedRatio = 1.0;
                    m_IsRewind = false;
                    mediaelement_org.Play();
                    time_now_sed = 0.0;
                    return;
                }
                mediaelement_org.Position = TimeSpan.FromSeconds((double)time_now_sed);

            }

        }

        /// <summary>
        /// For example, 45 s into a 180 s video reports 25.
        /// </summary>
        private void m_TimerSeek_Tick(object sender, EventArgs e)
        {
            if (m_eventPlaypos != null)
            {
                double percent;
                percent = mediaelement_org.NaturalDuration.TimeSpan.TotalSeconds;
                percent = (mediaelement_org.Position.TotalSeconds  / percent) * 100;
                m_eventPlaypos(percent);
            }
        }

        private void mediaelement_org_MediaEnded(object sender, RoutedEventArgs e)
        {
            m_TimerSeek.Stop();

            SetFile(m_FileName, 0,m_IsAbsolutePath);
        }

        /// <summary>
        /// Captures the zoomed view at its on-screen size, draws it stretched to the video's
        /// natural size, and saves that as a JPEG. savedir is joined directly to the timestamp, so
        /// it needs a trailing separator for the file to land inside it. Two shots within the same
        /// second share a file name. Errors are traced and swallowed.
        /// </summary>
        public void SnapShot(string savedir)
        {
            try
            {
                RenderTargetBitmap bmp_zoom = new RenderTargetBitmap((int)grid_visual.ActualWidth, (int)grid_visual.ActualHeight, 96, 96, PixelFormats.Pbgra32);

                bmp_zoom.Render(grid_visual);


                //DrawingVisualに描画
                DrawingVisual dv = new DrawingVisual();
                DrawingContext dc = dv.RenderOpen();
               
                dc.DrawImage(bmp_zoom, new Rect(new Point(0,0), new Size(mediaelement_org.NaturalVideoWidth, mediaelement_org.NaturalVideoHeight)));
               
                dc.Close();

                bmp_zoom = new RenderTargetBitmap(mediaelement_org.NaturalVideoWidth, mediaelement_org.NaturalVideoHeight, 96, 96, PixelFormats.Pbgra32);
                bmp_zoom.Render(dv);

                //JPEG画像としてセーブ
                JpegBitmapEncoder enc = new JpegBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create(bmp_zoom));

                //保存ディレクトリ名とファイル名(年月日時分秒)
                string saveDir = savedir;

                if (Directory.Exists(saveDir) == false)
                {
                    Directory.CreateDirectory(saveDir);
                }

                string bmpFileName = saveDir + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".jpg";
                Stream stream = File.Create(bmpFileName);
                enc.Save(stream);
                stream.Close();


            }
            catch(Exception e)
            {
                Trace.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// The seek happens here because the duration is only read once the media has opened. For
        /// example, 50 percent of a 120 s video starts at 60 s.
        /// </summary>
        private void mediaelement_org_MediaOpened(object sender, RoutedEventArgs e)
        {
            if (m_StartPos_Percent > 0)
            {
                double sec;

                sec = mediaelement_org.NaturalDuration.TimeSpan.TotalSeconds;
                sec = (sec * m_StartPos_Percent) / 100.0;
                mediaelement_org.Position = TimeSpan.FromSeconds(sec);
                m_StartPos_Percent = 0;
            }

            m_TimerSeek.Start();

        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            
        }

        /// <summary>
        /// Errors are traced and swallowed. Unloaded also calls this.
        /// </summary>
        public void Stop()
        {
            try
            {
                m_TimerSeek.Stop();
                mediaelement_org.Stop();
                mediaelement_org.Source = null;



            }
            catch(Exception e)
            {
                Trace.WriteLine(e.Message);
            }
            
  
            
        }

        /// <summary>
        /// Percent of the natural duration, for example 25 of 200 s gives 50 s.
        /// </summary>
        public void SetPos(double percent)
        {
            double sec;

            sec = mediaelement_org.NaturalDuration.TimeSpan.TotalSeconds ;
            sec = (sec * percent) / 100.0;

            mediaelement_org.Position = TimeSpan.FromSeconds(sec);

        }
        /// <summary>
        /// Checks in order: leaves rewind mode, resumes from pause, or else raises SpeedRatio by 1
        /// up to 8. Leaving rewind does not reset SpeedRatio, so a speed raised during rewind
        /// carries into playback.
        /// </summary>
        public void FastForword()
        {
            if (m_IsRewind == true)
            {
                m_TimerRewind.Stop();
                m_IsRewind = false;
                mediaelement_org.Play();

            }

            else if(m_IsPause == true)
            {
                m_IsPause = false;
             
                mediaelement_org.Play();
                
            }

            else if(mediaelement_org.SpeedRatio < 8.0)
            {
                mediaelement_org.SpeedRatio += 1.0;
            }


        }

        /// <summary>
        /// A first call pauses playback and starts the rewind timer. Further calls raise the rewind
        /// step by 1 second per call, up to 8, or clear a pause set during rewind so the timer's
        /// steps resume.
        /// </summary>
        public void Rewind()
        {
            if (m_IsPause  == true && m_IsRewind == true)
            {
                m_IsPause = false;

            }
            else if (m_IsPause == false && m_IsRewind == true)
            {
                if (mediaelement_org.SpeedRatio < 8.0)
                {
                    mediaelement_org.SpeedRatio += 1.0;

                }
            }      

            else if (m_IsRewind == false)
            {
                mediaelement_org.Pause();

                m_IsRewind = true;
                m_TimerRewind.Start();

            }


        }

        /// <summary>
        /// Always ends at normal speed, whichever mode was active.
        /// </summary>
        public void Play()
        {

            if (m_IsRewind == true)
            {
                m_TimerRewind.Stop();
                m_IsRewind = false;

            }

            if (m_IsPause == true)
            {
                m_IsPause = false;
            }
            mediaelement_org.Play();
            mediaelement_org.SpeedRatio = 1.0;

        }

        /// <summary>
        /// The flag also freezes the rewind timer's steps, which check it.
        /// </summary>
        public void Pause()
        {
            m_IsPause = true;
            mediaelement_org.Pause();

        }

        void SizeChange()
        {
 

        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            Stop();

        }

        private void mediaelement_org_MediaFailed(object sender, ExceptionRoutedEventArgs e)
        {
            Trace.WriteLine(e.ErrorException.Message);

        }

        /// <summary>
        /// The wheel delta's sign alone chooses the direction: upward is positive and zooms in.
        /// </summary>
        private void UserControl_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (this.ShowZoom == true)
            {
                ui_zoom.SetZoomRect(e.Delta);

            }
        }

        /// <summary>
        /// Fits grid_show to a 4:3 area inside the new size. 800x800 is taller than 4:3, so the
        /// height becomes 600 with the width left free. 800x500 gives a width of 666.7 with the
        /// height left free.
        /// </summary>
        private void grid_show1_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.NewSize.Height * 4 > e.NewSize.Width * 3)
            {
                this.grid_show.Width = double.NaN;
                this.grid_show.Height = (e.NewSize.Width * 3) / 4;

            }
            else
            {
                this.grid_show.Height = double.NaN;
                this.grid_show.Width = (e.NewSize.Height * 4) / 3;
 
            }
        }



    }
}
