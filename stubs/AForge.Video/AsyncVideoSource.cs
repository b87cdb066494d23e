// Stands in for AForge.Video.AsyncVideoSource (AForge.NET 2.x, not served): hands the nested
// source's frames to NewFrame handlers on its own thread; with SkipFramesIfBusy, frames that
// arrive while a handler still runs are dropped. Errors are passed on as they come.
using System.Drawing;
using System.Threading;

namespace AForge.Video
{
    /// <summary>
    /// Unlike AForge's AsyncVideoSource, which has IsRunning, SignalToStop, WaitForStop and a
    /// PlayingFinished event as IVideoSource requires there, this one has only Start, Stop,
    /// SkipFramesIfBusy and the frame and error events.
    /// </summary>
    public class AsyncVideoSource : IVideoSource
    {
        private readonly IVideoSource nestedVideoSource;
        private readonly AutoResetEvent frameReady = new AutoResetEvent(false);
        private readonly ManualResetEvent idle = new ManualResetEvent(true);
        private Bitmap lastFrame;
        private Thread thread;
        private volatile bool stopping;

        public AsyncVideoSource(IVideoSource nestedVideoSource)
        {
            this.nestedVideoSource = nestedVideoSource;
        }

        public event NewFrameEventHandler NewFrame;
        public event VideoSourceErrorEventHandler VideoSourceError;

        public bool SkipFramesIfBusy { get; set; }

        public void Start()
        {
            if (thread != null) return;
            stopping = false;
            nestedVideoSource.NewFrame += nestedVideoSource_NewFrame;
            nestedVideoSource.VideoSourceError += nestedVideoSource_VideoSourceError;
            thread = new Thread(FrameProcessingThread) { IsBackground = true };
            thread.Start();
            nestedVideoSource.Start();
        }

        public void Stop()
        {
            if (thread == null) return;
            nestedVideoSource.Stop();
            nestedVideoSource.NewFrame -= nestedVideoSource_NewFrame;
            nestedVideoSource.VideoSourceError -= nestedVideoSource_VideoSourceError;
            stopping = true;
            frameReady.Set();
            thread.Join();
            thread = null;
        }

        private void nestedVideoSource_NewFrame(object sender, NewFrameEventArgs eventArgs)
        {
            if (NewFrame == null) return;
            if (SkipFramesIfBusy)
            {
                if (!idle.WaitOne(0)) return;
            }
            else
            {
                idle.WaitOne();
            }
            lastFrame = (Bitmap)eventArgs.Frame.Clone();
            idle.Reset();
            frameReady.Set();
        }

        private void nestedVideoSource_VideoSourceError(object sender, VideoSourceErrorEventArgs eventArgs)
        {
            if (VideoSourceError != null)
                VideoSourceError(sender, eventArgs);
        }

        private void FrameProcessingThread()
        {
            while (true)
            {
                frameReady.WaitOne();
                if (stopping) break;
                try
                {
                    if (NewFrame != null)
                        NewFrame(this, new NewFrameEventArgs(lastFrame));
                }
                finally
                {
                    lastFrame.Dispose();
                    lastFrame = null;
                    idle.Set();
                }
            }
        }
    }
}
