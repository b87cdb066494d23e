/*
 * Drives live camera playback in the main control panel: a list of add-in player controls (addIns)
 * each shows a number of channels given by arrPlayPath, and arrLiveType and arrPlayArgs hold a
 * type flag and a scale-view value for each control at the same index. The shared table
 * htPlayDevice maps position keys of the form "ocxIndex_channel" to the DeviceId playing there,
 * with "0" marking an empty position. DoPlayTargetStreaming and DoCloseTargetStreaming keep that
 * table, and optionally the nvr_camera_mapping rows, in step with what each channel shows. On load
 * the form builds the device tree and play order and queues add-in preparation on the thread pool.
 * Hover and click events from the controls record a pending source position in strExPostion, which
 * DoOpeningChannel or a later click consumes. A timer refreshes CPU, RAM and network figures, and
 * closing stops every channel, shuts down the add-in processes and, when SSH is used, kills plink
 * processes.
 */
using Jacksonsoft;
using System;
using System.AddIn.Hosting;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using MELBETRA.NVR.TUNNEL;
using MELBETRA.NVRSystem.DataAccessLibrary;
using MELBETRA.NVRSystem.PlayBack;
using BriteTro.Utility;
using DORSAZA.HostAddInViews;
using MouseEventArgs = DORSAZA.HostAddInViews.MouseEventArgs;
namespace BriteTro.MainControlPanel
{   
    public partial class ListMainControlPanel : Form
    {   
        /// <summary>
        /// 從ThreadPool做Live Play的Streaming
        /// </summary>
        /// <param name="state"></param>
        /// <param name="bAllRun"></param>
        void DoPlayStreaming(object state, bool bAllRun)
        {
            object[] args = null;
            IAMCCtrlAddIn targetOcx;
            DataTable dtMapping;
            int iOcxId;
            int iResource;
            int channel;
            int i;

            try
            {
                // The state object must be an object[] whose elements are, in order: the target
                // add-in, a mapping DataTable, the add-in index and the layout tile count used to
                // pick a resolution.
                args = (object[])state;
                targetOcx = (IAMCCtrlAddIn)args[0];
                dtMapping = (DataTable)args[1];
                iOcxId = (int)args[2];
                iResource = (int)args[3];
                // The row index is also the channel number, so row i drives channel i. Each
                // channel is closed first so that every open starts from an idle channel.
                for (i = 0; i < dtMapping.Rows.Count; i++)
                {
                    channel = i;
                    targetOcx.LiveClose(channel);
                    // A row with DeviceId "0" or an empty SourceIp marks an unused tile. It is
                    // only closed, and it is still recorded below with its DeviceId.
                    if (dtMapping.Rows[i]["DeviceId"].ToString() != "0" &&
                        dtMapping.Rows[i]["SourceIp"].ToString() != "")
                    {
                        //faraday device need to multi-resolution
                        if (dtMapping.Rows[i]["is_faraday"].ToString() == "1")
                        {
                            // The resolution follows the tile count: 9 or more tiles use
                            // remote_quality, exactly 4 use middle_quality and 1 uses
                            // high_quality. Any other count, such as 2 or 6, leaves the resolution
                            // unchanged. SetResolution takes no channel, so it is set on the
                            // control just before this channel is opened.
                            if (iResource >= 9)
                                targetOcx.SetResolution(dtMapping.Rows[i]["remote_quality"].ToString());
                            else if (iResource == 4)
                                targetOcx.SetResolution(dtMapping.Rows[i]["middle_quality"].ToString());
                            else if (iResource == 1)
                                targetOcx.SetResolution(dtMapping.Rows[i]["high_quality"].ToString());
                        }
                        // The live_format value is upper-cased before it is passed on, so "h264"
                        // and "H264" give the same format.
                        targetOcx.SetStreamFormat(dtMapping.Rows[i]["live_format"].ToString().ToUpper());
                        try
                        {   
                            // For an NVR row, "/ch" is stripped from ScaledSourceCh to get the
                            // sub-channel number, so "/ch3" becomes 3. The mobile path is 0 for a
                            // single-tile layout and 1 for any other layout.
                            if (Convert.ToInt32(dtMapping.Rows[i]["is_NVR"]) == 1)
                            {   
                                int iCH;
                                iCH = Convert.ToInt32(dtMapping.Rows[i]["ScaledSourceCh"].ToString().Replace("/ch", ""));
                                targetOcx.SetSingleChannel(i, iCH);
                                if (iResource == 1)
                                    targetOcx.SetMobilePath(i, 0);
                                else
                                    targetOcx.SetMobilePath(i, 1);
                            }
                            // Unlike DoPlayTargetStreaming, this path does not inspect the
                            // LiveOpen return value, so the title, PTZ and audio setup below runs
                            // whatever the open returned.
                            targetOcx.LiveOpen(
                                i,
                                dtMapping.Rows[i]["SourceIp"].ToString(),
                                Convert.ToInt32(dtMapping.Rows[i]["SourcePort"]),
                                dtMapping.Rows[i]["SourceUserId"].ToString(),
                                dtMapping.Rows[i]["SourceUserPw"].ToString());
                            targetOcx.SetAutoRelogin(i, -1, 3000);
                            targetOcx.SetResizeResolution(i, 1);                            
                            targetOcx.SetOverlayFlag(0);
                            if (Convert.ToInt32(dtMapping.Rows[i]["is_PTZ"]) == 1)
                                targetOcx.PTZOn(i);
                            targetOcx.SetFocusRectFlag(0);
                            targetOcx.AudioOff(i);
                            targetOcx.SetChannelTitle(i, dtMapping.Rows[i]["device_name"].ToString());
                            targetOcx.SetSwitchResolution(i, dtMapping.Rows[i]["high_quality"].ToString());
                        }
                        catch (Exception exc)
                        {   
                            // An exception from any step for one row is appended to
                            // MelbeTraSys_MMS.log in the current directory, with a timestamp and
                            // the source IP, and the loop then goes on to the next row.
                            StreamWriter logStreamWriter = new StreamWriter(Environment.CurrentDirectory + "\\MelbeTraSys_MMS.log", true);
                            logStreamWriter.Write(string.Format("{0} : {1} -> {2}", DateTime.Now.ToString(), dtMapping.Rows[i]["SourceIp"].ToString(), exc.Message));
                            logStreamWriter.Close();                            
                        }
                    }
                    // Every row is recorded, whether it was opened or not. Add throws
                    // ArgumentException if the key already exists, for example when the same
                    // add-in is filled twice; the outer handler then catches it and the remaining
                    // rows are skipped.
                    htPlayDevice.Add(iOcxId.ToString() + "_" + i.ToString(), dtMapping.Rows[i]["DeviceId"].ToString());
                }
            }
            catch (ArgumentException exc)
            {
                // Only ArgumentException is handled here; any other exception from the casts or
                // table access leaves the method.
                Debug.WriteLine(exc.Message);
                Debug.WriteLine(exc.Source);
            }
        }

