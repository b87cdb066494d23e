/*
 * Holds the fields of a device entered by hand: name, address, port, account and password. Each
 * setter raises PropertyChanged, so a form can bind to it. CameraData and CameraGroup each have a
 * constructor that copies these values into a new device entry.
 */
using System.ComponentModel;

namespace SetupWizard
{    
    /// <summary>
    /// 手动添加设备
    /// </summary>
    public class ManualDevice : INotifyPropertyChanged
    {
        public ManualDevice()
        {
            // Every field starts with a non-null default, and account and password share one
            // default value. The setters accept any value, including null or empty, without
            // checks.
            this.m_IP = "192.168.1.65";
            this.m_Account = this.m_Password = "admin";
            this.m_DeivceName = "Unnamed Device";
            this.m_Port = "80";
        }

        private string m_DeivceName;
        public string DeviceName
        {
            get { return this.m_DeivceName; }
            set 
            {
                this.m_DeivceName = value;
                this.Update("DeviceName");
            }
        }

        private string m_IP;
        public string IP
        {
            get { return this.m_IP; }
            set
            {
                this.m_IP = value;
                this.Update("IP");
            }
        }

        private string m_Port;
        public string Port
        {
            get { return this.m_Port; }
            set 
            {
                this.m_Port = value;
                this.Update("Port");
            }
        }

        private string m_Account;
        public string Account
        {
            get { return this.m_Account; }
            set 
            {
                this.m_Account = value;
                this.Update("Account");
            }
        }

        private string m_Password;
        public string Password
        {
            get { return this.m_Password; }
            set 
            {
                this.m_Password = value;
                this.Update("Password");
            }
        }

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
}
