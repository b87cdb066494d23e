/*
 * Controls one named media on a VLM server through text commands. Play and Stop send a control
 * command, then check the result through IsRunning, which sends a show command and passes the
 * reply lines to StateParse. Every command goes through ExecuteCommand, so the server must be
 * logged on before any call.
 */
using System;
using DORSAZA;
using DORSAZA.Util;
using System.Collections.Generic;
using PostSharp;
using PostSharp.Extensibility;
using PostSharp.Aspects;
using MELBETRA.NVR.AOP;

using System.Windows.Interop;
using MelbeTra.NVR.AddIn.Util;
namespace MelbeTra.NVR.AddIn.Controller
{
    public class VLMMedia
    {
        public VlmServer server;
        public string name;
        public List<string> inputs;
	    public string output;
        public List<string> options;
        public MuxType mux;
        public bool flagLoop;
        public bool flagEnable;
        public DateTime startDate;
        public DateTime period;
        public int repeatTime;

        [PostSharpMethodTraceAdvice]
        public VLMMedia(ref VlmServer server, string name)
        {
            mux = MuxType.TS;
            flagLoop = false;
            flagEnable = false;
            repeatTime = 0;

            this.server = server;
            this.name = name;
            
        }

        [PostSharpMethodTraceAdvice]
        public bool Play()
        {
            // The result is the state read right after the command, so it is false if the reply
            // does not yet report playing.
            ExecuteCommand(string.Format("control {0} play", name));
            return IsRunning();
        }

        [PostSharpMethodTraceAdvice]
        public bool Stop()
        {
            ExecuteCommand(string.Format("control {0} stop", name));
            return (!IsRunning());
        }
        /// <summary>
        /// Parse Server Response return current state
        /// </summary>
        /// <param name="serverResponses">Server response</param>
        /// <returns>Media Instance State</returns>
        private InstanceState StateParse(string[] serverResponses)
        {
            foreach (var response in serverResponses)
            {
                // Only lines containing "state :" count, and the rest of such a line must contain
                // "playing", ignoring case; for example, "State : playing" gives Playing, and
                // anything else gives Unknow.
                if (response.ToLower().Contains("state :"))
                    if (response.ToLower().Replace("state :", "").Contains(InstanceState.Playing.ToString().ToLower()))
                        return InstanceState.Playing;
            }

            return InstanceState.Unknow;
        }
        [PostSharpMethodTraceAdvice]
        public bool IsRunning()
        {
            string[] result = ExecuteCommand(string.Format("show {0}", name));
            // An empty reply counts as not running.
            if (result.Length > 0)
                if (StateParse(result) == InstanceState.Playing)
                    return true;
                else
                    return false;

            return false;
        }

        private string[] ExecuteCommand(string cmd)
        {
            // Throws instead of sending, so Play, Stop and IsRunning all pass this exception on.
            if(!server.FlagLogon)
                throw new ArgumentException("Please Logon VLM Server first");

            server.SendCommand(cmd);
            string result = server.WaitForResult();
            // Blank lines are dropped, so an empty reply gives an empty array.
            return result.Split(new string[]{Environment.NewLine}, StringSplitOptions.RemoveEmptyEntries);
        }
        
    }
}