        void DoOpeningChannel(object sender, WaitWindowEventArgs e)
        {
            int pos = -1;
            // Arguments is a List<object> holding: a 1-based destination channel (the 1 is
            // subtracted below), the DeviceId to put into the pending source position, and the
            // destination add-in index.
            int iRes = Convert.ToInt32(((List<object>)e.Arguments)[0]);
            string strId = ((List<object>)e.Arguments)[1].ToString();
            int desPos = Convert.ToInt32(((List<object>)e.Arguments)[2]);
            eOpenLiveResult sourceResult = eOpenLiveResult.Succeed;
            eOpenLiveResult targetResult = eOpenLiveResult.Succeed;
            // When a hover left a source position such as "1_2", device strId is first played on
            // channel 2 of add-in 1, using that add-in's channel count. This makes the operation a
            // swap between source and destination.
            if (strExPostion != "")
            {
                string[] strSourcePair = strExPostion.Split('_');
                pos = Convert.ToInt32(strSourcePair[0]);
                sourceResult = DoPlayTargetStreaming(dtCurrentDevice.Rows.Find(strId), pos, Convert.ToInt32(strSourcePair[1]), Convert.ToInt32(arrPlayPath[pos]), true);
            }
            // The destination is tried only if the source step succeeded. Rows.Find looks up
            // strFocusCamera by the DeviceId primary key; if no row matches, it returns null and
            // DoPlayTargetStreaming then clears the destination channel.
            if (sourceResult == eOpenLiveResult.Succeed)
                targetResult = DoPlayTargetStreaming(dtCurrentDevice.Rows.Find(strFocusCamera), desPos, iRes - 1, Convert.ToInt32(arrPlayPath[desPos]), true);
            // Both pending selections are cleared whatever the outcome, so the next drag must
            // record a new source and focus camera.
            strFocusCamera = "";
            strExPostion = "";
            // The source result takes precedence, so the caller sees the first failure. The
            // destination result is reported only when the source succeeded.
            if (sourceResult != eOpenLiveResult.Succeed)
                e.Result = sourceResult;
            else
                e.Result = targetResult;
        }

        /// <summary>
        /// 停止一個Camera的Streaming
        /// </summary>
        /// <param name="iOcxId"></param>
        /// <param name="iTargetChannel"></param>
        bool DoCloseTargetStreaming(int iOcxId, int iTargetChannel, bool bNeedUpdateDB)
        {
            // Only a LiveClose return of 1 is treated as success. Any other code kills the add-in
            // processes and closes the whole form, so one failed close ends the panel.
            IAMCCtrlAddIn targetOcx = addIns[iOcxId];
            bool bResult = true;
            int iResult = targetOcx.LiveClose(iTargetChannel);
            Debug.WriteLine(string.Format("Live Close Status : {0}", iResult.ToString()));
            if (iResult != 1)
            {
                bResult = false;
                DoKillAddinProcess();
                Close();
                Debug.WriteLine(string.Format("This camera is busy now. Please try later. Code : {0}", iResult.ToString()));
            }
            else
                bResult = true;

            // After a successful close, the position is marked "0". Setting through the indexer
            // also creates the key when it is missing. The database row is changed only when the
            // caller asks for it.
            if (iResult == 1)
            {
                string strPositionKey = string.Format("{0}_{1}", iOcxId.ToString(), iTargetChannel.ToString());
                htPlayDevice[strPositionKey] = "0";
                if (bNeedUpdateDB) DoUpdateMappingFromPosition(iOcxId, iTargetChannel, "0");
            }
            return bResult;
        }

        int GetCurrentPlayDevice()
        {   
            // Counts occupied positions, meaning values other than "0". A device shown on two
            // tiles counts twice.
            int iRes = 0;
            foreach (Object obj in htPlayDevice.Values)
            {   
                if (obj.ToString() != "0")
                    iRes++;
            }
            return iRes;
        }

