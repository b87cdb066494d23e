// AldeVex.Framework.Video.Util, part of this assembly missing from the repo: bitmap to sample copy.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using AldeVex.Framework.Video.DirectShow;

namespace AldeVex.Framework.Video.Util
{
    public static class BitmapUtils
    {
        /// <summary>
        /// Copies the bitmap into the sample's buffer as bottom-up RGB24 (BGR bytes, rows padded
        /// to 4 bytes) and sets the sample's data length.
        /// </summary>
        public static void CopyBitmapToIMediaSample(Bitmap bitmap, IMediaSample sample)
        {
            IntPtr buffer;
            sample.GetPointer(out buffer);
            int stride = (bitmap.Width * 3 + 3) & ~3;
            byte[] row = new byte[stride];
            BitmapData data = bitmap.LockBits(new Rectangle(Point.Empty, bitmap.Size), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
            try
            {
                for (int y = 0; y < bitmap.Height; y++)
                {
                    Marshal.Copy(IntPtr.Add(data.Scan0, y * data.Stride), row, 0, stride);
                    Marshal.Copy(row, 0, IntPtr.Add(buffer, (bitmap.Height - 1 - y) * stride), stride);
                }
            }
            finally
            {
                bitmap.UnlockBits(data);
            }
            sample.SetActualDataLength(stride * bitmap.Height);
        }
    }
}
