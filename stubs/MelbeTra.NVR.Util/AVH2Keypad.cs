// Stand-in for the AVH2 keypad of MelbeTra.NVR.Util: the serial keypad with a watchdog (its protocol is not in the
// repo). It writes each command as a text line to the serial device it is given (a tty path, opened as a file, as Mono's
// SerialPort cannot open pseudo-terminals), opening it again when a command comes while it is closed. It holds no
// licence: Download gives nothing. Once opened it checks alive every few seconds, as the device does, and raises
// KeyPadCheckAliveEvent for each check.
using System;
using System.IO;
using System.Threading;

namespace MelbeTra.NVR.Util
{
    public class AVH2Keypad
    {
        const int CheckAlivePeriod = 5000;
        readonly string port;
        readonly object sync = new object();
        StreamWriter writer;
        Timer checkAlive;

        public AVH2Keypad(string port)
        {
            this.port = port;
        }

        public event EventHandler KeyPadCheckAliveEvent;

        public bool Open()
        {
            lock (sync)
                if (writer == null)
                    writer = new StreamWriter(new FileStream(port, FileMode.Open, FileAccess.Write)) { NewLine = "\r\n", AutoFlush = true };
            if (checkAlive == null) checkAlive = new Timer(CheckAlive, null, CheckAlivePeriod, CheckAlivePeriod);
            return true;
        }

        public void Close()
        {
            lock (sync)
            {
                if (writer != null) writer.Dispose();
                writer = null;
            }
        }

        public void ExitPrg() { Send("EXITPRG"); }

        public void EnterPrg() { Send("ENTERPRG"); }

        public string Download()
        {
            Send("DOWNLOAD");
            return string.Empty;
        }

        /// <summary>
        /// How often the watchdog has reset the machine.
        /// </summary>
        public int GetFailCount() { return 0; }

        public bool BuzzerOn() { return Send("BUZZER ON"); }

        public bool BuzzerOff() { return Send("BUZZER OFF"); }

        bool Send(string command)
        {
            lock (sync)
            {
                Open();
                writer.WriteLine(command);
            }
            return true;
        }

        void CheckAlive(object state)
        {
            try { Send("ALIVE"); }
            catch (Exception) { return; }
            EventHandler handler = KeyPadCheckAliveEvent;
            if (handler != null) handler(this, EventArgs.Empty);
        }
    }
}
