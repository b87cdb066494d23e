/*
 * Models the camera lists as bindable objects. CamerData owns an observable list of CameraGroup
 * items and subscribes to each item's OnSelected event when it is added. From those callbacks it
 * keeps a running SelectCount, which drives the two-way SelectAll flag. CameraData carries a
 * device's connection fields and a CameraData_DB record of its stored settings, and its setters
 * raise PropertyChanged. CameraGroup extends it with a child List and a Selected flag, and one of
 * its constructors splits a flat list of channel cameras into one parent and its children.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using System.Xml.Linq;

namespace SetupWizard
{
    /// <summary>
    /// 单个摄像机数据类
    /// </summary>
    public class CamerData : INotifyPropertyChanged
    {
        /// <summary>
        /// The handler is attached while the list is still empty, so items added later one at a
        /// time are subscribed. SelectCount starts at 0 through its setter.
        /// </summary>
        public  CamerData()
        {
            this.m_SelectAll = false;
            this.SelectCount = 0;
            this.CameraList = new ObservableCollection<CameraGroup>();
            this.CameraList.CollectionChanged += new NotifyCollectionChangedEventHandler(CameraList_CollectionChanged);
        }

        /// <summary>
        /// 控制SelectCount
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CameraList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Handles single-item Add and Remove, and resets SelectCount on Clear. Replace and Move
            // leave SelectCount and subscriptions untouched.
            switch (e.Action)
            {
                // Only NewItems[0] is subscribed, so each Add must carry a single item, as
                // ObservableCollection.Add does. An item that is already Selected when it is added
                // is not counted.
                case NotifyCollectionChangedAction.Add:
                    {//用于计算CameraList集合中对象被选中的次数
                        CameraGroup oo = (CameraGroup)e.NewItems[0];
                        oo.OnSelected += new CameraGroup.SeletcedDelegate(oo_OnSelected);
                        break;
                    }
                case NotifyCollectionChangedAction.Remove:

                    if (e.OldItems.Count > 0)
                    {
                        CameraGroup oo = (CameraGroup)e.OldItems[0];
                        oo.OnSelected -= new CameraGroup.SeletcedDelegate(oo_OnSelected);
                        // The guard keeps SelectCount from going below zero. Removing an
                        // unselected item leaves the count as it is.
                        if (oo.Selected && this.SelectCount > 0)
                        {
                            this.SelectCount--;
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // Clear sets the count straight to 0 through the setter, which notifies
                    // listeners of the change.
                    this.SelectCount = 0;
                    break;
            }
        }

        /// <summary>
        /// Receives the OnSelected callback of each subscribed item. CameraGroup.Selected raises it
        /// only on a real change, so the count moves by exactly one per toggle.
        /// </summary>
        private void oo_OnSelected(bool isselected)
        {
            if (isselected)
            {
                this.SelectCount++;
                // Example: with 3 items and 2 selected, selecting the third makes SelectCount 3,
                // which equals the list size, so SelectAll becomes true. Its setter then finds
                // every item already selected and loops over none.
                if (SelectCount == this.CameraList.Count && SelectAll==false)//当此时所有Item都已是被选中状态且SelectAll还没有被置为True就将SelectAll置为True
                {
                    SelectAll = true;
                }
            }
            else
            {
                // The decrement must come before SelectAll is cleared. If SelectAll were cleared
                // first, SelectCount would still equal the list size, and the setter would
                // deselect every other item.
                if (this.SelectCount > 0)
                {
                    this.SelectCount--;
                }
                if (this.SelectAll == true)
                {
                    SelectAll = false;
                }
            }
        }

        /// <summary>
        /// 全选按钮
        /// </summary>
        private bool m_SelectAll;
        public bool SelectAll
        {
            get { return this.m_SelectAll; }
            set
            {
                // The backing field is stored before the loops run. The per-item callbacks that
                // the loops trigger therefore see SelectAll already holding the new value and do
                // not assign it again.
                this.m_SelectAll = value;
                
                //全部为选中状态
                if (m_SelectAll == true)
                {
                    // Setting true selects every item, but items that are already selected raise
                    // no callback. Example: with 4 items and 1 selected, the loop selects 3 more
                    // and SelectCount goes from 1 to 4.
                    if (SelectCount != this.CameraList.Count)
                    {
                        for (int i = 0; i < CameraList.Count; i++)
                        {
                            CameraList[i].Selected = true;
                        }
                    }
                }
                else
                {
                    // Setting false deselects items only when all of them are selected. When the
                    // flag is cleared because one item was unticked, the count is already below
                    // the list size, so the other selections stay.
                    if (SelectCount == this.CameraList.Count)
                    {
                        for (int i = 0; i < CameraList.Count; i++)
                        {
                            CameraList[i].Selected = false;
                        }
                    }
                }
                this.Update("SelectAll");
            }
        }

        private int m_SelectCount;
        public int SelectCount
        {
            get { return this.m_SelectCount; }
            set
            {
                this.m_SelectCount = value;
                // Listeners are notified only when the new value is 1 or 0. Example: going from 2
                // to 3 raises nothing, and going from 1 to 0 raises one notification.
                if (this.m_SelectCount == 1)
                {
                    this.Update("SelectCount");
                }
                else if (this.m_SelectCount == 0)
                {
                    this.Update("SelectCount");
                }
            }
        }

        /// <summary>
        /// 搜索的所有摄像机集合
        /// </summary>
        public ObservableCollection<CameraGroup> CameraList { get; set; }

        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 数据更新事件
        /// </summary>
        /// <param name="name"></param>
        private void Update(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion
    }

    /// <summary>
    /// A bindable device entry: connection fields behind notifying setters, plus a CameraData_DB
    /// record holding the stored column values. CameraGroup derives from it.
    /// </summary>
    public class CameraData : INotifyPropertyChanged
    {
        /// <summary>
        /// The copy constructor gives each copy its own record. The list constructor of CameraGroup
        /// assigns the chosen source's record itself, so the parent and that source share one
        /// object.
        /// </summary>
        public CameraData_DB CameraDB { get; set; }

        private int m_IsLayout;
        private bool m_IsEdit;
        private string m_DeviceName;
        private string m_ModelName;
        private string m_IP;
        private string m_Port;
        private string m_Account;
        private string m_Password;

        private bool m_IsGroupDevice;

        /// <summary>
        /// Builds an entry from a scan result. Account and password first get defaults and are then
        /// overwritten by the scan result's values a few lines below. Name and model stay null, and
        /// the entry starts as a group device.
        /// </summary>
        public CameraData(ScanResultData oo)//scanResult
        {
            CameraDB = new CameraData_DB();

            this.m_IP = oo.IP;
            this.m_Port = oo.Port;
            this.m_Account = "admin";
            this.m_Password = "admin";
            this.Mac = oo.Mac;
            this.m_Account = oo.Account;
            this.m_Password = oo.Password;
            this.m_IsChild = false;

            this.m_IsGroupDevice = true;
        }

        /// <summary>
        /// Copies field by field without raising notifications. CameraDB goes into a new record, so
        /// the copy's database values can change independently. IsEdit is not copied and starts
        /// false.
        /// </summary>
        public CameraData(CameraData oo)
        {
            this.CameraDB = new CameraData_DB(oo.CameraDB);
            this.m_Account = oo.m_Account;
            this.m_DeviceName = oo.m_DeviceName;
            this.m_IP = oo.m_IP;
            this.m_ModelName = oo.m_ModelName;
            this.m_Password = oo.m_Password;
            this.m_Port = oo.m_Port;
            this.Mac = oo.Mac;
            this.m_IsLayout = oo.m_IsLayout;
            this.ShowName_CameraOP = oo.ShowName_CameraOP;
            this.ShowName_GetModelName = oo.ShowName_GetModelName;
            this.m_IsChild = oo.m_IsChild;
            this.m_IsGroupDevice = oo.m_IsGroupDevice;
        }

        /// <summary>
        /// Builds an entry from a device the user entered by hand, taking its name, address, port
        /// and credentials. The model name stays null.
        /// </summary>
        public CameraData(ManualDevice oo)//手动添加的设备
        {
            CameraDB = new CameraData_DB();
            this.m_DeviceName = oo.DeviceName;
            this.m_IP = oo.IP;
            this.m_Port = oo.Port;
            this.m_Account = oo.Account;
            this.m_Password = oo.Password;
            this.m_IsLayout = 0;
            this.m_IsChild = false;
            this.m_IsGroupDevice = true;
        }

        /// <summary>
        /// A blank entry with default credentials. Like the other non-copy constructors, it starts
        /// as a top-level group device.
        /// </summary>
        public CameraData()
        {
            CameraDB = new CameraData_DB();
            this.m_Account = "admin";
            this.m_Password = "admin";
            this.m_IsLayout = 0;
            this.m_IsChild = false;
            this.m_IsGroupDevice = true;
        }

        public string ShowName_GetModelName { get; set; }
        public string ShowName_CameraOP { get; set; }

        /// <summary>
        /// 是否是群组(NVR或者DVR)
        /// </summary>
        public bool IsGroupDevice
        {
            get { return this.m_IsGroupDevice; }
            set
            {
                this.m_IsGroupDevice = value;
                this.Update("IsGroupDevice");
            }
        }
        public string Mac { get; set; }
        /// <summary>
        /// 设备名字
        /// </summary>
        public string DeviceName
        {
            get { return this.m_DeviceName; }
            set
            {
                this.m_DeviceName = value;
                this.Update("DeviceName");
            }
        }

        /// <summary>
        /// 模型名称
        /// </summary>
        public string ModelName
        {
            get { return this.m_ModelName; }
            set
            {
                this.m_ModelName = value;
                this.Update("ModelName");
            }
        }

        /// <summary>
        /// IP
        /// </summary>
        public string IP
        {
            get { return this.m_IP; }
            set
            {
                this.m_IP = value;
                this.Update("IP");
            }
        }

        /// <summary>
        /// Port
        /// </summary>
        public string Port
        {
            get { return this.m_Port; }
            set
            {
                this.m_Port = value;
                this.Update("Port");
            }
        }

        /// <summary>
        /// 账号
        /// </summary>
        public string Account
        {
            get { return this.m_Account; }
            set
            {
                this.m_Account = value;
                this.Update("Account");
            }
        }

        /// <summary>
        /// 密码
        /// </summary>
        public string Password
        {
            get { return this.m_Password; }
            set
            {
                this.m_Password = value;
                this.Update("Password");
            }
        }

        /// <summary>
        /// 是否在编辑状态
        /// </summary>
        public bool IsEdit
        {
            get { return this.m_IsEdit; }
            set
            {
                this.m_IsEdit = value;
                this.Update("IsEdit");
            }
        }

        /// <summary>
        /// 是否已放置在Layout控件里面
        /// </summary>
        public int IsLayout
        {
            get { return this.m_IsLayout; }
            set
            {
                this.m_IsLayout = value;
                this.Update("IsLayout");
            }
        }

        private bool m_IsChild;//当CameraData为GroupDevice的子设备的时候
        /// <summary>
        /// Clearing IsChild makes the entry a group device again when its record marks it as an NVR
        /// or DVR; the check needs the exact string True. Setting IsChild to true leaves
        /// IsGroupDevice unchanged.
        /// </summary>
        public bool IsChild
        {
            get { return this.m_IsChild; }
            set
            {
                this.m_IsChild = value;
                if (!this.m_IsChild)
                {
                    if ((this.CameraDB.IsNVR == "True") || (this.CameraDB.IsDVR == "True"))
                    {
                        this.IsGroupDevice = true;
                    }
                }
                this.Update("IsChild");
            }
        }

        /// <summary>
        /// Protected so that CameraGroup can raise the notification for Selected.
        /// </summary>
        protected void Update(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

    }

    /// <summary>
    /// A top-level device row: a parent CameraData whose List holds its child channels. Its
    /// Selected flag is reported to the owning list through OnSelected.
    /// </summary>
    public class CameraGroup:CameraData
    {
        public CameraGroup(ScanResultData oo):base(oo)
        {
            this.TempList = new List<CameraData>();
            this.List = new ObservableCollection<CameraData>();
            this.IsChild = false;
        }

        public CameraGroup(ManualDevice oo):base(oo)
        {
            this.TempList = new List<CameraData>();
            this.List = new ObservableCollection<CameraData>();
            this.IsChild = false;
        }

        /// <summary>
        /// Turns a flat list of channel cameras into one parent and its children. Example: for A
        /// (/ch1), B (/ch0), C (/ch2), B becomes the parent and List holds A and C. With no /ch0
        /// entry, the first camera becomes the parent.
        /// </summary>
        public CameraGroup(List<CameraData> ll, LocaLization local)
        {//子设备集合.GroupDevice = true
            // An empty or null list throws inside this block. The catch only writes the message to
            // trace output, which leaves List null.
            try
            {
                // The copy lets the chosen parent be removed without changing the caller's list.
                // The CameraData objects themselves are shared, and they are modified below.
                List<CameraData> Temp_list = new List<CameraData>();
                foreach (CameraData cd in ll)
                {
                    Temp_list.Add(cd);
                }
                
                this.TempList = new List<CameraData>();

                int i = 0;
                //这个循环用于获取SourceCh = /ch0 的Camera,没有则取第一个
                for (; i < Temp_list.Count;i++ )
                {
                    if (Temp_list[i].CameraDB.SourceCh == "/ch0")
                    {
                        break;
                    }
                }//End For 当跳出循环时有两种可能：搜索到/ch0  或  搜索到集合的最后

                // Reaching the end of the loop means no camera had /ch0, so the first camera is
                // used.
                if (i >= Temp_list.Count)
                {
                    i = 0;
                }

                #region 取选中的数据生成父摄像机
                // The implicit base constructor has already created an empty CameraDB, so this
                // assignment finds no NVR or DVR mark. The parent's group status is set explicitly
                // below.
                this.IsChild = false;
                this.Account = Temp_list[i].Account;
                // Shares the source's record rather than copying it.
                this.CameraDB = Temp_list[i].CameraDB;
                this.DeviceName = Temp_list[i].DeviceName;
                this.IP = Temp_list[i].IP;
                this.IsEdit = Temp_list[i].IsEdit;
                this.IsLayout = Temp_list[i].IsLayout;
                this.Mac = Temp_list[i].Mac;
                this.ModelName = Temp_list[i].ModelName;
                this.Password = Temp_list[i].Password;
                this.Port = Temp_list[i].Port;
                this.ShowName_CameraOP = local.DeviceConfig_CameraList_GridView_Button_CmaeraOperate;
                this.ShowName_GetModelName = local.DeviceConfig_CameraList_GridView_Button_GetModelName;

                if ((Temp_list[i].CameraDB.IsDVR == "True") || (Temp_list[i].CameraDB.IsNVR == "True"))
                {
                    this.IsGroupDevice = true;
                }
                else
                {
                    this.IsGroupDevice = false;
                }

                // Takes the parent's source out of the list so it is not also listed as a child.
                Temp_list.Remove(Temp_list[i]);
                #endregion

                i = 0;
                this.List = new ObservableCollection<CameraData>();
                for (; i < Temp_list.Count; i++)
                {
                    Temp_list[i].ShowName_CameraOP = local.DeviceConfig_CameraList_GridView_Button_CmaeraOperate;
                    Temp_list[i].ShowName_GetModelName = local.DeviceConfig_CameraList_GridView_Button_GetModelName;
                    // Setting IsChild to true does not touch IsGroupDevice, so the next line
                    // clears it explicitly.
                    Temp_list[i].IsChild = true;
                    Temp_list[i].IsGroupDevice = false;
                    this.List.Add(Temp_list[i]);
                }

                this.TempList.Clear();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// An empty or null argument leaves that credential unchanged on the parent and on every
        /// child. List must not be null.
        /// </summary>
        public void SetAllAccount_Password(string account, string password)
        {
            if (!string.IsNullOrEmpty(account))
            {
                this.Account = account;
                foreach (CameraData cd in this.List)
                {
                    cd.Account = account;
                }
            }
            if (!string.IsNullOrEmpty(password))
            {
                this.Password = password;
                foreach (CameraData cd in this.List)
                {
                    cd.Password = password;
                }
            }
        }

        /// <summary>
        /// 如：NVR类型的摄像机统一包装到该List里面
        /// </summary>
        public ObservableCollection<CameraData> List { get; set; }

        public List<CameraData> TempList { get; set; }

        //选中控制所用
        private bool m_Selected;

        #region 订阅事件
        public delegate void SeletcedDelegate(bool isselected);
        public event SeletcedDelegate OnSelected;
        /// <summary>
        /// Only a real change stores the value, notifies and raises OnSelected. Assigning the
        /// current value therefore never moves the owner's count.
        /// </summary>
        public bool Selected
        {
            get { return this.m_Selected; }
            set
            {               
                if (this.m_Selected != value)
                {                   
                    this.m_Selected = value;
                    this.Update("Selected");
                    if (this.OnSelected != null)
                    {
                        this.OnSelected(m_Selected);
                    }
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// 摄像机数据库专用类
    /// </summary>
    public class CameraData_DB
    {
        /// <summary>
        /// Copies every column value. All of them are strings or an int, so the new record does not
        /// change when the old one does.
        /// </summary>
        public CameraData_DB(CameraData_DB cc)
        {
            this.Channels = cc.Channels;
            this.DeviceAxisX = cc.DeviceAxisX;
            this.DeviceAxisY = cc.DeviceAxisY;
            this.Deviceid = cc.Deviceid;
            this.Groupid = cc.Groupid;
            this.GroupPath = cc.GroupPath;
            this.IsNVR = cc.IsNVR;
            this.IsDVR = cc.IsDVR;
            this.ScaledSourceCh = cc.ScaledSourceCh;
            this.SourceCh = cc.SourceCh;
            this.TriggerInfoCh = cc.TriggerInfoCh;
            this.FlagEnabled = cc.FlagEnabled;
        }
        /// <summary>
        /// IsNVR, IsDVR, SourceCh and the other columns not set here stay null. The NVR and DVR
        /// string checks elsewhere therefore fail for a new record.
        /// </summary>
        public CameraData_DB()
        {
            this.Groupid = "9";//摄像机放置在摄像机区域-未分类内
            this.Deviceid = "";//DeviceDB_data表里DeviceConfig id主键
            this.DeviceAxisX = "0";
            this.DeviceAxisY = "0";
            this.FlagEnabled = "0";
        }
        /// <summary>
        /// 表DeviceConfig的列IsNVR数据存放此处
        /// </summary>
        public string IsNVR { get; set; }
        /// <summary>
        /// 表DeviceConfig的列IsDVR数据存放此处
        /// </summary>
        public string IsDVR { get; set; }
        /// <summary>
        /// Cameralist表的Channels数据存放此处
        /// </summary>
        public int Channels { get; set; }
        /// <summary>
        /// Cameralist表的SourceCh数据存放此处
        /// </summary>
        public string SourceCh { get; set; }
        /// <summary>
        /// Cameralist表的ScaledSourceCh数据存放此处
        /// </summary>
        public string ScaledSourceCh { get; set; }
        /// <summary>
        /// Cameralist表的TriggerInfoCh数据存放此处
        /// </summary>
        public string TriggerInfoCh { get; set; }
        /// <summary>
        /// Cameralist表的Deviceid数据存放此处
        /// </summary>
        public string Deviceid { get; set; }
        /// <summary>
        /// Cameralist表的DeviceAxisX数据存放此处
        /// </summary>
        public string DeviceAxisX { get; set; }
        /// <summary>
        /// Cameralist表的DeviceAxisY数据存放此处
        /// </summary>
        public string DeviceAxisY { get; set; }
        /// <summary>
        /// Cameralist表的Groupid数据存放此处
        /// </summary>
        public string Groupid { get; set; }
        /// <summary>
        /// Cameralist表的GroupPath数据存放此处
        /// </summary>
        public string GroupPath { get; set; }
        /// <summary>
        /// Cameralist表的FlagEnabled数据存放此处
        /// </summary>
        public string FlagEnabled { get; set; }
    }
}
