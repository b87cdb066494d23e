// AldeVex.Framework.Video.DirectShow, part of this assembly missing from the repo: the DirectShow
// COM declarations the video providers use. IMediaSample declares its slots in vtable order up
// to the last one used.
using System;
using System.Runtime.InteropServices;

namespace AldeVex.Framework.Video.DirectShow
{
    [ComImport, Guid("56A868A6-0AD4-11CE-B03A-0020AF0BA770"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IFileSourceFilter
    {
        [PreserveSig]
        int Load([In, MarshalAs(UnmanagedType.LPWStr)] string pszFileName, [In] AMMediaType pmt);

        [PreserveSig]
        int GetCurFile([MarshalAs(UnmanagedType.LPWStr)] out string ppszFileName, IntPtr pmt);
    }

    /// <summary>
    /// Called by the sample injector source filter for each sample it sends downstream; a null
    /// sample asks the provider to shut down.
    /// </summary>
    [ComVisible(true), Guid("EAE0EAAC-C39E-4325-9549-277D7678826C"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISampleInjectorCB
    {
        [PreserveSig]
        int FillSampleCB(IMediaSample sample);
    }

    [ComImport, Guid("56A8689A-0AD4-11CE-B03A-0020AF0BA770"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMediaSample
    {
        [PreserveSig] int GetPointer(out IntPtr ppBuffer);
        [PreserveSig] int GetSize();
        [PreserveSig] int GetTime(out long pTimeStart, out long pTimeEnd);
        [PreserveSig] int SetTime([In] DsOptInt64 pTimeStart, [In] DsOptInt64 pTimeEnd);
        [PreserveSig] int IsSyncPoint();
        [PreserveSig] int SetSyncPoint([In, MarshalAs(UnmanagedType.Bool)] bool bIsSyncPoint);
        [PreserveSig] int IsPreroll();
        [PreserveSig] int SetPreroll([In, MarshalAs(UnmanagedType.Bool)] bool bIsPreroll);
        [PreserveSig] int GetActualDataLength();
        [PreserveSig] int SetActualDataLength(int len);
        [PreserveSig] int GetMediaType(out IntPtr ppMediaType);
        [PreserveSig] int SetMediaType([In] AMMediaType pMediaType);
        [PreserveSig] int IsDiscontinuity();
        [PreserveSig] int SetDiscontinuity([In, MarshalAs(UnmanagedType.Bool)] bool bDiscontinuity);
    }

    /// <summary>AM_MEDIA_TYPE.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public class AMMediaType
    {
        public Guid majorType;
        public Guid subType;
        [MarshalAs(UnmanagedType.Bool)] public bool fixedSizeSamples;
        [MarshalAs(UnmanagedType.Bool)] public bool temporalCompression;
        public int sampleSize;
        public Guid formatType;
        public IntPtr unkPtr;
        public int formatSize;
        public IntPtr formatPtr;
    }

    /// <summary>A REFERENCE_TIME passed by pointer.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public class DsOptInt64
    {
        public long Value;

        public DsOptInt64(long value)
        {
            Value = value;
        }
    }
}
