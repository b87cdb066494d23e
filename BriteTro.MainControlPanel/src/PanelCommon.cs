// What the two panels (ListMainControlPanel, ScaledMainControlPanel) share and the repository lacks: the UI texts
// (htData), the device CGI call, the nvr_setting layout, the camera add-ins, the direct-camera rows and the
// parent-process, args-file and machine shutdown steps.
using System;
using System.AddIn.Hosting;
using System.Collections;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using DORSAZA.HostAddInViews;
using MELBETRA.NVRSystem.DataAccessLibrary;

namespace BriteTro.MainControlPanel
{
    /// <summary>
    /// The device commands the PTZ buttons send to the focused tile (IAMCCtrlAddIn.SetDeviceCmd).
    /// </summary>
    public enum ePTZCommand
    {
        Up = 1, UpRight, Right, DownRight, Down, DownLeft, Left, UpLeft,
        ZoomIn, ZoomOut, FocusIn, FocusOut, AutoPan, AutoTracking, SmartZoom, SmartZoomTen, MaxZoomIn, MaxZoomOut
    }

    internal static class PanelCommon
    {
        /// <summary>
        /// The panels' UI texts by key.
        /// </summary>
        public static Hashtable LoadStrings()
        {
            Hashtable htData = new Hashtable();
            string[] arrTexts = {
                "HelloLabel", "Hello", "SwitchOn", "Unlock Control", "SwitchOff", "Lock Control",
                "SwitchLayoutBtn", "Switch to Layout View", "SwitchLiveBtn", "Switch to Live View",
                "ReAssignLayoutMsg", "Re-assigning the layout", "SelectCameraTakeActionMsg", "Please select camera to take action.",
                "ChooseLiveChangeLayoutMsg", "Please click live area to change layout.", "CannotSupportPlaybackMsg", "IP Camera cannot support Playback.",
                "GetNVRMainStreamMsg", "Get main stream info", "GetNVRSubStreamMsg", "Get sub stream info",
                "GetCameraInfoOffline", "The camera is offline.", "GetCameraInfoFailMsg", "Failed to get the camera info.",
                "ApplyCameraInfo", "Applying the camera settings...", "ApplyNVRInfo", "Applying the NVR stream settings...",
                "CameraSetFailMsg", "setting failed", "CameraSetSuccessMsg", "The settings are applied.",
                "GetInfoCriteriaMsg", "Please get the camera info first.", "NoEnableSwitchMsg", "Please unlock the control first.",
                "OpenChannelMsg", "Opening channel", "SwitchChannelMsg", "Switching channels",
                "OverLimitMsg", "The number of live channels is over the limit.", "OpenLiveFailMsg", "The camera cannot be opened.",
                "CloseLiveFailMsg", "The camera cannot be closed.", "CameraOperateFailMsg", "The camera operation failed." };
            for (int i = 0; i < arrTexts.Length; i += 2)
                htData[arrTexts[i]] = arrTexts[i + 1];
            return htData;
        }

        public static string Setting(string strKey, string strDefault)
        {
            return ConfigurationManager.AppSettings[strKey] ?? strDefault;
        }