        /// <summary>
        /// Place a device into the target position
        /// </summary>
        /// <param name="drTarget">Camera infomation should be played</param>
        /// <param name="iOcxId">Target ocx id</param>
        /// <param name="iTargetChannel">Target channel</param>
        /// <param name="iPlayChannels">Playing path</param>
        /// <param name="bNeedUpdateDB">True means need to update to DB</param>
        eOpenLiveResult DoPlayTargetStreaming(DataRow drTarget, int iOcxId, int iTargetChannel, int iPlayChannels, bool bNeedUpdateDB)
        {
            // syncRoot serializes opens so that the limit check, the close, the open and the
            // htPlayDevice update for one position cannot interleave with another call.
            lock (syncRoot)
            {
                eOpenLiveResult eRes = eOpenLiveResult.Succeed;
                // The iLimit_ cap is bypassed while strExPostion holds a pending source. Otherwise
                // the count includes the tile about to be replaced, so with iLimit_ 16 and 16
                // tiles occupied, even replacing an occupied tile returns OverLimit.
                if (strExPostion != "" || GetCurrentPlayDevice() < iLimit_)
                {   
                    IAMCCtrlAddIn targetOcx;
                    DataRow drPlay;
                    bool bCloseFlag;
                    int iChannels;

                    targetOcx = addIns[iOcxId];
                    // The channel is closed without a database update, because the final state is
                    // written further down. If the close fails, the form has already been closed
                    // and CloseFail is returned.
                    bCloseFlag = DoCloseTargetStreaming(iOcxId, iTargetChannel, false);
                    if (bCloseFlag)
                    {   
                        iChannels = 0;
                        // A null drTarget means the position should be emptied; that case is
                        // handled by the else branch further down.
                        if (drTarget != null)
                        {   
                            drPlay = drTarget;
                            // A device listed in lstCameraDirect takes its connection fields from
                            // the dtCameraDirect row with the same DeviceId instead of the general
                            // device row.
                            if (lstCameraDirect.Contains(drTarget["DeviceId"].ToString()))
                                drPlay = dtCameraDirect.Rows.Find(drTarget["DeviceId"]);
                            if (drPlay["is_faraday"].ToString() == "1")
                            {
                                // The resolution is chosen from iPlayChannels with the same
                                // thresholds as DoPlayStreaming: 9 or more, exactly 4, or exactly
                                // 1.
                                if (iPlayChannels >= 9)
                                    targetOcx.SetResolution(drPlay["remote_quality"].ToString());
                                else if (iPlayChannels == 4)
                                    targetOcx.SetResolution(drPlay["middle_quality"].ToString());
                                else if (iPlayChannels == 1)
                                    targetOcx.SetResolution(drPlay["high_quality"].ToString());
                            }
                            targetOcx.SetStreamFormat(drPlay["live_format"].ToString().ToUpper());
                            try
                            {
                                if (Convert.ToInt32(drPlay["is_NVR"]) == 1)
                                {
                                    // iChannels keeps the sub-channel number for InitDeviceCmd
                                    // below. For a non-NVR device it stays 0 and is not used.
                                    iChannels = Convert.ToInt32(drPlay["ScaledSourceCh"].ToString().Replace("/ch", ""));
                                    targetOcx.SetSingleChannel(iTargetChannel, iChannels);
                                    if (iPlayChannels == 1)
                                        targetOcx.SetMobilePath(iTargetChannel, 0);
                                    else
                                        targetOcx.SetMobilePath(iTargetChannel, 1);
                                }
                                targetOcx.SetAutoRelogin(iTargetChannel, -1, 3000);
                                // Auto-relogin is configured before the open here. The open's
                                // return code decides whether any further setup happens.
                                int liveOpenResult = targetOcx.LiveOpen(
                                    iTargetChannel,
                                    drPlay["SourceIp"].ToString(),
                                    Convert.ToInt32(drPlay["SourcePort"]),
                                    drPlay["SourceUserId"].ToString(),
                                    drPlay["SourceUserPw"].ToString());
                                Debug.WriteLine(string.Format("Live Open Status : {0}", liveOpenResult.ToString()));
                                // Any return other than 1 gives LiveFail and skips the rest of the
                                // setup. htPlayDevice then still holds the "0" written by the
                                // close.
                                if (liveOpenResult != 1)
                                    eRes = eOpenLiveResult.LiveFail;
                                if (eRes == eOpenLiveResult.Succeed)
                                {
                                    targetOcx.SetChannelTitle(iTargetChannel, drPlay["device_name"].ToString());
                                    targetOcx.SetResizeResolution(iTargetChannel, 1);                                    
                                    targetOcx.SetOverlayFlag(0);
                                    if (Convert.ToInt32(drPlay["is_PTZ"]) == 1)
                                        targetOcx.PTZOn(iTargetChannel);
                                    // The focus rectangle is cleared only while btnSwitch.Tag
                                    // converts to true.
                                    if (Convert.ToBoolean(btnSwitch.Tag))
                                    { 
                                        targetOcx.SetFocusRectFlag(0);
                                    }
                                    targetOcx.AudioOff(iTargetChannel);
                                    // An NVR channel is initialised as SLAVE with its sub-channel,
                                    // so "/ch3" produces "device=SLAVE&channel=3"; any other
                                    // device is initialised as MASTER.
                                    if (Convert.ToInt32(drPlay["is_NVR"]) == 1)
                                    {   
                                        targetOcx.InitDeviceCmd(iTargetChannel, string.Format("device=SLAVE&channel={0}", iChannels.ToString()));
                                    }
                                    else
                                        targetOcx.InitDeviceCmd(iTargetChannel, string.Format("device=MASTER"));

                                    targetOcx.SetSwitchResolution(iTargetChannel, drPlay["high_quality"].ToString());

                                    // The position is recorded under the same "ocx_channel" key
                                    // format used everywhere else, so it can later be split on '_'
                                    // back into the add-in index and the channel.
                                    string strPositionKey = string.Format("{0}_{1}", iOcxId.ToString(), iTargetChannel.ToString());
                                    if (eRes == eOpenLiveResult.Succeed)
                                    {
                                        if (htPlayDevice.ContainsKey(strPositionKey))
                                            htPlayDevice[strPositionKey] = drPlay["DeviceId"].ToString();
                                        else
                                            htPlayDevice.Add(strPositionKey, drPlay["DeviceId"].ToString());

                                        // The mapping table is updated only after a successful
                                        // open and only when the caller asks for it.
                                        if (bNeedUpdateDB)
                                            DoUpdateMappingFromPosition(iOcxId, iTargetChannel, drPlay["DeviceId"].ToString());
                                    }
                                }
                            }
                            catch (Exception exc)
                            {   
                                // Any exception during setup is appended to the log with the
                                // source IP and turned into ProcessFail. The position keeps
                                // whatever value it held when the exception occurred.
                                StreamWriter logStreamWriter = new StreamWriter(Environment.CurrentDirectory + "\\MelbeTraSys_MMS.log", true);
                                logStreamWriter.Write(string.Format("{0} : {1} -> {2}", DateTime.Now.ToString(), drPlay["SourceIp"].ToString(), exc.Message));
                                logStreamWriter.Close();                                
                                eRes = eOpenLiveResult.ProcessFail;
                            }
                        }
                        else
                        {   
                            // Emptying path: the position is stored as "0" whether or not the key
                            // already existed, and the database is cleared to "0" on request.
                            string strPositionKey = string.Format("{0}_{1}", iOcxId.ToString(), iTargetChannel.ToString());
                            if (htPlayDevice.ContainsKey(strPositionKey))
                                htPlayDevice[strPositionKey] = "0";
                            else
                                htPlayDevice.Add(strPositionKey, "0");
                            if (bNeedUpdateDB) DoUpdateMappingFromPosition(iOcxId, iTargetChannel, "0");
                        }
                    }
                    else
                        eRes = eOpenLiveResult.CloseFail;
                }
                else
                {
                    // No channel is touched when the cap is reached; only OverLimit is returned.
                    eRes = eOpenLiveResult.OverLimit;
                }
                return eRes;
            }
        }

