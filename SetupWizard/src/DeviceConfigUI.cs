using System.ComponentModel;

namespace SetupWizard
{
    /// <summary>
    /// UI state of the device configuration: the two busy indicators and the tutorial overlay.
    /// </summary>
    public class DeviceConfigUI : INotifyPropertyChanged
    {
        public DeviceConfigUI()
        {
            this.ListBusy = new BusyState();
            this.ScanBusy = new BusyState();
        }

        /// <summary>
        /// Busy while the model worker runs.
        /// </summary>
        public BusyState ListBusy { get; private set; }

        /// <summary>
        /// Busy while the scan worker runs.
        /// </summary>
        public BusyState ScanBusy { get; private set; }

        private bool m_TutorialUI;
        public bool TutorialUI
        {
            get { return this.m_TutorialUI; }
            set
            {
                this.m_TutorialUI = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("TutorialUI"));
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// One busy indicator. Busy is called from worker threads; it only sets plain values and
    /// raises PropertyChanged, which WPF bindings carry over to the UI thread themselves.
    /// </summary>
    public class BusyState : INotifyPropertyChanged
    {
        public bool IsBusy { get; private set; }
        public string BusyText { get; private set; }

        public void Busy(bool isbusy, string text)
        {
            this.IsBusy = isbusy;
            this.BusyText = text;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("IsBusy"));
                PropertyChanged(this, new PropertyChangedEventArgs("BusyText"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
