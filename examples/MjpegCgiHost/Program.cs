// Does the part of the DirectShow host that loads 017's MjpegCgiSampleProvider (the native sample
// injector filter is not here): Load(url), GetCurFile, then FillSampleCB 20 times at 15 fps into a
// sample buffer, from the camera stand-in's MJPEG stream (or from the cgijpeg:// URL given), then the
// stop request (a null sample).
// Run: mono out/MjpegCgiHost.exe [url]   Exits 0 when camera pictures reached the samples.
using System;
using System.Runtime.InteropServices;
using System.Threading;
using AldeVex.Framework.Video.DirectShow;
using AldeVex.Integration.Video;
using CameraStandIn;

internal static class Program
{
    private static int Main(string[] args)
    {
        CameraServer camera = null;
        string url = args.Length > 0 ? args[0] : null;
        if (url == null)
        {
            camera = new CameraServer("admin", "secret");
            camera.Start();
            url = "cgijpeg://127.0.0.1:" + camera.Port + "/cgi-bin/user/Stream.cgi?deviceusername=admin&devicepassword=secret&req_res=320x240";
        }
        var provider = new MjpegCgiSampleProvider();
        provider.Load(url, null);
        string file;
        IntPtr pmt = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(AMMediaType)));
        provider.GetCurFile(out file, pmt);
        var mediaType = (AMMediaType)Marshal.PtrToStructure(pmt, typeof(AMMediaType));
        Console.WriteLine("Loaded {0}: {1}x{2} RGB24, {3} bytes a sample", file.Split('?')[0],
            Marshal.ReadInt32(mediaType.formatPtr, 52), Marshal.ReadInt32(mediaType.formatPtr, 56), mediaType.sampleSize);

        int pictures = 0;
        var sample = new Sample(mediaType.sampleSize);
        for (int i = 0; i < 20; i++)
        {
            Thread.Sleep(1000 / 15);
            provider.FillSampleCB(sample);
            bool black = sample.IsBlack();
            if (!black) pictures++;
            Console.WriteLine("sample {0,2}: time {1}-{2}, {3} bytes, {4}", i, sample.Start, sample.End, sample.Length, black ? "black" : "picture");
        }
        Console.WriteLine("{0} of 20 samples carried camera pictures", pictures);
        provider.FillSampleCB(null); // the graph stops: the source ends its camera stream
        if (camera != null) camera.Dispose();
        return pictures > 0 ? 0 : 1;
    }

    /// <summary>The media sample the source filter would hand over: a buffer plus times and flags.</summary>
    private class Sample : IMediaSample
    {
        private readonly IntPtr buffer;
        private readonly int size;
        public long Start, End;
        public int Length;

        public Sample(int size) { this.size = size; buffer = Marshal.AllocHGlobal(size); }

        public bool IsBlack()
        {
            byte[] b = new byte[Length];
            Marshal.Copy(buffer, b, 0, Length);
            return Array.TrueForAll(b, x => x == 0);
        }

        public int GetPointer(out IntPtr ppBuffer) { ppBuffer = buffer; return 0; }
        public int GetSize() { return size; }
        public int GetTime(out long pTimeStart, out long pTimeEnd) { pTimeStart = Start; pTimeEnd = End; return 0; }
        public int SetTime(DsOptInt64 pTimeStart, DsOptInt64 pTimeEnd) { Start = pTimeStart.Value; End = pTimeEnd.Value; return 0; }
        public int IsSyncPoint() { return 0; }
        public int SetSyncPoint(bool bIsSyncPoint) { return 0; }
        public int IsPreroll() { return 1; }
        public int SetPreroll(bool bIsPreroll) { return 0; }
        public int GetActualDataLength() { return Length; }
        public int SetActualDataLength(int len) { Length = len; return 0; }
        public int GetMediaType(out IntPtr ppMediaType) { ppMediaType = IntPtr.Zero; return 1; }
        public int SetMediaType(AMMediaType pMediaType) { return 0; }
        public int IsDiscontinuity() { return 0; }
        public int SetDiscontinuity(bool bDiscontinuity) { return 0; }
    }
}
