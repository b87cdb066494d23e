/*
 * Runs commands over one serial port, either directly through Invoke(cmd) or queued and taken one
 * per call by the parameterless Invoke. Mutex_List guards the queue, Mutex_Out is held around
 * every execution, and Mutex_In is also held when the command's RS232Return is true. Both paths go
 * through Invoke_Excute, which retries RS232Return commands and tries the others once. After
 * RequestEnd sets End, executions return true without touching the port.
 */
using AVM600.RS232.Command;
using System;
using System.Collections.Generic;
using System.Threading;
using System.IO.Ports;
using System.Windows;

namespace AVM600.RS232.Intance
{
    public class RS232Invoker
    {
        private List<RS232Command> m_CommandList;
        private SerialPort m_RS232;
        private RS232Command_Live m_RS232Command_Live;
        public byte[] RS232Result { get; set; }
        /// <summary>
        /// Upper bound on attempts for RS232Return commands, default 3; see the loop in
        /// Invoke_Excute.
        /// </summary>
        public int RS232RetryCount { get; set; }

        public RS232Invoker(SerialPort rs232)
        {
            m_RS232Command_Live = new RS232Command_Live(false);
            m_RS232 = rs232;
            this.Mutex_Out = new System.Threading.Mutex();
            this.Mutex_In = new System.Threading.Mutex();
            this.Mutex_List = new System.Threading.Mutex();

            m_CommandList = new List<RS232Command>();
            RS232RetryCount = 3;
            this.End = false;
        }
        public void AddRS232Command(RS232Command cmd)
        {
            Mutex_List.WaitOne();
            m_CommandList.Add(cmd);
            Mutex_List.ReleaseMutex();
        }
        /// <summary>
        /// Index 0 makes this the next command the queued Invoke runs, ahead of those already
        /// waiting.
        /// </summary>
        public void AddFirstRS232Command(RS232Command cmd)
        {
            Mutex_List.WaitOne();
            m_CommandList.Insert(0, cmd);
            Mutex_List.ReleaseMutex();
        }
        /// <summary>
        /// Mutex_Out is taken before Mutex_In, the same order the queued Invoke uses, and the
        /// finally block releases both even if a command throws.
        /// </summary>
        public bool Invoke(RS232Command cmd, bool livecmd = true)
        {
            bool a_RetThree = true;
            Mutex_Out.WaitOne();
            if (cmd.RS232Return)
            {
                Mutex_In.WaitOne();
            }
            try
            {
                if (livecmd)
                {
                    a_RetThree = m_RS232Command_Live.Excute(ref m_RS232);
                }
                // This overwrites the live command's result, so the return value reflects only
                // cmd.
                a_RetThree = Invoke_Excute(cmd);
            }
            finally
            {
                if (cmd.RS232Return)
                {
                    Mutex_In.ReleaseMutex();
                }
                Mutex_Out.ReleaseMutex();
            }
            return a_RetThree;
        }

        /// <summary>
        /// Runs and removes only the head of the queue, whether or not it succeeded; returns false
        /// on an empty queue and true once End is set.
        /// </summary>
        public bool Invoke()
        {
            if (End) return true;

            bool a_RetInvoke = false;

            // Mutex_List stays held for the whole execution, so callers adding commands block
            // until the head command finishes.
            Mutex_List.WaitOne();

            if (m_CommandList.Count > 0)
            {
                Mutex_Out.WaitOne();
                if (m_CommandList[0].RS232Return)
                {
                    Mutex_In.WaitOne();
                }
                a_RetInvoke = Invoke_Excute(m_CommandList[0]);
                if (m_CommandList[0].RS232Return)
                {
                    m_CommandList.RemoveAt(0);
                    Mutex_In.ReleaseMutex();
                }
                else
                {
                    m_CommandList.RemoveAt(0);
                }
                Mutex_Out.ReleaseMutex();
            }

            Mutex_List.ReleaseMutex();

            return a_RetInvoke;
        }

        private bool Invoke_Excute(RS232Command cmd)
        {
            if (End) return true;

            bool ret = false;

            if (m_RS232 == null) return false;

            if (cmd.RS232Return)
            {
                // With RS232RetryCount 3, failures at retry 0, 1 and 2 end the loop after three
                // attempts; a success adds 4, pushing retry past the limit at once. A count of 0
                // still gives one attempt.
                int retry = 0;
                do
                {
                    try
                    {
                        ret = cmd.Excute(ref m_RS232);
                        retry = retry + RS232RetryCount + 1;
                    }
                    catch (TimeoutException er)
                    {
                        // Timeouts are only recorded; other exceptions show a message box on each
                        // failed attempt.
                        ErrorMessage = er.Message;
                        retry++;
                    }
                    catch (Exception er)
                    {
                        ShowMessage(er.Message);
                        retry++;
                    }
                }
                while (RS232RetryCount > retry);
            
            }
            else
            {
                try
                {
                    // A failure here is logged and shown once and false is returned.
                    ret = cmd.Excute(ref m_RS232);
                }
                catch (Exception rr)
                {
                    ErrorLog.WriteErrorLog("Invoke_Excute", rr);
                    ShowMessage(rr.Message);
                }
            }

            return ret;
        }

        /// <summary>
        /// Kept out of Invoke_Excute so that the commands run where WPF is absent (Mono) until a
        /// message is shown.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void ShowMessage(string message)
        {
            MessageBox.Show(message);
        }

        public bool RequestEnd()
        {
            this.End = true;  //do invoke endまでこない

            // RequestEnd returns only after any running execution has released both mutexes; they
            // are not released here.
            Mutex_Out.WaitOne();
            Mutex_In.WaitOne();

            return true;
        }
        public bool End { get; set; }
        public System.Threading.Mutex Mutex_List { get; set; }
        public System.Threading.Mutex Mutex_In { get; set; }
        public System.Threading.Mutex Mutex_Out { get; set; }
        public string ErrorMessage { get; set; }
    }
}
