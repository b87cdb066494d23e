/*
 * Drives a grid of live-video add-ins for one NVR. Each add-in hosts several channels, and the
 * shared table htPlayDevice maps "ocxIndex_channelIndex" keys to the device id playing there, with
 * "0" marking an empty cell. A click on the layout view picks a cell, and a second click on
 * another cell swaps the two cameras through DoOpeningChannel and DoPlayTargetStreaming. Those
 * close the old stream, open the new one, update htPlayDevice and write the nvr_camera_mapping row
 * located by DoUpdateMappingFromPosition. DoGetAllDeviceList must run before any Rows.Find on
 * dtCurrentDevice, and the snapshot, decode and stop helpers walk the same add-in list that the
 * load, timer and close handlers start, monitor and tear down.
 */
using System;
using System.IO;
using System.Security.Permissions;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.AddIn;
using System.Management;

using System.Data;
using System.Net.Sockets;

using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

using System.Resources;

// for DORSAZA add-ins
using DORSAZA.HostAddInViews;

using QuickPlayForm;

using MELBETRA.NVRSystem.DataAccessLibrary;
using BriteTro.Utility;

using Jacksonsoft;

using MELBETRA.NVR.TUNNEL;
using QuickPlay;
using PlayBack;

// for Melbetra's Ocx
using AxMelbetraMediaControlLib;

using Melbetra_UnZip;

namespace BriteTro.MainControlPanel
{
    public partial class ScaledMainControlPanel : Form
    {
        #region " For Scale Panel Use "
        /// <summary>
        /// Opens every row of a layout table on one add-in, and the row index j is also the
        /// channel. state must be an object array holding the add-in, the DataTable, the OCX index
        /// and the layout size, in that order. Each channel is closed first and reopened only when
        /// the row names a device and a source IP. Rows without one leave the channel closed but
        /// are still recorded in htPlayDevice.
        /// </summary>
        private void DoPlayStreaming(Object state, bool bAllRun)
        {
            Object[]    arrParameters = null;
            try
            {
                arrParameters = (Object[])state;
                IAMCCtrlAddIn   addin = (IAMCCtrlAddIn)arrParameters[0];
                DataTable dt = (DataTable)arrParameters[1];
                int iOcxId = (int)arrParameters[2];
                int iLayoutChoice = (int)arrParameters[3];

                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    DataRow dr = dt.Rows[j];
                    // Closing before the device check clears whatever the channel showed, even
                    // when the row has no camera.
                    addin.LiveClose(j);
                    if (dr["device_id"].ToString() != "0" && dr["SourceIp"].ToString() != "")
                    {
                        // Only devices flagged is_faraday get a quality preset, chosen by layout
                        // size: 9 or more cells use remote_quality, 4 uses middle_quality and 1
                        // uses high_quality. Other sizes, such as 6, make no SetResolution call.
                        if (dr["is_faraday"].ToString() == "1")
                        {
                            if (iLayoutChoice >= 9)
                                addin.SetResolution(dr["remote_quality"].ToString());
                            else if (iLayoutChoice == 4)
                                addin.SetResolution(dr["middle_quality"].ToString());
                            else if (iLayoutChoice == 1)
                                addin.SetResolution(dr["high_quality"].ToString());
                        }

                        addin.SetStreamFormat(dr["live_format"].ToString().ToUpper());
                        try
                        {
                            // For an NVR source the channel number is ScaledSourceCh with "/ch"
                            // removed, so "/ch3" becomes 3. A value that is not numeric after the
                            // removal throws and lands in the log below. A single-cell layout
                            // selects mobile path 0 and any larger layout selects path 1.
                            if (Convert.ToInt32(dr["is_NVR"]) == 1)
                            {
                                int     iSourceCh = Convert.ToInt32(dr["ScaledSourceCh"].ToString().Replace("/ch", ""));
                                addin.SetSingleChannel(j, iSourceCh);
                                if (iLayoutChoice == 1)
                                    addin.SetMobilePath(j, 0);
                                else
                                    addin.SetMobilePath(j, 1);
                            }

                            addin.LiveOpen(j, dr["SourceIp"].ToString(), Convert.ToInt32(dr["SourcePort"]),
                                                    dr["SourceUserId"].ToString(), dr["SourceUserPw"].ToString());

                            // Here auto relogin is set after LiveOpen, while DoPlayTargetStreaming
                            // sets it before; both pass -1 and 3000.
                            addin.SetAutoRelogin(j, -1, 3000);

                            addin.SetResizeResolution(j, 1); // Set to High

                            addin.SetOverlayFlag(0);
                            if (Convert.ToInt32(dr["is_PTZ"]) == 1)
                                addin.PTZOn(j);

                            addin.SetFocusRectFlag(0);

                            addin.AudioOff(j);

                            addin.SetChannelTitle(j, dr["device_name"].ToString());
                            addin.SetSwitchResolution(j, dr["high_quality"].ToString());
                        }
                        catch (Exception ex)
                        {
                            // A failure for one camera is appended to a log in the current working
                            // directory as "time : ip -> message", with no line break between
                            // entries, and the loop moves on to the next row.
                            StreamWriter sw = new StreamWriter(Environment.CurrentDirectory + "\\MelbeTraSys_MMS.log", true);

                            sw.Write(String.Format("{0} : {1} -> {2}", DateTime.Now.ToString(), dr["SourceIp"].ToString(), ex.Message));
                            sw.Close();
                        }
                    }
                    // Add throws ArgumentException when the key already exists, so a duplicate key
                    // stops the loop at that row and leaves the later rows unopened. Key example:
                    // add-in 1, row 2 gives "1_2".
                    htPlayDevice.Add(iOcxId.ToString() + "_" + j.ToString(), dr["device_id"].ToString());
                }
            }
            catch (ArgumentException ex)
            {
                Debug.WriteLine(ex.Message);
                Debug.WriteLine(ex.Source);
            }
        }