        /// <summary>
        /// 將顯示位置及編號儲存到DB Mapping Table
        /// </summary>
        /// <param name="iOCXId"></param>
        /// <param name="iChannelId"></param>
        /// <param name="strDeviceId"></param>
        /// <returns></returns>
        bool DoUpdateMappingFromPosition(int iOCXId, int iChannelId, string strDeviceId)
        {            
            bool bResult = true;
            try
            {
                // The mapping rows for this NVR are read in rowid order. Their order is taken to
                // match the positions numbered add-in by add-in and channel by channel.
                string sSQL = string.Format("SELECT * FROM nvr_camera_mapping WHERE nvr_id='{0}' ORDER BY rowid", iNvrId);
                DataTable dt = da.GetInfoData(sSQL).Tables[0];
                int iCount = 0;
                bool bFind = false;                
                // The target row index is the number of channels in all earlier add-ins plus the
                // channel number. With arrPlayPath {4, 9}, add-in 1 channel 2 gives 4 + 2 = 6, the
                // seventh row. An add-in index outside the array matches no position: nothing is
                // updated and true is still returned.
                for (int i = 0; i < arrPlayPath.Length; i++)
                {
                    for (int j = 0; j < Convert.ToInt32(arrPlayPath[i]); j++)
                    {
                        if (i == iOCXId && j == iChannelId)
                        {
                            // Only the device_id of the matched row changes. If the table has
                            // fewer rows than the computed index, the indexer throws, and the
                            // handler below returns false.
                            sSQL = string.Format("UPDATE nvr_camera_mapping SET device_id='{0}' WHERE rowid='{1}'", strDeviceId, dt.Rows[iCount]["rowid"].ToString());
                            da.UpdateInfoData(sSQL);
                            bFind = true;
                            break;
                        }
                        iCount++;
                    }
                    if (bFind)
                        break;
                }
            }
            catch (Exception exc)
            {
                bResult = false;
                Debug.WriteLine(exc.Message);
                Debug.WriteLine(exc.Source);
                Debug.WriteLine(exc.StackTrace);
            }            
            return bResult;
        }