        /// <summary>
        /// HTTP GET of http://ip:port/&lt;cgi&gt;?action=&lt;method&gt;&amp;&lt;args&gt; with the device's credentials (basic
        /// authentication); the cgi may start with '/' or not, an empty method or args is left out. The reply is
        /// read as Big5. A refused or failed request throws WebException.
        /// </summary>
        public static string GetResultFromConfigCGI(string strIp, string strPort, string strUserId, string strUserPw, string strCgi, string strMethod, string strArgs)
        {
            string strUrl = string.Format("http://{0}:{1}/{2}", strIp, strPort, strCgi.TrimStart('/'));
            if (strMethod != "")
                strUrl += "?action=" + strMethod + (strArgs != "" ? "&" + strArgs : "");
            else if (strArgs != "")
                strUrl += "?" + strArgs;
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(strUrl);
            request.Credentials = new NetworkCredential(strUserId, strUserPw);
            request.Timeout = 20000;
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding("Big5")))
                return reader.ReadToEnd();
        }

        /// <summary>
        /// The NVR's layout from nvr_setting: play_path (tiles of each add-in, e.g. "4,9") and play_args (scale
        /// index of each add-in), as new arrays; every add-in is a live ("0") one.
        /// </summary>
        public static void GetNVRInfo(MySQL_DataAccess da, int iNvrId, out string[] arrPlayPath, out string[] arrPlayArgs, out string[] arrLiveType)
        {
            DataRow drSetting = null;
            foreach (DataRow dr in da.GetInfoData("SELECT * FROM nvr_setting").Tables[0].Rows)
                if (Convert.ToInt32(dr["nvr_id"]) == iNvrId)
                    drSetting = dr;
            arrPlayPath = drSetting["play_path"].ToString().Split(',');
            arrPlayArgs = drSetting["play_args"].ToString().Split(',');
            arrLiveType = new string[arrPlayPath.Length];
            for (int i = 0; i < arrLiveType.Length; i++)
                arrLiveType[i] = "0";
        }

        /// <summary>
        /// Activates one camera add-in (IAMCCtrlAddIn, 002's AVCOCX) in its own add-in process, as 008 activates
        /// its recorders, from the Pipeline folder of the current folder.
        /// </summary>
        public static IAMCCtrlAddIn ActivateCameraAddIn(out AddInProcess addinProcess)
        {
            string strPipeline = Path.Combine(Environment.CurrentDirectory, "Pipeline");
            AddInStore.Update(strPipeline);
            Collection<AddInToken> tokens = AddInStore.FindAddIns(typeof(IAMCCtrlAddIn), strPipeline);
            addinProcess = new AddInProcess();
            addinProcess.Start();
            return tokens[0].Activate<IAMCCtrlAddIn>(addinProcess, AddInSecurityLevel.FullTrust);
        }

        /// <summary>
        /// Cameras replayed straight from the camera instead of through their NVR channel ("direct mode"), with
        /// their model's columns, keyed by the NVR channel's DeviceId.
        /// </summary>
        public static DataTable GetDirectCameraInfo(MySQL_DataAccess da)
        {
            DataTable dt = da.GetInfoData("SELECT * FROM camera_direct AS A LEFT JOIN privilege_device_group AS D ON A.device_group_id = D.device_group_id").Tables[0];
            dt.PrimaryKey = new DataColumn[] { dt.Columns["DeviceId"] };
            return dt;
        }

        public static void UpdateDirectCameraDB(MySQL_DataAccess da, string strDeviceId, string strIp, string strPort, string strUserId, string strUserPw, string strName, string strModelId, string strFormat)
        {
            da.UpdateInfoData("REPLACE INTO camera_direct (DeviceId, SourceIp, SourcePort, SourceUserId, SourceUserPw, device_name, device_group_id, live_format) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)",
                strDeviceId, strIp, strPort, strUserId, strUserPw, strName, strModelId, strFormat);
        }

        /// <summary>
        /// With SSH on, 013's Forwarder tunnels to the cameras of every remote NVR (plink; the panel kills it on close).
        /// </summary>
        public static void OpenTunnels(MySQL_DataAccess da)
        {
            string strOdbc = Setting("OdbcConnection", "Driver={MariaDB Unicode};Server=127.0.0.1;Port=3306;Database=avm600system;User=root;Password=YOUR_DB_PASSWORD;");
            foreach (DataRow dr in da.GetInfoData("SELECT * FROM remote_nvr_info").Tables[0].Rows)
                new MELBETRA.NVR.TUNNEL.Forwarder().Start(new System.Data.Odbc.OdbcConnection(strOdbc), dr["nvr_ip"].ToString(), Convert.ToInt32(dr["nvr_port"]));
        }

        /// <summary>
        /// The first tile ("ocxId_channel" key of htPlayDevice) showing the device, or false.
        /// </summary>
        public static bool FindPosition(Hashtable htPlayDevice, string strDeviceId, out int iOcxId, out int iChannel)
        {
            iOcxId = iChannel = -1;
            foreach (DictionaryEntry de in htPlayDevice)
            {
                if (strDeviceId != "" && de.Value.ToString() == strDeviceId)
                {
                    string[] arrPosition = de.Key.ToString().Split('_');
                    iOcxId = Convert.ToInt32(arrPosition[0]);
                    iChannel = Convert.ToInt32(arrPosition[1]);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The process that started this one (005's console): from /proc on Linux, from WMI on Windows.
        /// </summary>
        public static int GetParentProcessId()
        {
            int iPid = Process.GetCurrentProcess().Id;
            if (File.Exists("/proc/self/stat"))
            {
                string strStat = File.ReadAllText("/proc/self/stat");
                return Convert.ToInt32(strStat.Substring(strStat.LastIndexOf(')') + 2).Split(' ')[1]);
            }
            using (var searcher = new System.Management.ManagementObjectSearcher("SELECT ParentProcessId FROM Win32_Process WHERE ProcessId=" + iPid))
                foreach (System.Management.ManagementObject mo in searcher.Get())
                    return Convert.ToInt32(mo["ParentProcessId"]);
            return 0;
        }

        public static void DoShutDownParentProcess()
        {
            try
            {
                Process.GetProcessById(GetParentProcessId()).Kill();
            }
            catch (Exception exc)
            {
                Debug.WriteLine(exc.Message);
            }
        }

        /// <summary>
        /// The arguments 014's launcher restarts the main program with (HyDRA_AdditionalArgs.hrd in the run folder).
        /// </summary>
        public static void DoModifyArgsFile(string strRootPath, string strArgs)
        {
            File.WriteAllText(Path.Combine(strRootPath, "HyDRA_AdditionalArgs.hrd"), strArgs);
        }

        /// <summary>
        /// Shuts the machine down (true) or restarts it (false).
        /// </summary>
        public static void DoShutDwonRebootMachine(bool bShutdown)
        {
            Process.Start("shutdown", bShutdown ? "/s /t 0" : "/r /t 0");
        }
    }
}
