// Device stand-in for the AVH100 adapter and one AVM600 reader (DeviceID 1 at Level 1, hub 1,
// port 2), on the far end of a socat pseudo-terminal pair. Port is the code's end.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Threading;

namespace Tests.AVM600
{
    /// <summary>
    /// Test fixture that plays the device side of a serial link. socat joins two pseudo-terminals;
    /// the code under test uses Port, and a background thread on the other end records every frame
    /// it reads and answers some commands with canned frames.
    /// </summary>
    public class DeviceStandIn : IDisposable
    {
        public SerialPort Port;
        SerialPort m_Dev;
        Process m_Socat;
        /// <summary>
        /// Shared by the reader thread, which appends, and Received, which scans; both lock it.
        /// </summary>
        List<byte[]> m_Frames = new List<byte[]>();

        public DeviceStandIn()
        {
            // GetTempFileName creates the files, so they are deleted to leave the names free for
            // socat's symlinks.
            string a = Path.GetTempFileName(), b = Path.GetTempFileName();
            File.Delete(a); File.Delete(b);
            // -T 60 makes socat quit after 60 s without traffic.
            m_Socat = Process.Start(new ProcessStartInfo("socat", "-T 60 pty,raw,echo=0,link=" + a + " pty,raw,echo=0,link=" + b)
                { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            // Waits up to 5 s (50 × 100 ms) for socat to create both links; the ports are opened
            // afterwards either way.
            for (int i = 0; i < 50 && !(File.Exists(a) && File.Exists(b)); i++) Thread.Sleep(100);
            Port = Open(a);
            Port.ReadTimeout = 2000;
            m_Dev = Open(b);
            // The short timeout lets the reader thread drop a partial frame and resume scanning
            // instead of blocking.
            m_Dev.ReadTimeout = 200;
            new Thread(Run) { IsBackground = true }.Start();
        }

        // Mono 6.8's SerialPort.Open fails on a pty (its DTR ioctl gets ENOTTY from Linux 5.13 on), so
        // the port gets Mono's own SerialPortStream around a file descriptor opened here.
        static SerialPort Open(string path)
        {
            const BindingFlags F = BindingFlags.Instance | BindingFlags.NonPublic;
            SerialPort port = new SerialPort(path, 38400, Parity.None, 8, StopBits.One);
            Type t = typeof(SerialPort).Assembly.GetType("System.IO.Ports.SerialPortStream");
            object stream = FormatterServices.GetUninitializedObject(t);
            // 0x102 is O_RDWR | O_NOCTTY on Linux, so the pty opens read-write without becoming
            // the controlling terminal. GetUninitializedObject skips SerialPortStream's
            // constructor, so only the fields set here are filled.
            t.GetField("fd", F).SetValue(stream, open(path, 0x102));
            t.GetField("write_timeout", F).SetValue(stream, -1);
            typeof(SerialPort).GetField("stream", F).SetValue(port, stream);
            // Marking the port open lets SerialPort's Read and Write go through the injected
            // stream.
            typeof(SerialPort).GetField("is_open", F).SetValue(port, true);
            return port;
        }

        [DllImport("libc")]
        static extern int open(string path, int flags);

        /// <summary>The last frame the device received with this Cmd/SubCmd (waits up to 5 s for one).</summary>
        public byte[] Received(byte cmd, byte sub)
        {
            // Scans newest first, so a frame from an earlier test is returned only when no newer
            // one matches. Byte 2 counts two-byte entries ahead of the command, so Cmd sits at 12
            // + 2 × f[2]: at 12 when there are none, at 14 with one.
            for (int t = 0; t < 50; t++, Thread.Sleep(100))
                lock (m_Frames)
                    for (int i = m_Frames.Count - 1; i >= 0; i--)
                        if (m_Frames[i][12 + 2 * m_Frames[i][2]] == cmd && m_Frames[i][13 + 2 * m_Frames[i][2]] == sub) return m_Frames[i];
            return null;
        }

        static byte[] Frame(byte cmd, byte sub, params byte[] data)
        {
            // Each reply carries one entry (f[2] = 1), so Cmd and SubCmd land at 14 and 15 and
            // data starts at 16. The byte after the data stays 0.
            byte[] f = new byte[17 + data.Length];
            f[0] = 0xAA; f[1] = (byte)f.Length; f[2] = 1; f[3] = 1; f[4] = 2; f[5] = 1; f[6] = 1;
            f[14] = cmd; f[15] = sub;
            data.CopyTo(f, 16);
            return f;
        }

        void Run()
        {
            try
            {
                while (true)
                {
                    byte[] f;
                    try
                    {
                        // Bytes before a 0xAA start marker are skipped. The next byte gives the
                        // whole frame length, with the start and length bytes included.
                        if (m_Dev.ReadByte() != 0xAA) continue;
                        f = new byte[m_Dev.ReadByte()];
                        for (int i = 2; i < f.Length; i++) f[i] = (byte)m_Dev.ReadByte();
                        f[0] = 0xAA; f[1] = (byte)f.Length;
                    }
                    catch (TimeoutException) { continue; }
                    lock (m_Frames) m_Frames.Add(f);
                    int at = 12 + 2 * f[2];
                    // Replies are chosen by Cmd and SubCmd together. 0x0206 gets 3/1 when the byte
                    // at Cmd + 3 is 0 and 3/7 otherwise; any command not listed is only recorded.
                    switch (f[at] << 8 | f[at + 1])
                    {
                        case 0x0000: Send(Frame(1, 6)); break;
                        case 0x0100: Send(Frame(5, 1)); Send(Frame(1, 0x8A)); break;
                        case 0x0206: Send(f[at + 3] == 0 ? Frame(3, 1) : Frame(3, 7)); break;
                        case 0x0301: Send(Frame(1, 1)); break;
                        case 0x0302: Send(Frame(1, 2)); break;
                        case 0x030D: Send(Frame(1, 0x0F)); break;
                    }
                }
            }
            catch (Exception) { }
        }

        void Send(byte[] f)
        {
            m_Dev.Write(f, 0, f.Length);
        }

        public void Dispose()
        {
            // Closing the ports makes the reader thread's next read fail, and the outer catch then
            // ends the thread.
            Port.Close();
            m_Dev.Close();
            m_Socat.Kill();
        }
    }
}