        void DoOCXTempSnapshotByDeviceId()
        {   
            // Nothing happens unless a focus camera is set. Every position showing that camera is
            // snapshotted.
            if (strFocusCamera != "")
            {
                string[] strPosKey;
                int iOcx;
                int iChannel;
                string strSnapFolder;

                foreach(object obj in htPlayDevice.Keys)
                {   
                    if (htPlayDevice[obj].ToString() == strFocusCamera)
                    {   
                        strPosKey = obj.ToString().Split('_');
                        iOcx = Convert.ToInt32(strPosKey[0]);
                        iChannel = Convert.ToInt32(strPosKey[1]);
                        // An existing temp snapshot folder is deleted and recreated before each
                        // save. When the focus camera is on more than one position, each pass
                        // empties the folder again.
                        strSnapFolder = string.Format(@"{0}\{1}\", strRootPath_, strTempSnapName);
                        if (Directory.Exists(strSnapFolder))
                        {   
                            try
                            {
                                Directory.Delete(strSnapFolder, true);
                                Directory.CreateDirectory(strSnapFolder);
                            }
                            catch (Exception exc)
                            {
                                Debug.WriteLine(exc.Message);
                                Debug.WriteLine(exc.StackTrace);
                                Debug.WriteLine(exc.Source);
                            }
                        }
                        // The channel is selected first so that SaveCurrentImage captures it. The
                        // image goes to a subfolder named after the DeviceId, and the view is then
                        // reset to the add-in's arrPlayArgs scale value.
                        addIns[iOcx].SetSelectChannel(iChannel);
                        addIns[iOcx].SaveCurrentImage(strSnapFolder + strFocusCamera + @"\", 1);
                        addIns[iOcx].SetScaleView(Convert.ToInt32(arrPlayArgs[iOcx]));
                    }
                }
            }
        }

        void DoKillOCXTempSnapshotByDeviceId()
        {
            // Removes the whole temp snapshot folder with its contents. Failures are only written
            // to debug output.
            string strSnapFolder = string.Format(@"{0}\{1}", strRootPath_, strTempSnapName);
            if (Directory.Exists(strSnapFolder))
            {   
                try
                {   
                    Directory.Delete(strSnapFolder, true);
                }
                catch (Exception exc)
                {
                    Debug.WriteLine(exc.Message);
                    Debug.WriteLine(exc.StackTrace);
                    Debug.WriteLine(exc.Source);
                }
            }
        }

        bool DoOCXSnapshot()
        {
            bool bResult = true;
            string[] strPosKey;
            string strSql;
            DataTable dt;
            DataRow dr;
            string strFolder;

            // Each recorded position is looked up by its DeviceId. A position whose id matches no
            // avmediaserver row, such as an empty "0" position, is skipped.
            foreach (Object obj in htPlayDevice.Keys)
            {
                strPosKey = obj.ToString().Split('_');
                strSql = string.Format("SELECT * FROM avmediaserver AS A LEFT JOIN privilege_device AS B ON A.DeviceId=B.device_id LEFT JOIN privilege_device_additional AS C ON B.device_id = C.device_id WHERE A.DeviceId='{0}'", htPlayDevice[obj]);
                dt = da.GetInfoData(strSql).Tables[0];
                if (dt.Rows.Count > 0)
                {
                    dr = dt.Rows[0];
                    // Images are grouped under the snapshot path by hour (yyyyMMddHH), then by
                    // device name plus the MAC address with its colons removed.
                    strFolder = string.Format(@"{0}\{1}\{2}_{3}\",
                        strSnapPath_,
                        DateTime.Now.ToString("yyyyMMddHH"),
                        dr["device_name"].ToString(), dr["device_mac"].ToString().Replace(":", ""));
                    try
                    {
                        // A failure to create the folder is only logged, and the save below is
                        // still attempted.
                        Directory.CreateDirectory(strFolder);
                    }
                    catch (Exception exc)
                    {
                        Debug.WriteLine(exc.Message);
                        Debug.WriteLine(exc.StackTrace);
                    }
                    addIns[Convert.ToInt32(strPosKey[0])].SetSelectChannel(Convert.ToInt32(strPosKey[1]));
                    // A second-resolution timestamp is appended to the folder path to form the
                    // save target.
                    strFolder += DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
                    addIns[Convert.ToInt32(strPosKey[0])].SaveCurrentImage(strFolder, 1);
                }
            }
            // Add-ins whose live type is not "1" get their layout scale view restored. bResult is
            // returned as true in every case.
            for (int i = 0; i < arrLiveType.Length; i++)
            {
                if (arrLiveType[i] != "1")
                {
                    addIns[i].SetScaleView(Convert.ToInt32(arrPlayArgs[i]));
                }
            }
            return bResult;
        }

        public void DoDecodeOff()
        {
            int iCount = 0;
            // addIns and arrLiveType are walked in step by iCount. Only add-ins of live type "0"
            // have decoding switched off, on each channel up to their arrPlayPath count.
            foreach (IAMCCtrlAddIn targetOcx in addIns)
            {
                if (arrLiveType[iCount] == "0")
                {
                    for (int i = 0; i < Convert.ToInt32(arrPlayPath[iCount]); i++)
                    {
                        targetOcx.DecodeOff(i);
                    }
                }
                iCount++;
            }
        }

        public void DoDecodeOn()
        {
            int iCount = 0;
            // Mirror of DoDecodeOff: decoding is switched back on for the same add-ins and
            // channels.
            foreach (IAMCCtrlAddIn targetOcx in addIns)
            {
                if (arrLiveType[iCount] == "0")
                {
                    for (int i = 0; i < Convert.ToInt32(arrPlayPath[iCount]); i++)
                    {   
                        targetOcx.DecodeOn(i);
                    }
                }
                iCount++;
            }
        }

        DataTable GetSpecificData(int iStartIndex, int iCount)
        {
            string strCondition = "";
            // Paging applies only when both values are usable. For example, (8, 4) gives "LIMIT
            // 8,4", which is rows 9 to 12 in rowid order. Otherwise every row is returned.
            if (iStartIndex != -1 && iCount > 0)
            {
                strCondition = string.Format("LIMIT {0},{1}", iStartIndex.ToString(), iCount.ToString());
            }
            // Only mappings of this NVR whose nvr_setting has flag_enabled '1' are returned,
            // joined with their device, privilege and group details.
            string strSql = string.Format("SELECT * FROM nvr_camera_mapping AS Mapp LEFT JOIN nvr_setting AS SETT ON Mapp.nvr_id = SETT.nvr_id LEFT JOIN avmediaserver AS A ON Mapp.device_id = A.DeviceId LEFT JOIN privilege_device AS B ON A.DeviceId = B.device_id LEFT JOIN privilege_device_additional AS C ON B.device_id = C.device_id LEFT JOIN privilege_device_group AS D ON B.device_group_id = D.device_group_id WHERE SETT.flag_enabled='1' AND Mapp.nvr_id='{1}' ORDER BY Mapp.rowid ASC {0}", strCondition, iNvrId);
            DataTable dt = da.GetInfoData(strSql).Tables[0];
            return dt;
        }

        /// <summary>
        /// Shut down the Main Control Panel all processes
        /// </summary>
        public void CloseApplication()
        {
            // The flag is set before DoStopLivePlayer runs, so the player reads it as true and
            // also unloads the add-ins and empties the panel.
            lock (bClosingFlag)
            {
                //* If the program is closing, then flag is true 
                bClosingFlag = true;
                DoStopLivePlayer();
            }

            Process[] arrProcess;
            // With SSH in use, every process named plink on the machine is killed, not only those
            // started here. A failure to kill one is logged and the loop continues.
            if (bIsUseSSH_)
            {
                arrProcess = Process.GetProcessesByName("plink");
                for (int i = 0; i < arrProcess.Length; i++)
                {
                    if (arrProcess[i].ProcessName == "plink")
                    {
                        try
                        {
                            arrProcess[i].Kill();
                        }
                        catch (Exception exc)
                        {
                            Debug.WriteLine(exc.Message);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 結束Live Streaming播放程序
        /// </summary>
        public void DoStopLivePlayer()
        {            
            // Every channel of each live-type "0" add-in is closed, whether or not it is playing.
            // An exception stops the closing of the remaining channels.
            lock (bClosingFlag)
            {
                try
                {   
                    //* Close every channel no matter they are playing or not
                    int iCount = 0, i;
                    foreach (IAMCCtrlAddIn targetOcx in addIns)
                    {
                        if (arrLiveType[iCount] == "0")
                        {
                            for (i = 0; i < Convert.ToInt32(arrPlayPath[iCount]); i++)
                            {
                                targetOcx.LiveClose(i);
                            }
                        }
                        iCount++;
                    }
                }
                catch (Exception exc)
                {                
                    Debug.WriteLine(exc.Message);
                    Debug.WriteLine(exc.Source);
                    Debug.WriteLine(exc.StackTrace);
                }

                //* If player is closing, then start to unload addin and its host
                if (Convert.ToBoolean(bClosingFlag))
                {
                    // The add-in processes are shut down only while the closing flag is set.
                    // Without it, the add-ins stay loaded, so the player can be stopped and
                    // reused.
                    for (int i = 0; i < addInProc.Count; i++)
                    {
                        try
                        {
                            addInProc[i].Shutdown();
                            addInProc[i] = null;
                        }
                        catch (Exception exc)
                        {
                            Debug.WriteLine(exc.Message);
                            Debug.WriteLine(exc.Source);
                            Debug.WriteLine(exc.StackTrace);
                        }
                    }

                    // All add-in lists and the panel's controls are cleared after shutdown, so a
                    // later SetLivePlayer starts with no players.
                    addIns.Clear();
                    addInProc.Clear();
                    lstAddins.Clear();
                    tlpLivePanel.Controls.Clear();
                }
            }
        }

        /// <summary>
        /// Set up the live player with NVR id, 
        /// when launching Main Control Panel.
        /// </summary>
        public void SetLivePlayer()
        {   
            // The closing flag is reset before setup. DoPrepareDeviceList fills dtCurrentDevice
            // before the camera-direct list is prepared.
            bClosingFlag = false;
            SetupGUI();
            DoPrepareDeviceList();
            PrepareCameraDirectList();
        }

        /// <summary>
        /// 取得Camera List資訊
        /// </summary>
        public void DoGetAllDeviceList()
        {   
            // Enabled devices are sorted by INET_ATON, MySQL's numeric form of an IPv4 address, so
            // a last octet of 9 sorts before 10. Rows with the same IP and port become adjacent,
            // which the tree grouping depends on.
            string strSql = string.Format("SELECT * FROM avmediaserver AS A LEFT JOIN privilege_device AS B ON A.DeviceId = B.device_id LEFT JOIN privilege_device_additional AS C ON A.DeviceId = C.device_id LEFT JOIN privilege_device_group AS D ON B.device_group_id = D.device_group_id WHERE A.FlagEnabled='1' ORDER BY INET_ATON(A.SourceIp), A.SysId ASC  ");
            dtCurrentDevice = da.GetInfoData(strSql).Tables[0];
            // DeviceId is made the primary key so that Rows.Find can look devices up by id
            // elsewhere.
            dtCurrentDevice.PrimaryKey = new DataColumn[] { dtCurrentDevice.Columns["DeviceId"] };
        }

        /// <summary>
        /// Prepare camera list into the tree view in the main control panel
        /// </summary>
        void DoPrepareDeviceList()
        {   
            // Rebuilds the device tree from fresh data. Consecutive rows with the same IP and port
            // form an NVR group: its first row becomes a top-level node and each following row
            // becomes a child channel node.
            DoGetAllDeviceList();
            tvDeviceList.Nodes.Clear();
            int iCount = 0;
            int iNVRCount = 0;
            string strSourceIp = "";
            string strSourcePort = "";
            TreeNode nodeIndex = new TreeNode();
            for (int i = 0; i < dtCurrentDevice.Rows.Count; i++)
            {
                DataRow drIndex = dtCurrentDevice.Rows[i];
                TreeNode nodeChild = new TreeNode();
                // The NVR counter restarts whenever the IP or the port differs from the previous
                // row.
                if (strSourceIp == drIndex["SourceIp"].ToString())
                {
                    if (strSourcePort != drIndex["SourcePort"].ToString())
                        iNVRCount = 0;
                }
                else
                    iNVRCount = 0;

                strSourceIp = drIndex["SourceIp"].ToString();
                strSourcePort = drIndex["SourcePort"].ToString();
                // Top-level numbering counts only nodes actually added to the tree, so child
                // channels do not advance it.
                int iDeviceIndex = iCount + 1;
                nodeChild.ImageIndex = 0;
                string strDesDeviceType = "[IP Camera]";
                int iChannels = 0;
                // A DVR shows its channel count in the tooltip, such as "[DVR (8CHs)]".
                if (drIndex["is_DVR"].ToString() == "1")  //* DVR不可以單築播放
                {
                    strDesDeviceType = "[DVR";
                    iChannels = Convert.ToInt32(drIndex["DVR_channels"]);
                    strDesDeviceType += string.Format(" ({0}CHs)]", iChannels.ToString());
                } 
                if (drIndex["is_NVR"].ToString() == "1")
                {
                    // The first NVR row of a group becomes the parent node. Its channel count is
                    // the number of device rows at that IP and port minus one, so 5 rows give
                    // "[NVR (4CHs)]".
                    if (iNVRCount == 0)
                    {
                        nodeIndex = nodeChild;
                        nodeChild.ImageIndex = 1;
                        nodeChild.SelectedImageIndex = 1;
                        strDesDeviceType = "[NVR";
                        iChannels = Convert.ToInt32(da.GetInfoData(string.Format("SELECT COUNT(*) FROM avmediaserver WHERE SourceIp='{0}' AND SourcePort='{1}'", drIndex["SourceIp"].ToString(), drIndex["SourcePort"].ToString())).Tables[0].Rows[0][0].ToString()) - 1;
                        strDesDeviceType += string.Format(" ({0}CHs)]", iChannels.ToString());
                    }                    
                    iNVRCount++;
                }
                else
                {
                    // A non-NVR row ends any group by replacing the parent with a detached node
                    // and resetting the counter.
                    nodeIndex = new TreeNode();
                    iNVRCount = 0;
                }

                // Children are numbered from 1: the second row of a group has counter 2 and is
                // shown as channel 1.
                if (iNVRCount > 1)
                    iDeviceIndex = iNVRCount - 1;

                // The prefix pads numbers so the labels line up: two spaces for 1 to 9, one for 10
                // to 99 and none from 100 up. Child nodes use "Ch" instead.
                string strNodeIndexPrefix = "  ";
                nodeChild.Name = drIndex["device_id"].ToString();
                if (iNVRCount > 1)
                    strNodeIndexPrefix = "Ch";
                else
                {
                    if (iDeviceIndex >= 10 && iDeviceIndex <= 99)
                        strNodeIndexPrefix = " ";
                    else if (iDeviceIndex >= 100)
                        strNodeIndexPrefix = "";
                }
                nodeChild.Text = string.Format("{0}{1}.  {2} - {3}",
                    strNodeIndexPrefix,
                    iDeviceIndex.ToString(),
                    drIndex["device_name"].ToString(),
                    drIndex["SourceIp"].ToString());
                nodeChild.ToolTipText = strDesDeviceType;
                nodeChild.Tag = drIndex["device_name"].ToString();
                nodeChild.NodeFont = new Font("PMingLiU", 9.75f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(136)));
                if (iNVRCount > 1)                
                    nodeIndex.Nodes.Add(nodeChild);

                //*設定節點顏色                
                nodeChild.ForeColor = Color.White;
                // A device already mapped to this NVR is shown in red and its DeviceId is added to
                // lstCurrentPlayDevice. This costs one count query per row.
                if (Convert.ToInt32(da.GetInfoData(string.Format("SELECT COUNT(*) FROM nvr_camera_mapping WHERE device_id='{0}' AND nvr_id='{1}'", drIndex["device_id"].ToString(), iNvrId)).Tables[0].Rows[0][0]) > 0)
                {
                    nodeChild.ForeColor = Color.Red;
                    lstCurrentPlayDevice.Add(drIndex["DeviceId"].ToString());
                }

                // Only group heads and standalone devices are added at the top level and counted;
                // children were attached to their parent above.
                if (iNVRCount <= 1)
                {
                    tvDeviceList.Nodes.Add(nodeChild);
                    iCount++;
                }
            }

            NodeControl();
        }


        /// <summary>
        /// Node的展開與收合控制
        /// </summary>
        void NodeControl()
        {   
            // Previously expanded top-level nodes are expanded again, matched by node Name (the
            // device id). Names no longer in the tree are collected first and removed afterwards,
            // so the list is not changed while it is being indexed.
            List<string> lstRemoveNodeName = new List<string>();
            for (int i = 0; i < lstExpandedNodeName.Count; i++)
            {
                if(tvDeviceList.Nodes.ContainsKey(lstExpandedNodeName[i]))
                    tvDeviceList.Nodes[lstExpandedNodeName[i]].ExpandAll();
                else
                    lstRemoveNodeName.Add(lstExpandedNodeName[i]);
            }
            for (int i = 0; i < lstRemoveNodeName.Count; i++)
            {
                lstExpandedNodeName.Remove(lstRemoveNodeName[i]);
            }
        }

        private void MainControlPanel_FormClosed(object sender, FormClosedEventArgs e)
        {   
            // Players and SSH helpers are shut down first, then system info is prepared. A
            // shutdown or reboot is requested only when bNeedShutdown_ is set.
            CloseApplication();
            PrepareSystemInfo();
            if (bNeedShutdown_)
                DoShutDwonRebootMachine(true);
        }

        private void timerSystemTime_Tick(object sender, EventArgs e)
        {
            lblCurrentSystemTime.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

#region 即時顯示系統資料
            //*** 只有Windows Platform才可用
            string strData;
            double dData;
            double dNFrBytes;
            double dNSeBytes;

            if (sd.bSupported)
            {   
                //*** CPU Free
                strData = sd.GetProcessorData();
                // The figure is the text before "%", parsed as a number, so "85.5%" gives 85.5,
                // and anything above 80 counts as high.
                dData = double.Parse(strData.Substring(0, strData.IndexOf("%")));
                lblCPUUsage.Text = strData;
                if (dData > 80)
                {
                    // The Tag records which icon is shown, so the image is swapped only when the
                    // value crosses the threshold, not on every tick.
                    if (pbCPU.Tag.ToString() == "green")
                    {
                        pbCPU.Image = BriteTro.MainControlPanel.Properties.Resources.cpu_red;
                        pbCPU.Tag = "red";
                    }
                }
                else
                {
                    if (pbCPU.Tag.ToString() == "red")
                    {
                        pbCPU.Image = BriteTro.MainControlPanel.Properties.Resources.cpu_green;
                        pbCPU.Tag = "green";
                    }
                }
                //*** RAM Size
                strData = sd.GetMemoryPData();
                dData = double.Parse(strData.Substring(0, strData.IndexOf("%")));
                lblRAMP.Text = strData;
                if (dData > 80)
                {
                    if (pbRAM.Tag.ToString() == "green")
                    {
                        pbRAM.Image = BriteTro.MainControlPanel.Properties.Resources.ram_red;
                        pbRAM.Tag = "red";
                    }
                }
                else
                {                    
                    if (pbRAM.Tag.ToString() == "red")
                    {
                        pbRAM.Image = BriteTro.MainControlPanel.Properties.Resources.ram_green;
                        pbRAM.Tag = "green";
                    }
                }     
                //*** Nic data sent, received
                dNFrBytes = 0;
                dNSeBytes = 0;
                // The byte counters are cumulative, so the shown rate is the difference from the
                // previous tick. The -1 sentinel makes the first tick show 0. For example,
                // 1,250,000 after 1,000,000 shows 250,000.
                dData = sd.GetNetData(SystemData.NetData.BytesReceived);
                dNFrBytes = dData;
                if (dPreReceiverd == -1)
                    dPreReceiverd = dData;
                dData = dData - dPreReceiverd;
                dPreReceiverd = dNFrBytes;                 
                lblRx.Text = string.Format("{0}/s", sd.FormatBytes(dData));

                dData = sd.GetNetData(SystemData.NetData.BytesSent);
                dNSeBytes = dData;
                if (dPreSent == -1)
                    dPreSent = dData;
                dData = dData - dPreSent;
                dPreSent = dNSeBytes;
                lblTx.Text = string.Format("{0}/s", sd.FormatBytes(dData));
            }
#endregion

        }

        /// <summary>
        /// 初始化LivePlayer
        /// 啟動Addin Controller,驗證權限,並開始播放
        /// </summary>
        private void MainControlPanel_Load(object sender, EventArgs e)
        {           
            //* 需要登入是使用Windows的登入畫面            
            if (bNeedLogin_)
            {
                CheckPrivilege ckPriv = new CheckPrivilege();
                ckPriv.StartPosition = FormStartPosition.CenterScreen;
                // Only a Yes from the login dialog continues. Any other result takes the shutdown
                // branch below.
                if (ckPriv.ShowDialog() == DialogResult.Yes)
                {
                    strUserName_ = ckPriv.strUserName;
                    lblHello.Text = string.Format("{1}, {0}", strUserName_, htData["HelloLabel"].ToString());
                    int iTotal = 0;
                    // iTotal is the total number of channels across all add-ins, so arrPlayPath
                    // {4, 9} gives 13. It limits how many device rows are considered for the play
                    // order.
                    for (int i = 0; i < arrPlayPath.Length; i++)
                        iTotal += Convert.ToInt32(arrPlayPath[i]);
                    // Add-in preparation runs on the thread pool while the device list and play
                    // order are built on the UI thread.
                    ThreadPool.QueueUserWorkItem(DoPrepareMixedAddIns);                    
                    UIThreadWork(this, delegate
                    {
                        DoPrepareDeviceList();
                        //* Prepare play list
                        dtCurrentDevice.Columns.Add("play_order", System.Type.GetType("System.Int32"));
                        DataRow drNow;
                        int iNowOrder;
                        DataRow[] drPlayList;
                        int iTotalOrder;
                        // Each of the first iTotal devices mapped to this NVR gets a play_order.
                        // It is the mapping rowid when no row yet has an order at or above it, or
                        // otherwise the number of rows that do. For example, rowids 5 then 3 give
                        // 5, then 1.
                        for (int i = 0; i < iTotal && i < dtCurrentDevice.Rows.Count; i++)
                        {
                            drNow = dtCurrentDevice.Rows[i];
                            DataTable dtOrder = da.GetInfoData(string.Format("SELECT * FROM nvr_camera_mapping WHERE device_id='{0}' AND nvr_id='{1}'", drNow["DeviceId"].ToString(), iNvrId)).Tables[0];
                            if (dtOrder.Rows.Count == 0) continue;  // a device of another NVR
                            iNowOrder = Convert.ToInt32(dtOrder.Rows[0]["rowid"]);
                            drPlayList = dtCurrentDevice.Select(string.Format("play_order>={0}", iNowOrder), "");
                            if (drPlayList.Length == 0)
                                iTotalOrder = iNowOrder;
                            else
                                iTotalOrder = Convert.ToInt32(dtCurrentDevice.Select(string.Format("play_order>={0}", iNowOrder), "").Length);
                            drNow["play_order"] = iTotalOrder;
                        }
                        // The default view is sorted by play_order. Devices not mapped to this NVR
                        // have no play_order value.
                        dtCurrentDevice.DefaultView.Sort = "play_order ASC";

                        // The camera-direct list must exist before auto-loading, because playback
                        // swaps in dtCameraDirect rows for listed devices.
                        PrepareCameraDirectList();
                        DoAutoLoadLivePlay();
                        AniPictureBox.Stop();
                        AniPictureBox.Visible = false;
                    });
                }
                else
                {
                    // When login is refused, the form is marked as closing, the parent process is
                    // shut down, the args file is cleared and the form closes without loading any
                    // players.
                    bClosingFlag = true;
                    DoShutDownParentProcess();
                    DoModifyArgsFile("");
                    Close();
                }
            }
            else
            {
                // Without the login dialog, an empty user name is shown as "Guest". Setup then
                // follows the same steps as the login branch.
                if (strUserName_ == "")
                    strUserName_ = "Guest";
                lblHello.Text = string.Format("Hello, {0}", strUserName_);
                int iTotal = 0;
                for (int i = 0; i < arrPlayPath.Length; i++)
                    iTotal += Convert.ToInt32(arrPlayPath[i]);
                ThreadPool.QueueUserWorkItem(DoPrepareMixedAddIns);                
                UIThreadWork(this, delegate
                {
                    DoPrepareDeviceList();
                    //* Prepare play list
                    dtCurrentDevice.Columns.Add("play_order", System.Type.GetType("System.Int32"));
                    DataRow drNow;
                    int iNowOrder;
                    DataRow[] drPlayList;
                    int iTotalOrder;
                    // Same play-order rule as the login branch, applied to the first iTotal device
                    // rows.
                    for (int i = 0; i < iTotal && i < dtCurrentDevice.Rows.Count; i++)
                    {
                        drNow = dtCurrentDevice.Rows[i];
                        DataTable dtOrder = da.GetInfoData(string.Format("SELECT * FROM nvr_camera_mapping WHERE device_id='{0}' AND nvr_id='{1}'", drNow["DeviceId"].ToString(), iNvrId)).Tables[0];
                        if (dtOrder.Rows.Count == 0) continue;  // a device of another NVR
                        iNowOrder = Convert.ToInt32(dtOrder.Rows[0]["rowid"]);
                        drPlayList = dtCurrentDevice.Select(string.Format("play_order>={0}", iNowOrder), "");
                        if (drPlayList.Length == 0)
                            iTotalOrder = iNowOrder;
                        else
                            iTotalOrder = Convert.ToInt32(dtCurrentDevice.Select(string.Format("play_order>={0}", iNowOrder), "").Length);
                        drNow["play_order"] = iTotalOrder;
                    }
                    // Sorting, camera-direct preparation, auto-load and hiding the loading
                    // animation happen in the same order as in the login branch.
                    dtCurrentDevice.DefaultView.Sort = "play_order ASC";

                    PrepareCameraDirectList();
                    DoAutoLoadLivePlay();
                    AniPictureBox.Stop();
                    AniPictureBox.Visible = false;
                });
            }      

            //* 顯示在Screen的尺寸            
            this.Bounds = Screen.PrimaryScreen.Bounds;
        }

        /// <summary>
        /// 從OCX元件的Event啟動的Method, 依照WCE AddIn元件之規範
        /// 務必使用common switch中的UIThreadWork        
        /// UIThreadWork的輸出在AddIn之OnLButtonDownLayoutView中
        /// 功能為:暫存將要移動的來源的位置
        /// </summary>        
        private void OCX_OnMouseHoverLayoutView(object sender, MouseEventArgs e)
        {   
            // Records the hovered position as "ocxId_channel" on the UI thread. This is the source
            // that a later click or DoOpeningChannel reads. If the sender cast fails, the pending
            // source is cleared.
            UIThreadWork(this, delegate
            {
                try
                {
                    IAMCCtrlAddIn avcOCX = (IAMCCtrlAddIn)sender;
                    strExPostion = string.Format("{0}_{1}", avcOCX.OcxID, e.Channel.ToString());
                }
                catch (Exception exc)
                {
                    Debug.WriteLine(exc.Message);
                    Debug.WriteLine(exc.StackTrace);
                    Debug.WriteLine(exc.Source);
                    strExPostion = "";
                }
            });
            
        }

        private void OCX_OnMouseHoverLiveView(object sender, MouseEventArgs e)
        {   
            UIThreadWork(this, delegate
            {
                try
                {   
                }
                catch (Exception exc)
                {
                    Debug.WriteLine(exc.Message);
                    Debug.WriteLine(exc.StackTrace);
                    Debug.WriteLine(exc.Source);
                    strExPostion = "";
                }
            });
        }

        private void OCX_OnLButtonDblClkLayoutView(object sender, MouseEventArgs e)
        {   
            // A double-click on the layout cancels any pending source and focus camera.
            UIThreadWork(this, delegate { strExPostion = ""; strFocusCamera = ""; });           
        }

        private void OCX_OnLButtonDblClkLiveView(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// 從OCX元件的Event啟動的Method, 依照WCE AddIn元件之規範
        /// 務必使用common switch中的UIThreadWork
        /// </summary>                
        private void OCX_OnLButtonDownLayoutView(object sender, MouseEventArgs e)
        {   
            // The focused channel is read and the focus rectangle is turned on directly from the
            // event. On failure the channel falls back to 0 and the control to null.
            int iFocusChannel = 0;
            IAMCCtrlAddIn avcOCX = null;
            try
            {   
                avcOCX = (IAMCCtrlAddIn)sender;
                iFocusChannel = avcOCX.FocusChannel;
                avcOCX.SetFocusRectFlag(1);
            }
            catch (Exception exc)
            {
                Debug.WriteLine(exc.Message);
                Debug.WriteLine(exc.StackTrace);
                Debug.WriteLine(exc.Source);
                iFocusChannel = 0;
                avcOCX = null;
            }
            UIThreadWork(this, delegate
            {
                //* 取出暫存,選取的要將播放的來源內容                
                if (strExPostion != "")
                {
                    string[] strSourcePair = strExPostion.Split('_');
                    int iPos = Convert.ToInt32(strSourcePair[0]);  //* Source position
                    // Acts only when the clicked channel is the same one that was hovered, that
                    // is, a click without a move to another tile.
                    if (iPos == avcOCX.OcxID &&  iFocusChannel == Convert.ToInt32(strSourcePair[1]))
                    {  
                        // For a live-type "1" control, its column, assumed to share the add-in's
                        // index, is given 100 percent width and every other column width 0, so it
                        // fills the docked panel.
                        if (arrLiveType[iPos] == "1")
                        {
                            tlpLivePanel.Controls[iPos].Focus();
                            tlpLivePanel.ColumnStyles[iPos].SizeType = SizeType.Percent;
                            tlpLivePanel.ColumnStyles[iPos].Width = 100;
                            tlpLivePanel.Dock = DockStyle.Fill;
                            for (int i = 0; i < tlpLivePanel.ColumnCount; i++)
                            {                                
                                if (i != iPos)
                                    tlpLivePanel.ColumnStyles[i].Width = 0;
                            }
                        }
                        else
                        {

                            // Otherwise every live-type "1" column is hidden and each other column
                            // is set to 1080 / 4 = 270. The panel is then undocked so those widths
                            // take effect.
                            for (int i = 0; i < tlpLivePanel.ColumnCount; i++)
                            {
                                if (arrLiveType[i] == "1")
                                    tlpLivePanel.ColumnStyles[i].Width = 0;
                                else
                                    tlpLivePanel.ColumnStyles[i].Width = 1080.0f / 4;
                            }
                            tlpLivePanel.Dock = DockStyle.None;
                        }
                        // Either way, the clicked add-in's scale view is reset to its arrPlayArgs
                        // value.
                        addIns[iPos].SetScaleView(Convert.ToInt32(arrPlayArgs[iPos]));
                    }
                }                
            });
        }        
    }
}