        /// <summary>
        /// WaitWindow worker for the second click of a swap. Its arguments hold the 1-based focus
        /// channel, the device id now in the clicked cell and the clicked add-in index. When a
        /// first position is pending in strExPostion, the clicked cell's current camera is moved
        /// there first. The focus camera is played into the clicked cell only if that move
        /// succeeds.
        /// </summary>
        private void DoOpeningChannel(Object sender, WaitWindowEventArgs e)
        {
            int     iExPosOCX = -1;
            int     iTargetChannels = Convert.ToInt32(((List<Object>)e.Arguments)[0]);
            string  strCameraId = ((List<Object>)e.Arguments)[1].ToString();
            int     iTargetOCX = Convert.ToInt32(((List<Object>)e.Arguments)[2]);

            eOpenLiveResult     eResult = eOpenLiveResult.Succeed;
            eOpenLiveResult     eResultFocus = eOpenLiveResult.Succeed;
            // strExPostion has the form "ocx_channel", so "0_3" means add-in 0, channel 3. The
            // arrPlayPath entry for that add-in is its cell count, which DoPlayTargetStreaming
            // uses to pick the resolution. Because strExPostion stays non-empty during both calls
            // below, DoPlayTargetStreaming skips its play-limit check for them.
            if (strExPostion != "")
            {
                string[]    arrTemp = strExPostion.Split('_');
                iExPosOCX = Convert.ToInt32(arrTemp[0]);
                // If the clicked cell's device id has no row in dtCurrentDevice, Find returns
                // null, and the pending position is closed and marked "0".
                eResult = DoPlayTargetStreaming(dtCurrentDevice.Rows.Find(strCameraId), iExPosOCX,
                                                Convert.ToInt32(arrTemp[1]), Convert.ToInt32(arrPlayPath[iExPosOCX]), true);
            }

            // FocusChannel is 1-based, hence the minus one.
            if (eResult == eOpenLiveResult.Succeed)
                eResultFocus = DoPlayTargetStreaming(dtCurrentDevice.Rows.Find(strFocusCamera), iTargetOCX, (iTargetChannels - 1), 
                                                     Convert.ToInt32(arrPlayPath[iTargetOCX]), true);

            // Both selection fields are cleared whatever the outcome, so the next click starts a
            // new selection.
            strFocusCamera = "";
            strExPostion = "";
            // The first failure wins, so a failed move of the displaced camera is reported even
            // though the focus camera was never tried.
            if (eResult != eOpenLiveResult.Succeed)
                e.Result = eResult;
            else
                e.Result = eResultFocus;
        }

        /// <summary>
        /// Stops one channel and marks its htPlayDevice entry "0", whether or not the close worked.
        /// LiveClose returns 1 on success. Any other code kills the add-in process and closes the
        /// form, and the false result makes DoPlayTargetStreaming report CloseFail.
        /// DoPlayTargetStreaming passes false for bNeedUpdateDB because it writes the new device
        /// itself afterwards.
        /// </summary>
        private bool DoCloseTargetStreaming(int iOcxId, int iTargetChannel, bool bNeedUpdateDB)
        {
            IAMCCtrlAddIn   addin = addIns[iOcxId];
            bool            bResult = true;

            int     iResult = addin.LiveClose(iTargetChannel);
            if (iResult != 1)
            {
                bResult = false;
                DoKillAddinProcess();
                Close();
                // Should close form
                Debug.WriteLine(String.Format("This camera is busy now. Please try later. Code : {0}", iResult.ToString()));
            }
            else
                bResult = true;

            String key = string.Format("{0}_{1}", iOcxId.ToString(), iTargetChannel.ToString());
            htPlayDevice[key] = "0";

            if (bNeedUpdateDB)
                DoUpdateMappingFromPosition(iOcxId, iTargetChannel, "0");

            return bResult;
        }
        
        /// <summary>
        /// Counts the htPlayDevice values other than "0". With "0_0"="12", "0_1"="0" and "1_0"="7"
        /// it returns 2.
        /// </summary>
        private int GetCurrentPlayDevice()
        {
            int iPlayDevices = 0;
            foreach(Object key in htPlayDevice.Values)
            {
                if (key.ToString() != "0")
                    iPlayDevices++;
            }
            return iPlayDevices;
        }

