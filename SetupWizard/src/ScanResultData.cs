/*
 * Holds one scanned device as an editable row: network settings, login and row flags, with each
 * settable property raising PropertyChanged under its own name through Update so WPF bindings
 * refresh. Selected also raises OnSelected, but only when its value really changes. The copy
 * constructor duplicates every value into a new object without raising events or carrying over any
 * subscribers.
 */
using System.ComponentModel;

namespace SetupWizard
{
    /// <summary>
    /// One device found by the LAN scan (one row of the Scan tab).
    /// </summary>
    public class ScanResultData : INotifyPropertyChanged
    {
        public ScanResultData()
        {
            // A new row starts with the same literal for account and password and with IsAdd true,
            // so its check box is enabled until the device is added.
            this.m_Account = this.m_Password = "admin";
            this.m_IsAdd = true;
        }

        /// <summary>
        /// Copies backing fields rather than properties, so no PropertyChanged fires. The new
        /// object starts with no handlers on PropertyChanged or OnSelected. A null oo throws
        /// NullReferenceException.
        /// </summary>
        public ScanResultData(ScanResultData oo)
        {
            this.ID = oo.ID;
            this.DNS = oo.DNS;
            this.Mac = oo.Mac;
            this.m_IP = oo.m_IP;
            this.m_Port = oo.m_Port;
            this.m_Subnet = oo.m_Subnet;
            this.m_Gateway = oo.m_Gateway;
            this.m_Account = oo.m_Account;
            this.m_Password = oo.m_Password;
            this.m_IsAdd = oo.m_IsAdd;
            this.m_IsEdit = oo.m_IsEdit;
            this.m_Selected = oo.m_Selected;
        }

        /// <summary>
        /// ID, DNS and Mac are auto-properties that raise no PropertyChanged, so a binding shows a
        /// later change only if it reads them again.
        /// </summary>
        public int ID { get; set; }
        public string DNS { get; set; }
        public string Mac { get; set; }

        private string m_IP;
        public string IP
        {
            get { return this.m_IP; }
            set { this.m_IP = value; this.Update("IP"); }
        }

        private string m_Port;
        public string Port
        {
            get { return this.m_Port; }
            set { this.m_Port = value; this.Update("Port"); }
        }

        private string m_Subnet;
        public string Subnet
        {
            get { return this.m_Subnet; }
            set { this.m_Subnet = value; this.Update("Subnet"); }
        }

        private string m_Gateway;
        public string Gateway
        {
            get { return this.m_Gateway; }
            set { this.m_Gateway = value; this.Update("Gateway"); }
        }

        private string m_Account;
        public string Account
        {
            get { return this.m_Account; }
            set { this.m_Account = value; this.Update("Account"); }
        }

        private string m_Password;
        public string Password
        {
            get { return this.m_Password; }
            set { this.m_Password = value; this.Update("Password"); }
        }

        /// <summary>
        /// False once the device is in the device list; the row's check box is then disabled.
        /// </summary>
        private bool m_IsAdd;
        public bool IsAdd
        {
            get { return this.m_IsAdd; }
            set { this.m_IsAdd = value; this.Update("IsAdd"); }
        }

        private bool m_IsEdit;
        public bool IsEdit
        {
            get { return this.m_IsEdit; }
            set { this.m_IsEdit = value; this.Update("IsEdit"); }
        }

        #region 订阅事件
        public delegate void SeletcedDelegate(bool isselected);
        public event SeletcedDelegate OnSelected;
        private bool m_Selected;
        public bool Selected
        {
            get { return this.m_Selected; }
            set
            {
                // The guard makes a repeated value a no-op: neither PropertyChanged nor OnSelected
                // fires, so setting true twice notifies once.
                if (this.m_Selected != value)
                {
                    this.m_Selected = value;
                    this.Update("Selected");
                    // OnSelected runs after PropertyChanged, with the value just stored.
                    if (this.OnSelected != null)
                    {
                        this.OnSelected(m_Selected);
                    }
                }
            }
        }
        #endregion

        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;

        private void Update(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion
    }
}
