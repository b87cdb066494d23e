using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using AldeVex.Framework.Video;
using AldeVex.Framework.Video.DirectShow;
using AldeVex.Framework.Video.Net;
using AldeVex.Framework.Video.Util;
using Size = System.Drawing.Size;
using AForge.Video;

namespace AldeVex.Integration.Video
{
	[ComVisible(true), Guid("9009FC6D-2F68-405e-BC29-F8459658327B"),
    ProgId("AldeVex.MjpegCgiSampleProvider")]
	public class MjpegCgiSampleProvider : IFileSourceFilter, ISampleInjectorCB
	{
        private string ipaddress = string.Empty;
		private string userid = string.Empty;
		private string password = string.Empty;
		private string jpgSize = string.Empty;
		private string registration = string.Empty;
		private string mediaFormat = string.Empty;
        private static readonly ILog log = SimpleLog.Create(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Used as imageSize unless the address carries a usable req_res value.
        /// </summary>
        public static Size DEFAULT_RESOLUTION = new Size(320, 240);
        public static int DEFAULT_FRAMERATE = 15;

        private Uri uri;

        private DateTime mLastSetFrameTime = DateTime.MinValue;
        private AMMediaType mediaType;

        private double framerate = DEFAULT_FRAMERATE;
        /// <summary>
        /// Counts FillSampleCB calls, including a shutdown call with a null sample, and drives the
        /// sample timestamps.
        /// </summary>
        private int lifetimeRequests;
        private Size imageSize = DEFAULT_RESOLUTION;

        /// <summary>
        /// The writer always fills the slot opposite mReadIndex, so the slot GetFrame reads is not
        /// the one being replaced.
        /// </summary>
        private FlaggedBitmap[] mDoubleBufferedBitmaps;
        private Object mReadLock = new Object();
        private int mReadIndex;

        /// <summary>
        /// Owned here: it is disposed when a newer frame replaces it.
        /// </summary>
        private Bitmap mLastGoodFrame;
        /// <summary>
        /// Blank frame at imageSize, sent while no frame has ever arrived.
        /// </summary>
        private Bitmap mStaticFrame;
        private AsyncVideoSource asyncSource;

        public MjpegCgiSampleProvider()
		{
			log.Info("Created " + DateTime.Now);
		}
		#region Sample Filter
		#region IFileSourceFilter Members

		/// <summary>
		/// Writes the stored media type into the caller's memory at pmt without freeing what was
		/// there; before Load, uri is null and the call throws after logging.
		/// </summary>
		public int GetCurFile(out string ppszFileName, IntPtr pmt)
		{
			try
			{
				log.Info("GetCurFile: Retrieving uri");
				ppszFileName = uri.AbsoluteUri;
			
				log.Info("GetCurFile: Retrieving media type");
				Marshal.StructureToPtr(mediaType, pmt, false);
			}
			catch(Exception ex)
			{
				log.Error("GetCurFile: " + ex.ToString(), ex);
				
				throw;
			}
			
			log.Info("GetCurFile: Succeeded");
			return 0;
		}

		public int Load(string pszFileName, AMMediaType pmt)
		{
			try
			{
                log.Info("Load(" + HidePassword(pszFileName) + ")");
				uri = new Uri(pszFileName);
                if (uri.Query != string.Empty)
                {
                    //strip off any leading ? from the query string
                    string[] qs = uri.Query.TrimStart(new char[] { '?' }).Split('&');
                    NameValueCollection queryStringVals = MixedReplaceHttpStreamParser.ParseHeaders('=', qs);
                    if (queryStringVals["deviceusername"] != null)
                    {
                        userid = queryStringVals["deviceusername"];
                    }
                    if (queryStringVals["devicepassword"] != null)
                    {
                        password = queryStringVals["devicepassword"];
                    }
                    if (queryStringVals["req_res"] != null)
                    {
                        string[] res_arr = queryStringVals["req_res"].Split('x');
                        if (res_arr.Length >= 2)
                        {
                            int x = Int32.Parse(res_arr[0]);
                            int y = Int32.Parse(res_arr[1]);

                            imageSize = new Size(x, y);
                        }
                    }
                    // Assigned whenever a query string exists, so only an address with no query
                    // gets the text overlay in GetFrame.
                    registration = "20191";

                    if (queryStringVals["mediaformat"] != null)
                    {
                        mediaFormat = queryStringVals["mediaformat"];
                    }
                }
                ipaddress = uri.Host;

				// A caller-supplied media type is used as given; imageSize still sets the blank
				// frame and the scaling in GetFrame.
				mediaType = pmt;
				if (mediaType == null)
				{
					log.Info("Load: Setting mediatype");
					mediaType = MediaType.CreateImageMediaType(imageSize.Width, imageSize.Height, MediaSubType.RGB24, framerate);
				}

                mStaticFrame = new Bitmap(imageSize.Width, imageSize.Height, PixelFormat.Format24bppRgb);

                string[] words = uri.AbsoluteUri.Replace("cgijpeg://", "http://").Split(new string[]{ "&req_res" }, StringSplitOptions.None);

                string uriString = Convert.ToString(words[0]);

                log.Info("URI is: " + HidePassword(uriString));
                var stream = new MJPEGStream(uriString);
                stream.Login = userid;
                stream.Password = password;

                asyncSource = new AsyncVideoSource(stream);
                
                // The asynchronous wrapper drops incoming frames while the NewFrame handler is
                // still busy, instead of queueing them.
                asyncSource.SkipFramesIfBusy = true;
                asyncSource.NewFrame += new NewFrameEventHandler(stream_NewFrame);
                asyncSource.VideoSourceError += new VideoSourceErrorEventHandler(asyncSource_VideoSourceError);

                // Both slots start empty and unavailable, so GetFrame returns null until the first
                // frame arrives and disposing them later is harmless.
                mDoubleBufferedBitmaps = new FlaggedBitmap[2];
                mDoubleBufferedBitmaps[0] = new FlaggedBitmap();
                mDoubleBufferedBitmaps[1] = new FlaggedBitmap();

                // A start failure is only logged; Load still returns 0 and samples then carry the
                // blank frame.
                try
                {
                    asyncSource.Start();
                }
                catch (Exception ex)
                {
                    log.Info("Error while starting MJPEGStream: " + ex.ToString());
                }
			}
			catch (Exception ex)
			{
				log.Error("Load: " + HidePassword(pszFileName) + ": " + ex.ToString(), ex);
				
				throw;
			}

			log.Info("Load: Succeeded");
			return 0;
		}

        /// <summary>
        /// Masks the value up to the next '&amp;', in any letter case: "devicepassword=abc&amp;x=1"
        /// becomes "devicepassword=***&amp;x=1".
        /// </summary>
        private static string HidePassword(string text)
        {
            if (text == null)
            {
                return null;
            }
            return Regex.Replace(text, "(devicepassword=)[^&]*", "$1***", RegexOptions.IgnoreCase);
        }

        private void asyncSource_VideoSourceError(object sender, VideoSourceErrorEventArgs eventArgs)
        {
            log.Error("Error receiving stream. Error: \n" + eventArgs.Description);
        }

        /// <summary>
        /// Called once per sample to fill; returns 0 on success and rethrows any error after
        /// logging it.
        /// </summary>
        public int FillSampleCB(IMediaSample sample)
        {
            try
            {
                if (sample == null)
                {
                    log.Info("Sample consumer is requesting a shutdown");
                    asyncSource.Stop();
                }
                else
                {
                    IntPtr sampleBuffer = IntPtr.Zero;
                    sample.GetPointer(out sampleBuffer);

                    long t, u;
                    sample.GetTime(out t, out u);
                    // Times come from the call count, not the clock or the stream: the third call
                    // (lifetimeRequests 2) starts at 2*frameLength and ends one frameLength later,
                    // overwriting what GetTime returned.
                    double frameLength = MediaType.MediaUnitsPerSecond / (double)this.framerate;
                    t = (long)(lifetimeRequests * frameLength);
                    u = t + (long)frameLength;
                    sample.SetTime(new DsOptInt64(t), new DsOptInt64(u));

                    sample.SetSyncPoint(true);
                    sample.SetDiscontinuity(true);

                    Bitmap frame = this.GetFrame();

                    // GetFrame returns null when no new frame has arrived since the last call, so
                    // the previous frame, or the blank one before any frame, is repeated.
                    if (frame == null)
                    {
                        if (mLastGoodFrame == null)
                        {
                            frame = mStaticFrame;
                        }
                        else
                        {
                            frame = mLastGoodFrame;
                            frame.RotateFlip(RotateFlipType.Rotate180FlipX);
                        }
                    }
                    else
                    {
                        // The fresh bitmap becomes the stored last good frame, and the one it
                        // replaces is released.
                        if (mLastGoodFrame != null)
                        {
                            mLastGoodFrame.Dispose();
                        }

                        mLastGoodFrame = frame;
                    }

                    BitmapUtils.CopyBitmapToIMediaSample(frame, sample);
                }

                // Incremented on both branches, so the null shutdown call also advances the
                // counter.
                this.lifetimeRequests++;
            }
            catch (Exception ex)
            {
                log.Error("FillSampleCB: " + ex.ToString());
                throw;
            }
            finally
            {
                // Releases the runtime wrapper for the sample on success and on error alike.
                if ((sample != null) && sample.GetType().IsCOMObject)
                {
                    Marshal.ReleaseComObject(sample);
                }
            }

            return 0;
        }

        private void stream_NewFrame(object sender, NewFrameEventArgs eventArgs)
        {
            int newFrameIndex;

            // Writer and GetFrame share mReadLock, so the slot swap and index flip appear as one
            // step: with mReadIndex 0 the frame goes into slot 1 and the index becomes 1, and the
            // next frame goes into slot 0.
            lock (mReadLock)
            {
                // generate the new index to be the opposite of the current index
                newFrameIndex = (mReadIndex ^ 1);
                // The FlaggedBitmap holds its own copy, so the stored image does not depend on the
                // event's bitmap once the handler returns.
                var newFlaggedBitmap = new FlaggedBitmap(eventArgs.Frame);
                // The replaced FlaggedBitmap is disposed before the slot is overwritten.
                mDoubleBufferedBitmaps[newFrameIndex].Dispose();
                mDoubleBufferedBitmaps[newFrameIndex] = newFlaggedBitmap;
                
                mReadIndex = newFrameIndex;
            }

            mLastSetFrameTime = DateTime.UtcNow;
        }

        /// <summary>
        /// Returns a new bitmap that the caller owns, and disposes the slot it read, so a second
        /// call before the next frame finds it unavailable and returns null.
        /// </summary>
        public Bitmap GetFrame()
        {
            Bitmap returnBitmap;
            
            lock(mReadLock)
            {
                var currentFrame = mDoubleBufferedBitmaps[mReadIndex];
                if (currentFrame.IsAvailable)
                {
                    // A frame already at imageSize is copied directly; any other size is drawn
                    // bilinearly into imageSize, for example a 640x480 frame shrunk to 320x240.
                    if (currentFrame.Bmp.Size.Equals(imageSize))
                    {
                        returnBitmap = new Bitmap(currentFrame.Bmp);
                        // Overlay text is drawn when Load saw no query string, because only then
                        // does registration differ from the literal.
                        if (registration != "20191")
                        {
                            Graphics g = Graphics.FromImage(returnBitmap);
                            g.DrawString("DEMO ONLY (c) AldeVex", new Font("Tahoma", 8), Brushes.White, new PointF(0, 0));
                            g.Dispose();
                        }
                    }
                    else
                    {
                        returnBitmap = new Bitmap(imageSize.Width, imageSize.Height);
                        Graphics g = Graphics.FromImage(returnBitmap);
                        g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Bilinear;
                        g.DrawImage(currentFrame.Bmp, new Rectangle(0, 0, imageSize.Width, imageSize.Height), new Rectangle(0, 0, currentFrame.Bmp.Width, currentFrame.Bmp.Height), GraphicsUnit.Pixel);
                        if (registration != "20191")
                        {
                            g.DrawString("DEMO ONLY (c) AldeVex", new Font("Tahoma", 8), Brushes.White, new PointF(0, 0));
                        }
                        
                        g.Dispose();
                    }

                    currentFrame.Dispose();
                    return returnBitmap;
                }
                else
                {
                    log.Debug("new frame not available");
                    return null;
                }
            }
        }

        /// <summary>
        /// Pairs a copied bitmap with an availability flag that is set only by the bitmap
        /// constructor and cleared on disposal; disposing more than once has no further effect.
        /// </summary>
        private sealed class FlaggedBitmap : IDisposable
        {
            private Bitmap mBmp;
            public Bitmap Bmp
            {
                get { return mBmp; }
            }

            public bool mIsAvailable;
            public bool IsAvailable
            {
                get { return mIsAvailable; }
            }

            private bool mIsDisposed = false;

            public FlaggedBitmap()
            {
            }

            public FlaggedBitmap(Bitmap bitmap)
            {
                mIsAvailable = true;
                mBmp = new Bitmap(bitmap);
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// With disposing false the object is only marked disposed, and the bitmap is not
            /// released.
            /// </summary>
            public void Dispose(Boolean disposing)
            {
                if (!mIsDisposed)
                {
                    if (disposing)
                    {
                        if (mBmp != null) { mBmp.Dispose(); }
                        mIsAvailable = false;
                    }

                    mIsDisposed = true;
                }
            }
        }
		#endregion
	}

	#endregion Sample Filter
}