        /// <summary>
        /// Plays one device in one cell and returns a result code for the caller to show. The work
        /// runs under syncRoot, so concurrent switches cannot interleave a close and an open on the
        /// shared state. A null drTarget just clears the cell. iPlayChannels is the add-in's cell
        /// count, not a channel number, and it picks the resolution preset the same way as in
        /// DoPlayStreaming.
        /// </summary>
        private eOpenLiveResult DoPlayTargetStreaming(DataRow drTarget, int iOcxId, int iTargetChannel, int iPlayChannels, bool bNeedUpdateDB)
        {
            eOpenLiveResult     eResult = eOpenLiveResult.Succeed;

            lock (syncRoot)
            {
                // The limit applies only when no swap position is pending. With iLimit_ at 16 and
                // 16 cells already playing, the result is OverLimit and nothing is closed. A swap
                // leaves the number of occupied cells unchanged.
                if (strExPostion == "" && GetCurrentPlayDevice() >= iLimit_)
                {
                    eResult = eOpenLiveResult.OverLimit;
                    return eResult;
                }

                IAMCCtrlAddIn   addin = addIns[iOcxId];
                // The current stream is closed before anything else. If that fails, the form is
                // already closing and nothing new is opened.
                bool    bResult = DoCloseTargetStreaming(iOcxId, iTargetChannel, false);
                if (bResult)
                {
                    // Play new camera
                    DataRow dr = drTarget;
                    if (dr != null)
                    {
                        // A camera listed in lstCameraDirect is opened with its row from
                        // dtCameraDirect, found by DeviceId. Its IP, port and login below are
                        // therefore read from that table.
                        if (lstCameraDirect.Contains(drTarget["DeviceId"].ToString()))
                            dr = dtCameraDirect.Rows.Find(drTarget["DeviceId"]);

                        if (dr["is_faraday"].ToString() == "1")
                        {
                            if (iPlayChannels >= 9)
                                addin.SetResolution(dr["remote_quality"].ToString());
                            else if (iPlayChannels == 4)
                                addin.SetResolution(dr["middle_quality"].ToString());
                            else if (iPlayChannels == 1)
                                addin.SetResolution(dr["high_quality"].ToString());
                        }

                        addin.SetStreamFormat(dr["live_format"].ToString().ToUpper());

                        try
                        {
                            int     iSourceCh = 0;
                            if (Convert.ToInt32(dr["is_NVR"]) == 1)
                            {
                                iSourceCh = Convert.ToInt32(dr["ScaledSourceCh"].ToString().Replace("/ch", ""));
                                addin.SetSingleChannel(iTargetChannel, iSourceCh);
                                if (iPlayChannels == 1)
                                    addin.SetMobilePath(iTargetChannel, 0);
                                else
                                    addin.SetMobilePath(iTargetChannel, 1);
                            }

                            addin.SetAutoRelogin(iTargetChannel, -1, 3000);

                            int iResult = addin.LiveOpen(iTargetChannel, dr["SourceIp"].ToString(), Convert.ToInt32(dr["SourcePort"]),
                                                         dr["SourceUserId"].ToString(), dr["SourceUserPw"].ToString());

                            // LiveOpen reports success as 1. On any other value the rest of the
                            // setup and the htPlayDevice update are skipped, so the cell keeps the
                            // "0" written by the close step.
                            if (iResult != 1)
                                eResult = eOpenLiveResult.LiveFail;

                            if (eResult == eOpenLiveResult.Succeed)
                            {
                                addin.SetChannelTitle(iTargetChannel, dr["device_name"].ToString());
                                addin.SetResizeResolution(iTargetChannel, 1); // Set to High
                                addin.SetOverlayFlag(0);
                                if (Convert.ToInt32(dr["is_PTZ"]) == 1)
                                    addin.PTZOn(iTargetChannel);

                                // btnSwitch.Tag holds a boolean; when it is true, the focus
                                // rectangle is turned off for the new cell.
                                if (Convert.ToBoolean(btnSwitch.Tag))
                                {
                                    addin.SetFocusRectFlag(0);
                                }

                                addin.AudioOff(iTargetChannel);

                                // An NVR source gets "device=SLAVE&channel=N" with the channel
                                // parsed above, for example "device=SLAVE&channel=3". Any other
                                // source gets "device=MASTER", because the string array is passed
                                // as the format argument list.
                                if (Convert.ToInt32(dr["is_NVR"]) == 1)
                                {
                                    addin.InitDeviceCmd(iTargetChannel, String.Format("device={0}&channel={1}", "SLAVE", iSourceCh.ToString()));
                                }
                                else
                                    addin.InitDeviceCmd(iTargetChannel, String.Format("device={0}", new String[] {"MASTER"}));

                                addin.SetSwitchResolution(iTargetChannel, dr["high_quality"].ToString());

                                // The indexer and Add branches reach the same end state: the key
                                // holds the new device id. For example, add-in 0, channel 5
                                // playing device 42 stores "0_5" as "42".
                                String key = string.Format("{0}_{1}", iOcxId.ToString(), iTargetChannel.ToString());
                                if (eResult == eOpenLiveResult.Succeed)
                                {
                                    if (htPlayDevice.ContainsKey(key))
                                        htPlayDevice[key] = dr["DeviceId"].ToString();
                                    else
                                        htPlayDevice.Add(key, dr["DeviceId"].ToString());

                                    if (bNeedUpdateDB)
                                        DoUpdateMappingFromPosition(iOcxId, iTargetChannel, dr["DeviceId"].ToString());
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any exception from the add-in or from converting row fields is
                            // appended to the same log as in DoPlayStreaming and reported as
                            // ProcessFail. htPlayDevice keeps the "0" written by the close step.
                            StreamWriter sw = new StreamWriter(Environment.CurrentDirectory + "\\MelbeTraSys_MMS.log", true);

                            sw.Write(String.Format("{0} : {1} -> {2}", DateTime.Now.ToString(), dr["SourceIp"].ToString(), ex.Message));
                            sw.Close();

                            eResult = eOpenLiveResult.ProcessFail;
                        }
                    }
                    else
                    {
                        // With no row to play, the cell is recorded as empty in memory and, when
                        // bNeedUpdateDB is true, in nvr_camera_mapping.
                        String key = string.Format("{0}_{1}", iOcxId.ToString(), iTargetChannel.ToString());
                        if (htPlayDevice.ContainsKey(key))
                            htPlayDevice[key] = "0";
                        else
                            htPlayDevice.Add(key, "0");

                        if (bNeedUpdateDB)
                            DoUpdateMappingFromPosition(iOcxId, iTargetChannel, "0");
                    }
                }
                else
                {
                    eResult = eOpenLiveResult.CloseFail;
                }

                return eResult;
            }
        }

        /// <summary>
        /// Doubles single quotes so a value fits inside a quoted SQL literal; for example, it's
        /// becomes it''s. A null value becomes an empty string.
        /// </summary>
        private static string EscapeSqlValue(object value)
        {
            return value == null ? "" : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Writes strDeviceId into the nvr_camera_mapping row for one cell. This NVR's rows,
        /// ordered by rowid, are indexed cell by cell across the add-ins, so the row index equals
        /// the number of cells before the target. For example, with arrPlayPath {"4","9"}, add-in 1
        /// channel 2 gives 4 + 2 = 6, the seventh row. If there are fewer rows than that, indexing
        /// throws, the error goes to debug output and false is returned. A position outside
        /// arrPlayPath updates nothing and still returns true.
        /// </summary>
        private bool DoUpdateMappingFromPosition(int iOCXId, int iChannelId, string strDeviceId)
        {
            bool    bResult = true;
            try
            {
                string     strSQL = String.Format("SELECT * FROM nvr_camera_mapping WHERE nvr_id='{0}' ORDER BY rowid", EscapeSqlValue(iNvrId));
                DataTable   dt = da.GetInfoData(strSQL).Tables[0];
                int         iStart = 0;
                bool        done = false;
                for (int i = 0; i < arrPlayPath.Length; i++)
                {
                    for (int j = 0; j < Convert.ToInt32(arrPlayPath[i]); j++)
                    {
                        // Only the first match is written, and the two breaks stop both loops.
                        if (i == iOCXId && j == iChannelId)
                        {
                            strSQL = String.Format("UPDATE nvr_camera_mapping SET device_id='{0}' WHERE rowid='{1}'",
                                                       EscapeSqlValue(strDeviceId), EscapeSqlValue(dt.Rows[iStart]["rowid"]));
                            da.UpdateInfoData(strSQL);
                            done = true;
                            break;
                        }
                        iStart++;
                    }
                    if (done)
                        break;
                }
            }
            catch (Exception ex)
            {
                bResult = false;
            
                Debug.WriteLine(ex.Message);
                Debug.WriteLine(ex.Source);
                Debug.WriteLine(ex.StackTrace);
            }

            return bResult;
        }
        
        /// <summary>
        /// Does nothing unless a camera is selected in strFocusCamera. Otherwise it calls
        /// SaveCurrentImage for every cell whose htPlayDevice value equals that device id,
        /// targeting a temporary folder under strRootPath_.
        /// </summary>
        private void DoOCXTempSnapshotByDeviceId()
        {
            if (strFocusCamera != "")
            {
                string[]    arrTemp;
                int         iOcxId;
                int         iOcxChannel;
                string strSnapPath = "";

                foreach (Object key in htPlayDevice.Keys)
                {
                    if (htPlayDevice[key].ToString() == strFocusCamera)
                    {
                        arrTemp = key.ToString().Split('_');
                        iOcxId = Convert.ToInt32(arrTemp[0]);
                        iOcxChannel = Convert.ToInt32(arrTemp[1]);

                        strSnapPath = String.Format("{0}\\{1}\\", strRootPath_, strTempSnapName);

                        // An existing temporary folder is deleted and recreated so that old images
                        // do not remain. A folder that does not exist is not created here, and the
                        // path is handed to the add-in as it is.
                        if (Directory.Exists(strSnapPath))
                        {
                            try
                            {
                                Directory.Delete(strSnapPath, true);
                                Directory.CreateDirectory(strSnapPath);
                            }
                            catch (Exception ex)
                            {
                                Debug.WriteLine(ex.Message);
                                Debug.WriteLine(ex.StackTrace);
                                Debug.WriteLine(ex.Source);
                            }
                        }

                        // The channel is selected before SaveCurrentImage, which is given a
                        // subfolder named by the device id. Afterwards the add-in's scale view is
                        // restored from its arrPlayArgs entry.
                        addIns[iOcxId].SetSelectChannel(iOcxChannel);
                        addIns[iOcxId].SaveCurrentImage(strSnapPath + strFocusCamera + "\\", 1); // To .jpg
                        addIns[iOcxId].SetScaleView(Convert.ToInt32(arrPlayArgs[iOcxId]));
                    }
                }
            }
        }

        /// <summary>
        /// Removes the temporary snapshot folder and everything in it. A missing folder is skipped,
        /// and delete errors are only written to debug output.
        /// </summary>
        private void DoKillOCXTempSnapshotByDeviceId()
        {
            string strSnapFullPath = String.Format("{0}\\{1}", strRootPath_, strTempSnapName);
            if (Directory.Exists(strSnapFullPath))
            {
                try
                {
                    Directory.Delete(strSnapFullPath, true);
                }
                catch (Exception ex)
                {
                    Debug.WriteLine(ex.Message);
                    Debug.WriteLine(ex.StackTrace);
                    Debug.WriteLine(ex.Source);
                }
            }
        }

        /// <summary>
        /// Saves an image in format 1 of each cell whose device id matches a row in the device
        /// tables; cells with no matching row are skipped. The path is
        /// root\yyyyMMddHH\name_mac\yyyy-MM-dd-HH-mm-ss, with colons removed from the MAC, so
        /// 00:11:22:33:44:55 becomes 001122334455. The result is always true.
        /// </summary>
        private bool DoOCXSnapshot()
        {
            bool        bResult = true;
            string[]    arrTemp;
            string      strSnapPath;
            DataTable   dt;
            string      strSQL = "";

            foreach (Object key in htPlayDevice.Keys)
            {
                arrTemp = key.ToString().Split('_');
                strSQL = String.Format("SELECT * FROM avmediaserver AS A LEFT JOIN privilege_device AS B ON A.DeviceId=B.device_id " + 
                                       "LEFT JOIN privilege_device_additional AS C ON B.device_id = C.device_id " + 
                                       "WHERE A.DeviceId='{0}'", EscapeSqlValue(htPlayDevice[key]));
                dt = da.GetInfoData(strSQL).Tables[0];

                if (dt.Rows.Count > 0)
                {
                    DataRow     dr = dt.Rows[0];

                    strSnapPath = String.Format("{0}\\{1}\\{2}_{3}\\", strSnapPath_, DateTime.Now.ToString("yyyyMMddHH"),
                                              dr["device_name"].ToString(), dr["device_mac"].ToString().Replace(":", ""));

                    try
                    {
                        Directory.CreateDirectory(strSnapPath);
                    }
                    catch (Exception ex)
                    {
                        Debug.WriteLine(ex.Message);
                        Debug.WriteLine(ex.StackTrace);
                    }

                    // Selecting the channel first decides which cell SaveCurrentImage captures.
                    addIns[Convert.ToInt32(arrTemp[0])].SetSelectChannel(Convert.ToInt32(arrTemp[1]));
                    strSnapPath += DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
                    addIns[Convert.ToInt32(arrTemp[0])].SaveCurrentImage(strSnapPath, 1); // To .jpg
                }
            }

            // Scale views are restored afterwards by walking arrLiveType. Entries equal to "1" are
            // skipped and do not advance the add-in index. For example, arrLiveType {"0","1","0"}
            // gives addIns[0] arrPlayArgs[0] and addIns[1] arrPlayArgs[2].
            int     iOcxIndex = 0;
            for (int i = 0; i < arrLiveType.Length; i++)
            {
                if (arrLiveType[i] != "1")
                {
                    addIns[iOcxIndex].SetScaleView(Convert.ToInt32(arrPlayArgs[i]));
                    iOcxIndex++;
                }
            }
            return bResult;
        }

        /// <summary>
        /// Stops decoding on every channel of each add-in whose arrLiveType entry, taken at the
        /// add-in's own index, is "0". The number of channels comes from arrPlayPath.
        /// </summary>
        public void DoDecodeOff()
        {
            int     iCounter = 0;
            foreach (IAMCCtrlAddIn iAMCCtrlAddIn in addIns)
            {
                if (arrLiveType[iCounter] == "0")
                {
                    for (int j = 0; j < Convert.ToInt32(arrPlayPath[iCounter]); j++)
                    {
                        iAMCCtrlAddIn.DecodeOff(j);
                    }
                }
                iCounter++;
            }
        }

        /// <summary>
        /// Restarts decoding on exactly the channels that DoDecodeOff stops.
        /// </summary>
        public void DoDecodeOn()
        {
            int     iCounter = 0;
            foreach (IAMCCtrlAddIn iAMCCtrlAddIn in addIns)
            {
                if (arrLiveType[iCounter] == "0")
                {
                    for (int j = 0; j < Convert.ToInt32(arrPlayPath[iCounter]); j++)
                    {
                        iAMCCtrlAddIn.DecodeOn(j);
                    }
                }
                iCounter++;
            }
        }

        /// <summary>
        /// Loads this NVR's mapping rows joined with device, group and setting data, ordered by
        /// rowid, and only when its nvr_setting flag_enabled is '1'. With iStartIndex 8 and iCount
        /// 4 the query ends in "LIMIT 8,4", which returns the ninth to twelfth rows. An iStartIndex
        /// of -1, or a count of zero or less, returns all rows.
        /// </summary>
        private DataTable GetSpecificData(int iStartIndex, int iCount)
        {
            String     strLimit = "";
            if (iStartIndex != -1 && iCount > 0)
                strLimit = String.Format("LIMIT {0},{1}", iStartIndex.ToString(), iCount.ToString());

            String     strSQL = String.Format("SELECT * FROM nvr_camera_mapping AS Mapp LEFT JOIN nvr_setting AS SETT ON Mapp.nvr_id = SETT.nvr_id " + 
                                              "LEFT JOIN avmediaserver AS A ON Mapp.device_id = A.DeviceId " +
                                              "LEFT JOIN privilege_device AS B ON A.DeviceId = B.device_id " +
                                              "LEFT JOIN privilege_device_additional AS C ON B.device_id = C.device_id " +
                                              "LEFT JOIN privilege_device_group AS D ON B.device_group_id = D.device_group_id " +
                                              "WHERE SETT.flag_enabled='1' AND Mapp.nvr_id='{1}' " +
                                              "ORDER BY Mapp.rowid ASC {0}", strLimit, EscapeSqlValue(iNvrId));
            
            return da.GetInfoData(strSQL).Tables[0];
        }
        #endregion

        #region " App Manager "
        /// <summary>
        /// Sets the closing flag before stopping the players, so DoStopLivePlayer also shuts down
        /// the add-in processes and clears the panel. When SSH is in use, every running process
        /// named plink is then killed. A failure to kill one is written to debug output and the
        /// loop continues.
        /// </summary>
        public void CloseApplication()
        {
            lock (bClosingFlag)
            {
                bClosingFlag = true;
                DoStopLivePlayer();                
            }

            if (bIsUseSSH_)
            {
                Process[] arrProcess = Process.GetProcessesByName("plink");
                for (int i = 0; i < arrProcess.Length; i++)
                {
                    if (arrProcess[i].ProcessName == "plink")
                    {
                        try
                        {
                            arrProcess[i].Kill();
                        }
                        catch (Exception ex)
                        {
                            Debug.WriteLine(ex.Message);
                        }
                    }
                }
            }
        }

        #region " Kill Api or Live Player "
        /// <summary>
        /// Closes every channel of the add-ins whose arrLiveType entry is "0". Only when the
        /// closing flag is set does it go further: it shuts down each add-in process, empties
        /// addIns, addInProc and lstAddins, and removes all controls from the live panel. Without
        /// the flag, the add-ins stay loaded with all their channels closed.
        /// </summary>
        public void DoStopLivePlayer()
        {
            lock (bClosingFlag)
            {
                try
                {
                    int iCounter = 0;
                    foreach (IAMCCtrlAddIn iAMCCtrlAddIn in addIns)
                    {
                        if (arrLiveType[iCounter] == "0")
                        {
                            for (int j = 0; j < Convert.ToInt32(arrPlayPath[iCounter]); j++)
                            {
                                iAMCCtrlAddIn.LiveClose(j);
                            }
                        }
                        iCounter++;
                    }
                }
                catch (Exception ex)
                {
                    Debug.WriteLine(ex.Message);
                    Debug.WriteLine(ex.Source);
                    Debug.WriteLine(ex.StackTrace);
                }

                if(Convert.ToBoolean(bClosingFlag))
                {
                    for (int i = 0; i < addInProc.Count; i++)
                    {
                        try
                        {
                            addInProc[i].Shutdown();
                            addInProc[i] = null;
                        }
                        catch (Exception ex)
                        {
                            Debug.WriteLine(ex.Message);
                            Debug.WriteLine(ex.Source);
                            Debug.WriteLine(ex.StackTrace);
                        }
                    }

                    addIns.Clear();
                    addInProc.Clear();
                    lstAddins.Clear();

                    tlpLivePanel.Controls.Clear();
                }
            }
        }
        #endregion

        #region " DB Operation "
        /// <summary>
        /// Loads all enabled devices, with their privilege, additional and group data, into
        /// dtCurrentDevice. The DeviceId primary key is what lets Rows.Find work in the click and
        /// swap code; without it, Find throws MissingPrimaryKeyException. The table is reloaded
        /// after each switch attempt.
        /// </summary>
        public void DoGetAllDeviceList()
        {
            String strSQL = string.Format("SELECT * FROM avmediaserver AS A " +
                                          "LEFT JOIN privilege_device AS B ON A.DeviceId = B.device_id " +
                                          "LEFT JOIN privilege_device_additional AS C ON A.DeviceId = C.device_id " +
                                          "LEFT JOIN privilege_device_group AS D ON B.device_group_id = D.device_group_id " +
                                          "WHERE A.FlagEnabled='1' ORDER BY B.device_id ASC ", new String[] { });

            dtCurrentDevice = da.GetInfoData(strSQL).Tables[0];
            dtCurrentDevice.PrimaryKey = new DataColumn[] { dtCurrentDevice.Columns["DeviceId"] };
        }
        #endregion
        #endregion

        #region " Initialize "
        private void DoPrepareDeviceList()
        {
            DoGetAllDeviceList();
        }
        
        /// <summary>
        /// Resets the closing flag and reloads the device list and the direct-camera list before
        /// SetupGUI runs.
        /// </summary>
        public void SetLivePlayer()
        {
            bClosingFlag = false;

            DoPrepareDeviceList();
            PrepareCameraDirectList();
            SetupGUI();
        }
        #endregion

        #region " For Close, Timer Actions "
        /// <summary>
        /// Stops the players and the plink processes first, then calls PrepareSystemInfo. Only
        /// after that does it shut down or reboot the machine, and only when bNeedShutdown_ is set.
        /// </summary>
        private void MainControlPanel_FormClosed(object sender, FormClosedEventArgs e)
        {
            CloseApplication();
            PrepareSystemInfo();

            if (bNeedShutdown_)
                DoShutDwonRebootMachine(true);
        }

        private void timerSystemTime_Tick(object sender, EventArgs e)
        {
            this.lblCurrentSystemTime.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            if (sd.bSupported)
            {
                // CPU and RAM
                string  strProssor = sd.GetProcessorData();
                // The reading must contain "%", because only the number before it is parsed;
                // "85.5%" gives 85.5. Above 80 the icon turns red, and at or below 80 it turns
                // green. The Tag string records the current colour, so the image is replaced only
                // when the colour changes.
                double dPercent = double.Parse(strProssor.Substring(0, strProssor.IndexOf("%")));
                this.lblCPUUsage.Text = strProssor;
                if(dPercent > 80)
                {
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

                strProssor = sd.GetMemoryPData();
                dPercent = double.Parse(strProssor.Substring(0, strProssor.IndexOf("%")));
                this.lblRAMP.Text = strProssor;
                if (dPercent > 80)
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
                // Receive and send readings are treated as running totals, so each label shows the
                // change since the previous tick. The -1 sentinel makes the first tick show 0. For
                // example, 10,000 last tick and 12,500 now shows 2,500, formatted, with "/s"
                // appended.
                double dR = 0, dSen = 0;
                dPercent = sd.GetNetData(SystemData.NetData.Receive);
                dR = dPercent;
                if (dPreReceiverd == -1)
                    dPreReceiverd = dPercent;
                dPercent = dPercent - dPreReceiverd;
                dPreReceiverd = dR;

                this.lblRx.Text = sd.FormatBytes(dPercent) + "/s";

                dPercent = sd.GetNetData(SystemData.NetData.Send);
                dSen = dPercent;
                if (dPreSent == -1)
                    dPreSent = dPercent;
                dPercent = dPercent - dPreSent;
                dPreSent = dSen;

                this.lblTx.Text = sd.FormatBytes(dPercent) + "/s";
            }
        }
        #endregion
        #region " Form Action "
        /// <summary>
        /// When bNeedLogin_ is set, playback starts only if the CheckPrivilege dialog returns Yes.
        /// Any other result marks the form as closing, shuts down the parent process, empties the
        /// arguments file and closes the form. On both start paths DoPrepareMixedAddIns is queued
        /// to the thread pool and DoPlayAll is handed to UIThreadWork. Nothing in this method waits
        /// for the preparation to finish.
        /// </summary>
        private void MainControlPanel_Load(object sender, EventArgs e)
        {
            if (bNeedLogin_)
            {
                CheckPrivilege  frmCheckPri = new CheckPrivilege();
                frmCheckPri.StartPosition = FormStartPosition.CenterScreen;
                if (frmCheckPri.ShowDialog() == DialogResult.Yes)
                {
                    strUserName_ = frmCheckPri.strUserName;
                    // The greeting puts the localized HelloLabel text first and the user name
                    // second.
                    lblHello.Text = String.Format("{1}, {0}", strUserName_, htData["HelloLabel"].ToString());

                    int iTotal = 0;
                    for (int i = 0; i < arrPlayPath.Length; i++)
                        iTotal += Convert.ToInt32(arrPlayPath[i]);

                    ThreadPool.QueueUserWorkItem(new WaitCallback(DoPrepareMixedAddIns));

                    this.UIThreadWork(new MethodInvoker(DoPlayAll));
                }
                else
                {
                    bClosingFlag = true;
                    DoShutDownParentProcess();
                    DoModifyArgsFile("");
                    Close();
                }
            }
            else
            {
                // Without login, an empty name becomes "Guest" and the greeting text is fixed
                // English.
                if (strUserName_ == "")
                    strUserName_ = "Guest";

                lblHello.Text = String.Format("Hello, {0}", strUserName_);

                int iTotal = 0;
                for (int i = 0; i < arrPlayPath.Length; i++)
                    iTotal += Convert.ToInt32(arrPlayPath[i]);

                ThreadPool.QueueUserWorkItem(new WaitCallback(DoPrepareMixedAddIns));

                this.UIThreadWork(new MethodInvoker(DoPlayAll));
            }
        }

        private void OCX_OnMouseHoverLayoutView(object sender, DORSAZA.HostAddInViews.MouseEventArgs e)
        {
            DORSAZA.HostAddInViews.MouseEventArgs eTemp = e;

            this.UIThreadWork(new MethodInvoker(delegate
            {
                ColorDialog cd = new ColorDialog();
            }));
        }

        private void OCX_OnMouseHoverLiveView(object sender, DORSAZA.HostAddInViews.MouseEventArgs e)
        {
            DORSAZA.HostAddInViews.MouseEventArgs eTemp = e;

            this.UIThreadWork(new MethodInvoker(delegate
            {
                ColorDialog cd = new ColorDialog();
            }));
        }

        /// <summary>
        /// A double click on the layout view drops any pending selection, so the next single click
        /// starts a new swap.
        /// </summary>
        private void OCX_OnLButtonDblClkLayoutView(object sender, DORSAZA.HostAddInViews.MouseEventArgs e)
        {
            this.UIThreadWork(new MethodInvoker(delegate
            {
                strExPostion = "";
                strFocusCamera = "";
            }));
        }

        private void OCX_OnLButtonDblClkLiveView(object sender, DORSAZA.HostAddInViews.MouseEventArgs e)
        {
        }

        /// <summary>
        /// FocusChannel is 1-based, and 0 means no channel. If the sender is not an add-in or the
        /// calls fail, the handler continues with a null add-in and channel 0. Then no add-in
        /// matches in DoLayoutViewClickAction, and every add-in loses its focus rectangle. The work
        /// is then moved to the UI thread.
        /// </summary>
        private void OCX_OnLButtonDownLayoutView(object sender, DORSAZA.HostAddInViews.MouseEventArgs e)
        {
            int     iFocusChannel = 0;
            IAMCCtrlAddIn   avcOCX = null;
            try
            {
                avcOCX = (IAMCCtrlAddIn)sender;
                iFocusChannel = avcOCX.FocusChannel;
                avcOCX.SetFocusRectFlag(1);
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
                Debug.WriteLine(ex.StackTrace);
                Debug.WriteLine(ex.Source);

                iFocusChannel = 0;
                avcOCX = null;
            }

            this.UIThreadWork(new MethodInvoker(delegate
            {
                DoLayoutViewClickAction(avcOCX, iFocusChannel); 
            }));
        }

        /// <summary>
        /// Implements click-to-swap on the layout view. With no camera selected, a click stores the
        /// cell position in strExPostion and strTarget and its device id in strFocusCamera, then
        /// prepares the PTZ panel. A later click on a cell showing a different device runs
        /// DoOpeningChannel behind a wait window, shows any failure in a dialog and reloads the
        /// device list. A later click on a cell with the same device does nothing. Every other
        /// add-in loses its focus rectangle.
        /// </summary>
        private void DoLayoutViewClickAction(IAMCCtrlAddIn avcOCX, int iFocusChannel)
        {
            for (int i = 0; i < addIns.Count; i++)
            {
                try
                {
                    if (addIns[i] == avcOCX)
                    {
                        if (iFocusChannel > 0)
                        {
                            if (strFocusCamera != "")
                            {
                                string  strCurrentDevice = string.Format("{0}_{1}", i.ToString(), (iFocusChannel - 1).ToString());
                                string  strCurDeviceId = htPlayDevice[strCurrentDevice].ToString();

                                if (strFocusCamera != strCurDeviceId)
                                {
                                    string  strByeCalled = "";
                                    if (dtCurrentDevice.Rows.Find(strFocusCamera) != null)
                                        strByeCalled = dtCurrentDevice.Rows.Find(strFocusCamera)["device_name"].ToString();

                                    // The message names the selected camera when dtCurrentDevice
                                    // has it. When both the pending position and the clicked cell
                                    // hold cameras, the switch message is used instead.
                                    string  strMsg = String.Format("{1}...{0}", strByeCalled, htData["OpenChannelMsg"].ToString());
                                    if (strExPostion != "" && strCurDeviceId != "0")
                                        strMsg = String.Format("{0}...", htData["SwitchChannelMsg"].ToString());

                                    // The arguments are passed in the order DoOpeningChannel reads
                                    // them: the 1-based channel, the device id now in the clicked
                                    // cell and the add-in index. The returned object is the
                                    // eOpenLiveResult that DoOpeningChannel stored.
                                    object  result = WaitWindow.Show(DoOpeningChannel, strMsg,
                                                     new object[] { iFocusChannel, strCurDeviceId, i });

                                    eOpenLiveResult eResult = (eOpenLiveResult)result;
                                    if (eResult != eOpenLiveResult.Succeed)
                                    {
                                        SMessageDialog sd = new SMessageDialog();
                                        sd.bIsAutoClose = false;
                                        sd.TopMost = true;
                                        sd.TopLevel = true;

                                        // Each failure code maps to its own localized message.
                                        if (eResult == eOpenLiveResult.OverLimit)
                                            sd.lblMessage.Text = htData["OverLimitMsg"].ToString();
                                        else if (eResult == eOpenLiveResult.LiveFail)
                                            sd.lblMessage.Text = htData["OpenLiveFailMsg"].ToString();
                                        else if (eResult == eOpenLiveResult.CloseFail)
                                            sd.lblMessage.Text = htData["CloseLiveFailMsg"].ToString();
                                        else if (eResult == eOpenLiveResult.ProcessFail)
                                            sd.lblMessage.Text = htData["CameraOperateFailMsg"].ToString();

                                        sd.ShowDialog();
                                    }
                                    // The list is reloaded even after a failure, so later
                                    // Rows.Find calls see current data.
                                    DoPrepareDeviceList();

                                    if (Convert.ToBoolean(btnSwitch.Tag))
                                        DoClearAllFocus();
                                }
                            }
                            else
                            {
                                strExPostion = string.Format("{0}_{1}", i.ToString(), (iFocusChannel - 1).ToString());
                                strFocusCamera = htPlayDevice[strExPostion].ToString();

                                strTarget = i + "_" + (iFocusChannel - 1);
                                PreparePTZPanel();

                            }
                        }
                    }
                    else
                    {
                        addIns[i].SetFocusRectFlag(0);
                    }
                }
                catch (Exception ex)
                {
                    Debug.WriteLine(ex.Message);
                    Debug.WriteLine(ex.StackTrace);
                    Debug.WriteLine(ex.Source);
                }
            }

            // Runs after the loop with whatever selection remains. After a swap, DoOpeningChannel
            // has already cleared strFocusCamera, so an empty string is passed.
            ControlCameraDirectLight(strFocusCamera);
        }

        /// <summary>
        /// Captures the add-in and channel the same way as the layout-view handler: a 1-based
        /// channel, or a null add-in and channel 0 on failure. The work is then moved to the UI
        /// thread.
        /// </summary>
        private void OCX_OnLButtonDownLiveView(object sender, DORSAZA.HostAddInViews.MouseEventArgs e)
        {
            IAMCCtrlAddIn   avcOCX = null;
            int     iFocusChannel = 0;
            try
            {
                avcOCX = (IAMCCtrlAddIn)sender;
                iFocusChannel = avcOCX.FocusChannel;
                avcOCX.SetFocusRectFlag(1);
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
                Debug.WriteLine(ex.StackTrace);
                Debug.WriteLine(ex.Source);

                iFocusChannel = 0;
                avcOCX = null;
            }

            this.UIThreadWork(new MethodInvoker(delegate
            {
                DoLiveViewClickAction(avcOCX, iFocusChannel); 
            }));
        }

        /// <summary>
        /// Unlike the layout view, every click replaces the selection and no swap is attempted.
        /// strExPostion is set even when htPlayDevice has no entry for the cell. strFocusCamera and
        /// strTarget are set, and the PTZ panel prepared, only when an entry exists.
        /// </summary>
        private void DoLiveViewClickAction(IAMCCtrlAddIn avcOCX, int iFocusChannel)
        {
            for (int i = 0; i < addIns.Count; i++)
            {
                try
                {
                    if (addIns[i] == avcOCX)
                    {
                        if (iFocusChannel > 0)
                        {
                            strFocusCamera = "";

                            strExPostion = string.Format("{0}_{1}", i.ToString(), (iFocusChannel - 1).ToString());
                            if (htPlayDevice.ContainsKey(strExPostion))
                            {
                                strFocusCamera = htPlayDevice[strExPostion].ToString();

                                strTarget = i + "_" + (iFocusChannel - 1);
                                PreparePTZPanel();
                            }
                        }
                    }
                    else
                    {
                        addIns[i].SetFocusRectFlag(0);
                    }
                }
                catch (Exception ex)
                {
                    Debug.WriteLine(ex.Message);
                    Debug.WriteLine(ex.StackTrace);
                    Debug.WriteLine(ex.Source);
                }
            }

            ControlCameraDirectLight(strFocusCamera);
        }
        #endregion
    }
}
