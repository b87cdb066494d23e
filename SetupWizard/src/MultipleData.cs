/*
 * Holds one account and password pair for batch input, and each setter raises PropertyChanged.
 * Both start at the same default value, and the setters accept null or empty strings without
 * checks.
 */
using System.ComponentModel;

namespace SetupWizard
{    
    /// <summary>
    /// 批量输入数据类
    /// </summary>
    public class MultipleData : INotifyPropertyChanged
    {
        public  MultipleData()
        {
            // The chained assignment gives both fields the same default.
            this.m_Account = this.m_Password = "admin";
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
