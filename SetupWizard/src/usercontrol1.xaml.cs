/*
 * Code-behind for a setup screen that manages networked video devices: it finds devices on the
 * network, adds them from a scan or by hand, looks up their model, edits and deletes them, and
 * lets the user drag them into saved multi-block monitor layouts. On load it rebuilds the device
 * list and the layouts from the database, then starts a background network scan. Two
 * BackgroundWorkers do the slow work: one scans and one queries each queued device for its model
 * and configures it. Each worker fills a private list that its completion handler then applies to
 * the bound data on the UI thread. A dictionary keyed "IP:Port" records which devices are already
 * listed and is checked by the add, scan and delete handlers; edits keep a snapshot copy so that
 * cancel can restore the row.
 */
namespace SetupWizard
{
    using Microsoft.Windows.Controls;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Diagnostics;
    using System.ComponentModel;
    using MelbeTra.Interop;
    using System.Windows.Documents;

    public partial class UserControl1 : UserControl, IComponentConnector, IStyleConnector
    {
        #region Member class
        private CGIFunction m_CGI = null;
        private DataBase m_DB = null;
        /// <summary>
        /// Runs the network scan. Its results go to m_TemplateScanList first and reach the bound
        /// ScanList only in the completion handler.
        /// </summary>
        private BackgroundWorker m_ThreadeSearchDevice = null;
        /// <summary>
        /// Runs model lookup and device configuration for the groups queued in
        /// m_TemplateGetModelList, one batch per run.
        /// </summary>
        private BackgroundWorker m_ThreadeGeModel = null;
        /// <summary>
        /// Scan results collected by the scan worker, held until its completion handler moves them
        /// into Scanresult.ScanList and clears this list.
        /// </summary>
        private List<ScanResultData> m_TemplateScanList = null;
        /// <summary>
        /// Snapshot of the device row being edited, taken when editing starts; cancel copies name,
        /// address, port and credentials back from it.
        /// </summary>
        private CameraData m_TemplateEditCameraData = null;
        /// <summary>
        /// Points to the scan row chosen for editing until the login dialog confirms, and from then
        /// on to a copy of that row that ScanDataEditCancel restores from.
        /// </summary>
        private ScanResultData m_TemplateEditScanResultData = null;
        private UserData m_TemplateEditUserData = null;
        /// <summary>
        /// Queue of groups waiting for model lookup, filled by the add and get-model handlers and
        /// drained by the worker under a lock on the list itself.
        /// </summary>
        private List<CameraGroup> m_TemplateGetModelList = null;
        /// <summary>
        /// Groups handled in the current worker run, passed to the completion handler so that each
        /// group's new child channels are moved into its visible list on the UI thread.
        /// </summary>
        private List<CameraGroup> m_TemplateGetModel_NVRList = null;
        /// <summary>
        /// Groups waiting for delete confirmation, filled before a confirmation window opens and
        /// cleared when the user confirms or cancels.
        /// </summary>
        private List<CameraGroup> m_TemplateDeletList = null;
        private SearchDevice m_SearchDevice = null;
        /// <summary>
        /// True while Updatelayout syncs the block-count radio buttons to a chosen layout, so that
        /// UpdateBlockNum does not resize that layout as the buttons change.
        /// </summary>
        private bool m_TemplateChangeLayoutcontent = false;
        /// <summary>
        /// Used as a set of "IP:Port" keys for the devices in Camerdata.CameraList; the value is
        /// always 1. It blocks duplicate adds and marks scan rows that are already added.
        /// </summary>
        private Dictionary<string,int> m_CameraListManger = null;
        /// <summary>
        /// Layer that holds the drag preview. It is set only while a drag is running so that
        /// QueryContinueDrag can refresh it.
        /// </summary>
        private AdornerLayer m_AdornerLayer;
        #endregion
        #region public class
        public ScanResult Scanresult { get; set; }
        public CamerData Camerdata { get; set; }
        public ManualDevice Manualdevice { get; set; }
        public MultipleData Multipledata { get; set; }
        public DeviceConfigUI DeviceConfigui { get; set; }
        public UserAccount Useraccount { get; set; }
        public LayOut Layout { get; set; }
        public LocaLization Localization { get; set; }
        #endregion
        #region Layout drap&drop Member
        
        /// <summary>
        /// Drag hover state; in this code it is only reset to its empty values after each drag
        /// ends.
        /// </summary>
        TreeViewItem mHoveredItem;
        DateTime mStartHoverTime = DateTime.MinValue;
        #endregion

        public UserControl1()
        {
            // The view models are created before InitializeComponent because they are plain
            // auto-properties with no change notification, so bindings built during
            // InitializeComponent would not see instances assigned later.
            Localization = new LocaLization();

            Scanresult = new ScanResult();
            Camerdata = new CamerData();
            Manualdevice = new ManualDevice();
            Multipledata = new MultipleData();
            DeviceConfigui = new DeviceConfigUI();
            Useraccount = new UserAccount();
            Layout = new LayOut();
            InitializeComponent();
        }
        #region function
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                //Member init
                m_CameraListManger = new Dictionary<string, int>();
                m_TemplateChangeLayoutcontent = false;
                m_SearchDevice = new SearchDevice();
                m_CGI = new CGIFunction();
                m_DB = new DataBase("server=127.0.0.1;uid=root;pwd=YOUR_DB_PASSWORD;database=AVM600System");
                m_TemplateDeletList = new List<CameraGroup>();
                m_TemplateScanList = new List<ScanResultData>();
                m_TemplateGetModelList = new List<CameraGroup>();
                m_TemplateGetModel_NVRList = new List<CameraGroup>();
                m_ThreadeSearchDevice = new BackgroundWorker();
                m_ThreadeSearchDevice.DoWork += m_ThreadeSearchDevice_DoWork;
                m_ThreadeSearchDevice.RunWorkerCompleted += m_ThreadeSearchDevice_RunWorkerCompleted;
                m_ThreadeGeModel = new BackgroundWorker();
                m_ThreadeGeModel.DoWork += m_ThreadeGeModel_DoWork;
                m_ThreadeGeModel.RunWorkerCompleted += m_ThreadeGeModel_RunWorkerCompleted;
                //END

