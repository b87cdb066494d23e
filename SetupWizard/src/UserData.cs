using System.ComponentModel;

namespace SetupWizard
{
    /// <summary>
    /// One controller user (privilege_controller_user) of the user-account list.
    /// </summary>
    public class UserData : INotifyPropertyChanged
    {
        public UserData()
        {
        }

        public UserData(UserData oo)
        {
            this.m_Nickname = oo.m_Nickname;
            this.m_Password = oo.m_Password;
        }

        private string m_Nickname;
        public string Nickname
        {
            get { return this.m_Nickname; }
            set { this.m_Nickname = value; this.Update("Nickname"); }
        }

        private string m_Password;
        public string Password
        {
            get { return this.m_Password; }
            set { this.m_Password = value; this.Update("Password"); }
        }

        private bool m_IsEdit;
        public bool IsEdit
        {
            get { return this.m_IsEdit; }
            set { this.m_IsEdit = value; this.Update("IsEdit"); }
        }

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

    /// <summary>
    /// The user-account tab's data; the XAML has no such tab, and nothing else is read from it.
    /// </summary>
    public class UserAccount
    {
    }
}
