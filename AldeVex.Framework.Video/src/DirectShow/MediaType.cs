// AldeVex.Framework.Video.DirectShow, part of this assembly missing from the repo: media type helpers.
using System;
using System.Runtime.InteropServices;

namespace AldeVex.Framework.Video.DirectShow
{
    public static class MediaSubType
    {
        public static readonly Guid RGB24 = new Guid("E436EB7D-524F-11CE-9F53-0020AF0BA770");
    }

    public static class MediaType
    {
        /// <summary>DirectShow time units (100 ns) per second.</summary>
        public const long MediaUnitsPerSecond = 10000000;

        private static readonly Guid Video = new Guid("73646976-0000-0010-8000-00AA00389B71");
        private static readonly Guid FormatVideoInfo = new Guid("05589F80-C356-11CE-BF01-00AA0055595A");

        /// <summary>
        /// An uncompressed 24-bit video type of width by height at fps, with its VIDEOINFOHEADER
        /// in memory from CoTaskMemAlloc.
        /// </summary>
        public static AMMediaType CreateImageMediaType(int width, int height, Guid subType, double fps)
        {
            int imageSize = ((width * 3 + 3) & ~3) * height;
            byte[] header = new byte[88];
            BitConverter.GetBytes((int)(imageSize * 8 * fps)).CopyTo(header, 32);           // dwBitRate
            BitConverter.GetBytes((long)(MediaUnitsPerSecond / fps)).CopyTo(header, 40);   // AvgTimePerFrame
            BitConverter.GetBytes(40).CopyTo(header, 48);                                   // bmiHeader.biSize
            BitConverter.GetBytes(width).CopyTo(header, 52);
            BitConverter.GetBytes(height).CopyTo(header, 56);
            BitConverter.GetBytes((short)1).CopyTo(header, 60);                             // biPlanes
            BitConverter.GetBytes((short)24).CopyTo(header, 62);                            // biBitCount
            BitConverter.GetBytes(imageSize).CopyTo(header, 68);                            // biSizeImage

            AMMediaType mediaType = new AMMediaType();
            mediaType.majorType = Video;
            mediaType.subType = subType;
            mediaType.fixedSizeSamples = true;
            mediaType.sampleSize = imageSize;
            mediaType.formatType = FormatVideoInfo;
            mediaType.formatSize = header.Length;
            mediaType.formatPtr = Marshal.AllocCoTaskMem(header.Length);
            Marshal.Copy(header, 0, mediaType.formatPtr, header.Length);
            return mediaType;
        }
    }
}