                //devicelist init
                List<CameraData> LoadData = null;
                // Rows come back flat, one per device or channel. The loop below groups them by IP
                // and port.
                m_DB.LoadAllCamera(out LoadData);
                try
                {
                    // Each pass takes the first remaining row, collects every row with the same IP
                    // and port, wraps them in one CameraGroup and removes them. For example, rows
                    // A and B on host H port 80 and row C on host K port 81 give two groups, {A,
                    // B} and {C}, after two passes. The loop always ends because temp includes
                    // LoadData[0] itself.
                    while (LoadData.Count > 0)
                    {
                        var result = from c in LoadData
                                     where c.IP == LoadData[0].IP &&
                                           c.Port == LoadData[0].Port
                                     select c;
                        List<CameraData> temp = result.ToList();
                        if (temp.Count > 0)
                        {
                            Camerdata.CameraList.Add(new CameraGroup(temp, Localization));
                        }
                        foreach (CameraData item in temp)
                        {
                            LoadData.Remove(item);
                        }
                    }
                    // Registers every loaded group's "IP:Port" so later scans mark these devices
                    // as already added and add handlers skip them.
                    foreach (var i in Camerdata.CameraList)
                    {
                        if (!m_CameraListManger.ContainsKey(i.IP + ":" + i.Port))
                        {
                            m_CameraListManger.Add(i.IP + ":" + i.Port, 1);
                        }
                    }
                }catch(Exception ex)
                {
                    Trace.WriteLine(ex.Message);
                }
                //END
                //LayoutContentList init
                string layoutCountList;
                List<string> allDevicecode;
                // layoutCountList is a comma-separated list of block counts, one per layout.
                // allDevicecode lists the device id for every block of every layout in order, with
                // "0" for an empty block.
                m_DB.GetLayout(out layoutCountList, out allDevicecode);
                // LayoutCount is the number of filled blocks across all layouts. For example,
                // codes [a, 0, 0, 0, b] give 2.
                int LayoutCount = 0;
                foreach (string item in allDevicecode)
                {
                    if (item != "0")
                    {
                        LayoutCount++;
                    }
                }
                Layout.LayoutCount = LayoutCount;
                string[] layoutCtList = layoutCountList.Split(',');
                Layout.LayoutContentList.Clear();
                int countDevice = 0;
                try
                {
                    // Each numeric entry becomes one LayoutContent with that many blocks. Entries
                    // that do not parse are skipped and use no device codes. For example, "4,1"
                    // with codes [a, 0, 0, 0, b] gives a 4-block layout showing a in its first
                    // block and a 1-block layout showing b. countDevice walks the codes in block
                    // order.
                    foreach (string item in layoutCtList)
                    {
                        int templayoutCount=0;
                        if (Int32.TryParse(item, out templayoutCount))
                        {
                            LayoutContent tempLayoutContent = new LayoutContent();
                            for (int i = 0; i < templayoutCount; i++)
                            {
                                BlockData temBlockdata = new BlockData();
                                // With no stored codes, every block stays empty and countDevice
                                // does not advance.
                                if (allDevicecode.Count != 0)
                                {
                                    // The code is matched first against each group's own id and
                                    // then against that group's children. A match raises the
                                    // device's IsLayout count, which tracks how many blocks show
                                    // that device.
                                    foreach (var cam in Camerdata.CameraList)
                                    {
                                        if (cam.CameraDB.Deviceid == allDevicecode[countDevice])
                                        {
                                            cam.IsLayout++;
                                            temBlockdata.Cameradata = cam;
                                            break;
                                        }
                                        else
                                        {
                                            foreach (var cami in cam.List)
                                            {
                                                if (cami.CameraDB.Deviceid == allDevicecode[countDevice])
                                                {
                                                    cami.IsLayout++;
                                                    temBlockdata.Cameradata = cami;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    countDevice++;
                                }
                                tempLayoutContent.List.Add(temBlockdata);
                            }
                            Layout.LayoutContentList.Add(tempLayoutContent);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.Message);
                }
                // The scan runs in the background and its completion handler fills the scan list.
                // Checking the first layout button then calls Updatelayout(0), which makes the
                // first layout current.
                m_ThreadeSearchDevice.RunWorkerAsync();
                radiobutton_layout_index1.IsChecked = true;
                //END 
                 

            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Runs on the UI thread after the model worker finishes. It moves each NVR's new child
        /// channels from TempList into the visible List, so the bound collections change only on
        /// the UI thread.
        /// </summary>
        private void m_ThreadeGeModel_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            foreach (var i in m_TemplateGetModel_NVRList)
            {
                foreach (var j in i.TempList)
                {
                    i.List.Add(j);
                }
                i.TempList.Clear();
            }
            m_TemplateGetModel_NVRList.Clear();
            DeviceConfigui.ListBusy.Busy(false, "Please Wait...");
            // Devices queued while the worker was running are looked up in a new run.
            if (m_TemplateGetModelList.Count > 0)
            {
                m_ThreadeGeModel.RunWorkerAsync();
            }
        }
        private void m_ThreadeGeModel_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The batch is copied and the queue emptied under the lock, so add handlers can
                // keep queueing while this run works on its snapshot. Anything added now is picked
                // up by the re-run in the completion handler.
                DeviceConfigui.ListBusy.Busy(true, "Get Model Name ... ");
                m_TemplateGetModel_NVRList.Clear(); 
                List<CameraGroup> work;
                lock (m_TemplateGetModelList)
                {
                    work = new List<CameraGroup>(m_TemplateGetModelList);
                    m_TemplateGetModelList.Clear();
                }
                for (int idx = 0; idx < work.Count; idx++)
                {
                    string mode;
                    string nvrInfo;
                    int nvrCount;
                    CameraGroup temp = work[idx];
                    // The device reports its model info, a mode string and its channel count.
                    // GetModelName then fills temp's type flags and group id from that info
                    // through the ref parameter.
                    m_CGI.GetModel(temp.IP, temp.Port, temp.Account, temp.Password, out nvrInfo, out mode, out nvrCount);
                    // Source channels are reset before classification, so a device whose type
                    // changed does not keep an old channel; the model's paths then stand.
                    temp.CameraDB.SourceCh = temp.CameraDB.ScaledSourceCh = "";
                    m_DB.GetModelName(nvrInfo, ref temp);
                    // The type flags are strings, so only the exact value "True" selects the NVR
                    // or DVR path.
                    if(temp.CameraDB.IsNVR=="True")
                    {
                        temp.CameraDB.SourceCh = temp.CameraDB.ScaledSourceCh = "/ch0";
                        m_DB.SaveDevice(temp);
                        CameraData tempcam;
                        string tempname = temp.DeviceName;
                        // Creates one child per channel, named after the parent with a suffix and
                        // using paths /ch1 to /chN. For example, nvrCount 4 on "Lobby" gives
                        // Lobby_1 to Lobby_4. Each child gets a cleared Deviceid before it is
                        // saved and is kept in TempList until the completion handler shows it.
                        for (int i=1;i<=nvrCount;i++)
                        {
                            tempcam = new CameraData(temp);
                            tempcam.IsChild = true;
                            tempcam.IsGroupDevice = false;
                            tempcam.CameraDB.Deviceid = "";
                            tempcam.DeviceName = tempname + "_" + i;
                            tempcam.CameraDB.SourceCh = tempcam.CameraDB.ScaledSourceCh = "/ch" + i;
                            m_DB.SaveDevice(tempcam);
			                m_CGI.SetNVRSubStream(tempcam.IP, tempcam.Port, tempcam.Account, tempcam.Password, i, 15);
                            temp.TempList.Add(tempcam);
                        }
                         // The user count is set to the channel count plus two; with 4 channels
                         // the device gets 6.
                         m_CGI.SetUserCount(temp.IP, temp.Port, temp.Account, temp.Password, nvrCount + 2);
                    }
                    else if(temp.CameraDB.IsDVR=="True")
                    {
                        temp.CameraDB.SourceCh = temp.CameraDB.ScaledSourceCh = "/ch0";
                        m_DB.SaveDevice(temp);
                    }
                    else
                    {
                        // A plain camera is a single device, not a group. Stream defaults for its
                        // group id are pushed only when the device reported a non-empty mode and
                        // the database has a default setting for that group.
                        temp.IsGroupDevice =false;
                        m_DB.SaveDevice(temp);
                        //get Resolution from DataBase &SetResolution
                        CameraDefaultSetting defalutSetting;
                        if (mode != "" && m_DB.GetCameraDefaultSetting(temp.CameraDB.Groupid, out defalutSetting))
                        {
                            m_CGI.SetCameraStream(temp.IP, temp.Port, temp.Account, temp.Password, defalutSetting);
                        }
                    }
                    // Every processed device is recorded, including DVRs and plain cameras whose
                    // TempList stays empty, so the completion handler can walk them all.
                    m_TemplateGetModel_NVRList.Add(temp); 
                }
                work.Clear();

            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Runs on the UI thread. It copies the scan results into the bound ScanList and sets IsAdd
        /// to false on rows whose "IP:Port" is already a listed device, then empties the staging
        /// list for the next scan.
        /// </summary>
        private void m_ThreadeSearchDevice_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Scanresult.ScanList.Clear();

            foreach (var i in m_TemplateScanList)
            {
                if (m_CameraListManger.ContainsKey(i.IP + ":" + i.Port))
                {
                    i.IsAdd = false;
                }
                Scanresult.ScanList.Add(i);
            }
            m_TemplateScanList.Clear();
            DeviceConfigui.ScanBusy.Busy(false, "Please Wait...");

        }
        private void m_ThreadeSearchDevice_DoWork(object sender, DoWorkEventArgs e)
        {
            DeviceConfigui.ScanBusy.Busy(true, "Scan Device ... ");
            int result = 0;
            // The device count comes first because GetDeviceList is asked for exactly that many
            // entries. A count of 0 or less adds nothing, and the completion handler then shows an
            // empty list.
            result = m_SearchDevice.GetDeviceCount();
            if (result > 0)
            {
                DEVICE_INFO[] temp = m_SearchDevice.GetDeviceList(result);
                ScanResultData insertdata;
                foreach (var i in temp)
                {
                    insertdata = new ScanResultData();
                    insertdata.ID = i.nID;
                    insertdata.DNS = i.chDNS;
                    insertdata.Gateway = i.chGateWay;
                    insertdata.IP = i.chIPAddress;
                    insertdata.Mac = i.chMAC;
                    // Port is kept as a string so it matches the string keys and comparisons used
                    // elsewhere.
                    insertdata.Port = i.nPortNumber.ToString();
                    insertdata.Subnet = i.chNetMask;
                    m_TemplateScanList.Add(insertdata);
                }
            }
        }
        private void button_deivce_scanadd_Click(object sender, RoutedEventArgs e)
        {
            List<ScanResultData> temp = new List<ScanResultData>();
            // When no lookup is running the queue is emptied first, so this run handles only the
            // devices added by this click. While the worker is busy the queue is left alone so
            // pending devices are not lost.
            if (!m_ThreadeGeModel.IsBusy)
            {
                m_TemplateGetModelList.Clear();
            }
            foreach (var i in Scanresult.ScanList)
            {
                
                // Only selected rows whose "IP:Port" is not yet listed are added. The key is
                // registered at once, so the same device selected twice in one pass is added only
                // once.
                if (i.Selected &&
                    !m_CameraListManger.ContainsKey(i.IP + ":" + i.Port)
                    )
                {
                    m_CameraListManger.Add(i.IP + ":" + i.Port, 1);
                    temp.Add(i);
                    CameraGroup data = new CameraGroup(i);
                    data.ShowName_GetModelName = Localization.DeviceConfig_CameraList_GridView_Button_GetModelName;
                    data.ShowName_CameraOP = Localization.DeviceConfig_CameraList_GridView_Button_CmaeraOperate;
                    data.DeviceName = Scanresult.DefaultName;
                    Camerdata.CameraList.Add(data); 
                    m_DB.SaveDevice(data); 
                    lock (m_TemplateGetModelList)
                    {
                        m_TemplateGetModelList.Add(data);
                    }
}
            }
            // If the worker is busy, the devices just queued are handled by the re-run that its
            // completion handler starts when the queue is not empty.
            if (!m_ThreadeGeModel.IsBusy)
            {
                m_ThreadeGeModel.RunWorkerAsync();
            }
            // The flags are reset only after the loop because the loop is still reading ScanList.
            foreach (var i in temp)
            {
                i.IsAdd = i.Selected = false;
            }
            temp.Clear();
            temp = null; 
        }
        #endregion
        #region camerdata event
        /// <summary>
        /// Climbs the visual tree from the clicked element to its TreeListViewItem and returns that
        /// row's Header. The sender must be inside such a row.
        /// </summary>
        private CameraData GetCamerData(object sender)
        {
            DependencyObject obj = (DependencyObject)sender;
            while (!(obj is TreeListViewItem))
            {
                obj = VisualTreeHelper.GetParent(obj);
            }
            TreeListViewItem lvi = (TreeListViewItem)obj;
            return (CameraData)lvi.Header;
        }
        /// <summary>
        /// Same walk as GetCamerData, but the Header is cast to CameraGroup. This works only for
        /// top-level rows.
        /// </summary>
        private CameraGroup GetCameraGroup(object sender)
        {
            DependencyObject obj = (DependencyObject)sender;
            while (!(obj is TreeListViewItem))
            {
                obj = VisualTreeHelper.GetParent(obj);
            }
            TreeListViewItem lvi = (TreeListViewItem)obj;
            return (CameraGroup)lvi.Header;
        }
        private void button_cameradata_edit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Cursor = Cursors.Wait;
                // Only one row may be edited at a time. If any group or child is already in edit
                // mode the click is ignored, and the finally block still restores the cursor.
                foreach (var i in Camerdata.CameraList)
                {
                    if (i.IsEdit)
                    {
                        return;
                    }
                    foreach (var j in i.List)
                    {
                        if (j.IsEdit)
                        {
                            return;
                        }
                    }
                }
                CameraData temp = GetCamerData(sender);
                temp.IsEdit = true;
                // A copy is kept rather than the row itself, so cancel can restore the values from
                // before the edit.
                m_TemplateEditCameraData = new CameraData(temp);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
            }
            finally
            {
                Cursor = Cursors.Arrow;
            }
        }
        private void textbox_cameradata_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                CameraDataEditCancel(sender);
            }
            else if (e.Key == Key.Return)
            {
                CameraDataEditSave(sender);
            }
        }
        private void button_cameradata_save_Click(object sender, RoutedEventArgs e)
        {
            CameraDataEditSave(sender);
        }
        private void button_cameradata_cancel_Click(object sender, RoutedEventArgs e)
        {
            CameraDataEditCancel(sender);
        }
        private void CameraDataEditSave(object sender)
        {
            CameraData temp = GetCamerData(sender);
            // A child channel is saved on its own. A top-level group is saved and then pushes its
            // account and password to every child channel, and each child is saved too.
            if (temp.IsChild)
            {
                m_DB.SaveDevice(temp);  
            }
            else
            {
                CameraGroup parent= GetCameraGroup(sender);
                m_DB.SaveDevice(parent);
                //save child
                foreach ( var i in parent.List)
                {
                    i.Account = parent.Account  ;
                    i.Password = parent.Password;
                    m_DB.SaveDevice(i);
                }
            }
            temp.IsEdit = false;
        }
        /// <summary>
        /// Restores only name, IP, port, account and password from the snapshot; other fields
        /// changed during the edit are kept.
        /// </summary>
        private void CameraDataEditCancel(object sender)
        {
            CameraData temp = GetCamerData(sender);
            temp.DeviceName = m_TemplateEditCameraData.DeviceName;
            temp.IP = m_TemplateEditCameraData.IP;
            temp.Port = m_TemplateEditCameraData.Port;
            temp.Account = m_TemplateEditCameraData.Account;
            temp.Password = m_TemplateEditCameraData.Password;
            temp.IsEdit = false;
        }
        private void button_cameradata_getmodel_Click(object sender, RoutedEventArgs e)
        {
            // Works only when the worker is idle: the queue is replaced with this one group.
            // Clicks while a lookup is running are ignored.
            if (!m_ThreadeGeModel.IsBusy)
            {
                m_TemplateGetModelList.Clear();
                m_TemplateGetModelList.Add(GetCameraGroup(sender)); 
                m_ThreadeGeModel.RunWorkerAsync();
            } 
        }
        private void button_cameradata_manualadd_Click(object sender, RoutedEventArgs e)
        {
            if (!m_ThreadeGeModel.IsBusy)
            {
                m_TemplateGetModelList.Clear();
            }
            // A manual device whose "IP:Port" is already listed is ignored without any message.
            if (!m_CameraListManger.ContainsKey(Manualdevice.IP + ":" + Manualdevice.Port))
            {
                CameraGroup temp = new CameraGroup(Manualdevice);
                temp.ShowName_GetModelName = Localization.DeviceConfig_CameraList_GridView_Button_GetModelName;
                temp.ShowName_CameraOP = Localization.DeviceConfig_CameraList_GridView_Button_CmaeraOperate;
                m_CameraListManger.Add(temp.IP + ":" + temp.Port, 1);
                Camerdata.CameraList.Add(temp);
                m_DB.SaveDevice(temp);
                lock (m_TemplateGetModelList)
                {
                    m_TemplateGetModelList.Add(temp);
                }
                if (!m_ThreadeGeModel.IsBusy)
                {
                    m_ThreadeGeModel.RunWorkerAsync();
                } 
            } 
        }
        private void button_cameradata_apply_Click(object sender, RoutedEventArgs e)
        {
            // Applies the shared account and password to every selected group and to all of its
            // child channels, saving each one.
            foreach (var i in Camerdata.CameraList)
            {
                if (i.Selected)
                {
                    i.Account = Multipledata.Account;
                    i.Password = Multipledata.Password;
                    m_DB.SaveDevice(i);
                    foreach (var j in i.List)
                    {
                        j.Account = Multipledata.Account;
                        j.Password = Multipledata.Password;
                        m_DB.SaveDevice(j);
                    }
                }
            }
        }
        private void button_cameradata_deleteselect_Click(object sender, RoutedEventArgs e)
        {
            // Collects the selected groups and waits for the confirmation window; nothing is
            // deleted until button_childwindow_selectdelete_Click runs.
            m_TemplateDeletList.Clear();
            foreach (var i in Camerdata.CameraList)
            {
                if (i.Selected)
                {
                    m_TemplateDeletList.Add(i);
                }
            }
            childwindow_deleteselecteddevice.Show();
        }
        private void button_cameradata_rescannetwork_Click(object sender, RoutedEventArgs e)
        {
            // Rows are removed one at a time from the front until the list is empty, then a fresh
            // scan starts. Clicks while a scan is running are ignored.
            if (!m_ThreadeSearchDevice.IsBusy)
            {
                int numcount = Scanresult.ScanList.Count;
                for (int i = 0; i < numcount; i++)
                {
                    Scanresult.ScanList.RemoveAt(0);
                }
                m_ThreadeSearchDevice.RunWorkerAsync();
            }
        }
        private void button_cameradata_delete_Click(object sender, RoutedEventArgs e)
        {
            m_TemplateDeletList.Clear();
            m_TemplateDeletList.Add(GetCameraGroup(sender));
            childwindow_deletedevice.Show();
        }
        private void checkbox_cameradata_select_Checked(object sender, RoutedEventArgs e)
        {

        }
        private void checkbox_cameradata_select_Unchecked(object sender, RoutedEventArgs e)
        {

        }
        private void button_childwindow_delete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Cursor = Cursors.Wait;
                // For each group, its children are deleted from the database before the group
                // itself. The group is then removed from the list.
                foreach (var i in m_TemplateDeletList)
                {
                    foreach (var j in i.List)
                    {
                        m_DB.DeleteDevice(j);
                    }
                    m_DB.DeleteDevice(i);
                    Camerdata.CameraList.Remove(i);
                    // Dropping the key lets the device be added again, and matching scan rows get
                    // their IsAdd flag back.
                    if (m_CameraListManger.ContainsKey(i.IP+":"+i.Port))
                    {
                        m_CameraListManger.Remove(i.IP + ":" + i.Port);
                        var result = from c in Scanresult.ScanList
                                     where c.IP == i.IP &&
                                           c.Port == i.Port
                                     select c;
                        foreach (var j in result)
                        {
                            j.IsAdd = true;
                        }
                    }
                }
                // The deleted groups are removed from the layouts, and the updated layouts are
                // saved under "2".
                Layout.DeleteDeivce(m_TemplateDeletList);
                m_DB.SaveLayout(Layout.LayoutContentList, "2");
                m_TemplateDeletList.Clear();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
            }
            finally
            {
                // The window closes and the cursor is restored even if a delete throws.
                childwindow_deletedevice.Close();
                Cursor = Cursors.Arrow;
            }
        }
        private void button_childwindow_cancel_Click(object sender, RoutedEventArgs e)
        {
            m_TemplateDeletList.Clear();
            childwindow_deletedevice.Close();
        }
        private void button_childwindow_selectdelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Cursor = Cursors.Wait;
                foreach (var i in m_TemplateDeletList)
                {
                    foreach (var j in i.List)
                    {
                        m_DB.DeleteDevice(j);
                    }
                    m_DB.DeleteDevice(i);
                    Camerdata.CameraList.Remove(i);
                    if (m_CameraListManger.ContainsKey(i.IP + ":" + i.Port))
                    {
                        m_CameraListManger.Remove(i.IP + ":" + i.Port);
                        var result = from c in Scanresult.ScanList
                                     where c.IP == i.IP &&
                                           c.Port == i.Port
                                     select c;
                        foreach (var k in result)
                        {
                            k.IsAdd = true;
                        }
                    }
                    // This runs once for each group in the loop, and each call gets the whole
                    // pending list.
                    Layout.DeleteDeivce(m_TemplateDeletList);

                }
                // The stored layout "2" is deleted and then written again from the current
                // layouts.
                m_DB.DeleteLayout("2");
                m_DB.SaveLayout(Layout.LayoutContentList, "2");
                m_TemplateDeletList.Clear();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
            }
            finally
            {
                childwindow_deleteselecteddevice.Close();
                Cursor = Cursors.Arrow;
            }
        }
        private void button_childwindow_selectcancel_Click(object sender, RoutedEventArgs e)
        {
            m_TemplateDeletList.Clear();
            childwindow_deleteselecteddevice.Close();
        }
        #endregion
        #region scan event
        private void button_scandata_save_Click(object sender, RoutedEventArgs e)
        {
            ScanDataEditSave(sender);
        }
        private void button_scandata_edit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Cursor = Cursors.Wait;
                foreach (var i in Scanresult.ScanList)
                {
                    if (i.IsEdit)
                    {
                        return;
                    }
                }
                // Only one scan row may be edited at a time. The chosen row waits for the login
                // dialog, which supplies the credentials needed to change the device.
                m_TemplateEditScanResultData = GetScanResultData(sender);
                childwindow_scandevice_login.Show();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
            }
            finally
            {
                Cursor = Cursors.Arrow;
            }
        }
        private void button_scandata_cancel_Click(object sender, RoutedEventArgs e)
        {
            ScanDataEditCancel(sender);
        }
        private ScanResultData GetScanResultData(object sender)
        {
            DependencyObject obj = (DependencyObject)sender;
            while (!(obj is ListViewItem))
            {
                obj = VisualTreeHelper.GetParent(obj);
            }
            ListViewItem lvi = (ListViewItem)obj;
            return (ScanResultData)lvi.Content;
        }
        private void button_childwindow_scandevice_login_cancel_Click(object sender, RoutedEventArgs e)
        {
            childwindow_scandevice_login.Close();
        }
        private void button_childwindow_scandevice_login_enter_Click(object sender, RoutedEventArgs e)
        {
            // The credentials go onto the live row and a copy is taken afterwards, so a later
            // cancel restores the address fields but keeps these credentials.
            m_TemplateEditScanResultData.IsEdit = true;
            m_TemplateEditScanResultData.Account = textbox_childwindow_scandevice_login_username.Text;
            m_TemplateEditScanResultData.Password = textbox_childwindow_scandevice_login_password.Text;
            m_TemplateEditScanResultData = new ScanResultData(m_TemplateEditScanResultData);
            childwindow_scandevice_login.Close();
            textbox_childwindow_scandevice_login_username.Text = textbox_childwindow_scandevice_login_password.Text = "";
        }
        private void ScanDataEditCancel(object sender)
        {
            // Restores only IP, port, subnet and gateway, which are the fields edited in the scan
            // list.
            ScanResultData temp = GetScanResultData(sender);
            temp.IP = m_TemplateEditScanResultData.IP;
            temp.Port = m_TemplateEditScanResultData.Port;
            temp.Subnet = m_TemplateEditScanResultData.Subnet;
            temp.Gateway = m_TemplateEditScanResultData.Gateway;
            temp.IsEdit = false;
        }
        /// <summary>
        /// Builds a device record from the edited row and sends it to the device with the row's
        /// credentials. A result of 1 shows the success window; any other value shows the failure
        /// window. Edit mode ends either way.
        /// </summary>
        private void ScanDataEditSave(object sender)
        {
            ScanResultData data = GetScanResultData(sender);
            DEVICE_INFO temp = new DEVICE_INFO();
            temp.chDNS = data.DNS;
            int portNum;
            // If the port text does not parse, the record uses 80; for example, "abc" or an empty
            // string both send port 80.
            if (Int32.TryParse(data.Port, out portNum))
            {
                temp.nPortNumber = portNum;
            }
            else
            {
                temp.nPortNumber = 80;
            }
            temp.chGateWay = data.Gateway;
            temp.chIPAddress = data.IP;
            temp.chMAC = data.Mac;
            temp.chNetMask = data.Subnet;
            temp.chPassword = data.Password;
            temp.nID = data.ID;
            temp.chUserName = data.Account;
            int result = m_SearchDevice.SetDeviceInfo(temp, data.Account, data.Password);
            if (result == 1)
            {
                childwindow_scandevice_savesucess.Show();
            }
            else
            {
                childwindow_scandevice_savefail.Show();
            }
            data.IsEdit = false;
        }
        private void textbox_scandata_ip_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ScanDataEditSave(sender);
            }
            else if (e.Key == Key.Escape)
            {
                ScanDataEditCancel(sender);
            }
        }
        #endregion
        #region layout event
        /// <summary>
        /// Climbs from the clicked element to the nearest ContentPresenter, whose Content is the
        /// layout block the element belongs to.
        /// </summary>
        private BlockData GetLayoutBlockData(object sender)
        {
            DependencyObject obj = (DependencyObject)sender;
            while (!(obj is ContentPresenter))
            {
                obj = VisualTreeHelper.GetParent(obj);
            }
            ContentPresenter cp = (ContentPresenter)obj;
            return (BlockData)cp.Content;
        }
        private void border_layout_blockdata_DragEnter(object sender, DragEventArgs e)
        {
            // IsDragOver drives the block's drag highlight while an item is over it.
            GetLayoutBlockData(sender).IsDragOver = true;
        }
        private void border_layout_blockdata_DragLeave(object sender, DragEventArgs e)
        {
            GetLayoutBlockData(sender).IsDragOver = false;
        }
        private void border_layout_blockdata_Drop(object sender, DragEventArgs e)
        {
            try
            {
                // The dragged data can be a CameraData or a CameraGroup. When no CameraGroup is
                // present, the drop is handled as a CameraData.
                CameraData droptemp = e.Data.GetData(typeof(CameraData)) as CameraData;
                CameraGroup droptemp2 = e.Data.GetData(typeof(CameraGroup)) as CameraGroup;
                if (droptemp2 == null)
                {
                    BlockData temp = GetLayoutBlockData(sender);
                    // A filled block hands its IsLayout count to the new item; dropping the item
                    // already shown there changes nothing. An empty block also raises LayoutCount.
                    // For example, dropping X on an empty block moves X.IsLayout from 0 to 1 and
                    // LayoutCount from 5 to 6.
                    if (temp.Cameradata != null)
                    {
                        if (temp.Cameradata != droptemp)
                        {
                            temp.Cameradata.IsLayout--;
                            droptemp.IsLayout++;
                            temp.Cameradata = droptemp;
                        }
                    }
                    else
                    {
                        droptemp.IsLayout++;
                        temp.Cameradata = droptemp;
                        Layout.LayoutCount++;
                    }
                    temp.IsDragOver = false;
                }
                else
                {
                    BlockData temp = GetLayoutBlockData(sender);
                    if (temp.Cameradata != null)
                    {
                        if (temp.Cameradata != droptemp2)
                        {
                            temp.Cameradata.IsLayout--;
                            droptemp2.IsLayout++;
                            temp.Cameradata = droptemp2;
                        }
                    }
                    else
                    {
                        droptemp2.IsLayout++;
                        temp.Cameradata = droptemp2;
                        Layout.LayoutCount++;
                    }
                    temp.IsDragOver = false;
                }

            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
            }
        }
        private void listview_layout_devicelist_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // A drag starts only while the left button is held.
            if (Mouse.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            Point Ptmouse = e.GetPosition(listview_layout_devicelist);
            HitTestResult hit = VisualTreeHelper.HitTest(listview_layout_devicelist, Ptmouse);
            if (hit == null)
            {
                return;
            }
            // A press on a ToggleButton inside a row does not start a drag.
            ToggleButton toggleButton = Utils.FindVisualParent<ToggleButton>(hit.VisualHit);
            if (toggleButton != null)
            {
                return;
            }
            TreeListViewItem listViewItem = Utils.FindVisualParent<TreeListViewItem>(hit.VisualHit);
            // A drag starts only from the row that is currently selected, and only when the
            // selected item is a CameraData.
            if (listViewItem == null || listViewItem.Header != listview_layout_devicelist.SelectedItem
                || !(listview_layout_devicelist.SelectedItem is CameraData))
            {
                return;
            }
            CameraData cameraData = (CameraData)listview_layout_devicelist.SelectedItem;
            DragDrop.DragDropAdorner dragDropAdorner = null;
            // The drop border is bound to the dragged item so the adorner can show it as the drag
            // preview over grid_layout.
            border_dropitem.DataContext = listview_layout_devicelist.SelectedItem;
            dragDropAdorner = new DragDrop.DragDropAdorner(border_dropitem);
            if (dragDropAdorner != null)
            {
                m_AdornerLayer = AdornerLayer.GetAdornerLayer(grid_layout);
                m_AdornerLayer.Add(dragDropAdorner);
                if (m_AdornerLayer == null)
                {
                    return;
                }
                System.Windows.DataObject data = new System.Windows.DataObject(listview_layout_devicelist.SelectedItem);
                try
                {
                    // DoDragDrop blocks until the drag ends, so the cleanup below runs only after
                    // the drop or cancel.
                    System.Windows.DragDrop.DoDragDrop(listview_layout_devicelist, data, DragDropEffects.Move);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.Message);
                }
                mStartHoverTime = DateTime.MinValue;
                mHoveredItem = null;
                // The preview is removed and the field cleared so QueryContinueDrag stops
                // refreshing once the drag is over.
                if (m_AdornerLayer != null)
                {
                    m_AdornerLayer.Remove(dragDropAdorner);
                    m_AdornerLayer = null;
                }
            }

        }
        /// <summary>
        /// Called repeatedly during the drag. Updating the adorner layer redraws the preview.
        /// </summary>
        private void listview_layout_devicelist_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            try
            {
                if (m_AdornerLayer != null)
                    m_AdornerLayer.Update();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
            }
        }
        private void listview_layout_devicelist_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

        }
        private void button_layoutblock_cancel_Click(object sender, RoutedEventArgs e)
        {

        }
        private void button_layoutblock_clearblock_Click(object sender, RoutedEventArgs e)
        {
            // Empties every block of the current layout, returning each camera's IsLayout count
            // and lowering LayoutCount. The stored layouts are then rewritten.
            foreach (var i in Layout.Layoutcontent.List)
            {
                if (i.Cameradata != null)
                {
                    i.Cameradata.IsLayout--;
                    i.Cameradata = null;
                    Layout.LayoutCount--;
                }
            }
            m_DB.DeleteLayout("2");
            m_DB.SaveLayout(Layout.LayoutContentList, "2");
        }
        private void button_layoutblock_save_Click(object sender, RoutedEventArgs e)
        {
            // The stored layout "2" is deleted and rewritten from all layouts in memory, then the
            // confirmation window is shown.
            m_DB.DeleteLayout("2");
            m_DB.SaveLayout(Layout.LayoutContentList, "2");

            
            chilewindow_livemonitor_save.Show();
        }
        private  void button_layoutblock_deletecontent_Click(object sender, RoutedEventArgs e)
        {
            // Empties one block and returns its camera's IsLayout count. LayoutCount is lowered
            // only while it is above 0.
            BlockData temp = GetLayoutBlockData(sender);
            temp.Cameradata.IsLayout--;
            temp.Cameradata = null;
            if (Layout.LayoutCount > 0)
            {
                Layout.LayoutCount--;
            }
        }
        #endregion
        #region useraccount event
        private void textbox_useraccount_devicename_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                UserDataEditCancel(sender);
            }
            else if (e.Key == Key.Return)
            {
                UserDataEditSave(sender);
            }
        }
        private void button_useraccount_edit_Click(object sender, RoutedEventArgs e)
        {
            // The snapshot keeps the password from before the edit for cancel.
            UserData data = GetUserData(sender);
            m_TemplateEditUserData = new UserData(data);
            data.IsEdit = true;
        }
        /// <summary>
        /// Ends edit mode only; the edited values stay on the row as they are.
        /// </summary>
        private void UserDataEditSave(object sender)
        {
            UserData data = GetUserData(sender);
            data.IsEdit = false;
        }
        private void UserDataEditCancel(object sender)
        {
            UserData data = GetUserData(sender);
            // Only the password is restored from the snapshot.
            data.Password = m_TemplateEditUserData.Password;
            data.IsEdit = false;
        }
        /// <summary>
        /// Climbs from the clicked element to its ListViewItem and returns that row's Content as a
        /// UserData.
        /// </summary>
        private UserData GetUserData(object sender)
        {
            DependencyObject obj = (DependencyObject)sender;
            while (!(obj is ListViewItem))
            {
                obj = VisualTreeHelper.GetParent(obj);
            }
            ListViewItem lvi = (ListViewItem)obj;
            return (UserData)lvi.Content;
        }
        private void button_useraccount_save_Click(object sender, RoutedEventArgs e)
        {
            UserDataEditSave(sender);
        }
        private void button_useraccount_cancel_Click(object sender, RoutedEventArgs e)
        {
            UserDataEditCancel(sender);
        }
        #endregion
        #region deviceconfig event
        private void tabcontrol_qq_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
        #endregion
        #region layout ui event
        /// <summary>
        /// Makes layout num the current one, then checks the block-count button that matches its
        /// size. The flag is raised first, so that button's Checked handler skips resizing. Only
        /// sizes 1, 4, 9 and 16 have a button; other sizes leave the buttons as they are.
        /// </summary>
        private void Updatelayout(int num)
        {
            Layout.Layoutcontent = Layout.LayoutContentList[num];
            m_TemplateChangeLayoutcontent = true;

            switch (Layout.Layoutcontent.List.Count)
            {
                case 1:
                    radiobutton_layout_num1.IsChecked = true;
                    break;
                case 4:
                    radiobutton_layout_num4.IsChecked = true;
                    break;
                case 9:
                    radiobutton_layout_num9.IsChecked = true;
                    break;
                case 16:
                    radiobutton_layout_num16.IsChecked = true;
                    break;
            }
            m_TemplateChangeLayoutcontent = false;
        }
        private void radiobutton_layout_index1_Checked(object sender, RoutedEventArgs e)
        {
            // IsInitialized skips Checked events raised while the XAML is still being set up. Each
            // index button selects the layout at the matching zero-based position.
            if (this.IsInitialized)
            {
                Updatelayout(0);
            }
        }
        private void radiobutton_layout_index2_Checked(object sender, RoutedEventArgs e)
        {
            if (this.IsInitialized)
            {
                Updatelayout(1);
            }
        }
        private void radiobutton_layout_index3_Checked(object sender, RoutedEventArgs e)
        {
            if (this.IsInitialized)
            {
                Updatelayout(2);
            }
        }
        private void radiobutton_layout_index4_Checked(object sender, RoutedEventArgs e)
        {
            if (this.IsInitialized)
            {
                Updatelayout(3);
            }
        }
        private void radiobutton_layout_index5_Checked(object sender, RoutedEventArgs e)
        {
            if (this.IsInitialized)
            {
                Updatelayout(4);
            }
        }
        private void radiobutton_layout_index6_Checked(object sender, RoutedEventArgs e)
        {
            if (this.IsInitialized)
            {
                Updatelayout(5);
            }
        }
        /// <summary>
        /// Resizes the current layout to num blocks unless Updatelayout is syncing the buttons.
        /// Shrinking removes blocks from the end and returns each removed camera's counts; for
        /// example, going from 9 to 4 removes the last five blocks. Growing adds empty blocks. The
        /// layout list is backed up before any change.
        /// </summary>
        private void UpdateBlockNum(int num)
        {
            if (!m_TemplateChangeLayoutcontent)
            {

                Layout.BackupContentList();

                if (Layout.Layoutcontent.List.Count > num)
                {
                    while (Layout.Layoutcontent.List.Count != num)
                    {
                        if (Layout.Layoutcontent.List[Layout.Layoutcontent.List.Count - 1].Cameradata != null)
                        {
                            Layout.Layoutcontent.List[Layout.Layoutcontent.List.Count - 1].Cameradata.IsLayout--;
                            Layout.LayoutCount--;
                        }
                        Layout.Layoutcontent.List.RemoveAt(Layout.Layoutcontent.List.Count - 1);
                    }
                }
                else if (Layout.Layoutcontent.List.Count < num)
                {
                    while (Layout.Layoutcontent.List.Count != num)
                    {
                        Layout.Layoutcontent.List.Add(new BlockData());
                    }
                }
            }
            // The sync flag is cleared in every case.
            m_TemplateChangeLayoutcontent = false;
        }
        private void radiobutton_layout_num1_Checked(object sender, RoutedEventArgs e)
        {
            if (this.IsInitialized)
            {
                UpdateBlockNum(1);
            }
        }
        private void radiobutton_layout_num4_Checked(object sender, RoutedEventArgs e)
        {
            if (this.IsInitialized)
            {
                UpdateBlockNum(4);
            }
        }
        private void radiobutton_layout_num9_Checked(object sender, RoutedEventArgs e)
        {
            if (this.IsInitialized)
            {
                UpdateBlockNum(9);
            }
        }
        private void radiobutton_layout_num16_Checked(object sender, RoutedEventArgs e)
        {
            if (this.IsInitialized)
            {
                UpdateBlockNum(16);
            }
        }
        #endregion

        private void button_camerdata_configure_Click(object sender, RoutedEventArgs e)
        {
            CameraData temp = GetCamerData(sender);
            string url = "http://" + temp.IP + ":" + temp.Port + "/";
            System.Diagnostics.Process.Start("iexplore.exe", "\"" + url.Replace("\"", "") + "\"");
        }

        private void button_showtoutrial_Click(object sender, RoutedEventArgs e)
        {
            // Setting this flag turns on the tutorial view bound to DeviceConfigui.
            DeviceConfigui.TutorialUI = true;
        }

        private void button_childwindow_scandevice_savesucess_ok_Click(object sender, RoutedEventArgs e)
        {
            childwindow_scandevice_savesucess.Close();
        }

        private void button_childwindow_scandevice_savefail_ok_Click(object sender, RoutedEventArgs e)
        {
            childwindow_scandevice_savefail.Close();
        }

        private void button_chilewindow_livemonitor_save_ok_Click(object sender, RoutedEventArgs e)
        {
            chilewindow_livemonitor_save.Close();
        }

        private void listview_scandata_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Key presses aimed at a list row are marked handled, which keeps the keyboard from
            // changing the scan list's selection.
            if (e.Device.Target is ListViewItem)
                e.Handled = true;
        }
        private void listview_scandata_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Shift and Ctrl clicks are marked handled, which blocks range and multi-select in the
            // scan list; selection for adding uses each row's Selected flag.
            bool isShiftKeyDown = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
            bool isCtrlKeyDown = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
            if (isShiftKeyDown || isCtrlKeyDown)
                e.Handled = true;
        }

        private void listview_device_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The same Shift and Ctrl click blocking as the scan list, applied to the device list.
            bool isShiftKeyDown = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
            bool isCtrlKeyDown = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
            if (isShiftKeyDown || isCtrlKeyDown)
                e.Handled = true;
        }

        private void listview_device_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Key presses aimed at a device list row are marked handled, as in the scan list.
            if (e.Device.Target is ListViewItem)
                e.Handled = true;
        }
    }
}
