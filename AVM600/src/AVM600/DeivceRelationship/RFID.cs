/*
 * Plain models linking an RFID device to its cameras. RFID holds the device's ID, name and address
 * plus a camera collection it creates and owns. Camera carries a priority that raises change
 * notifications and orders cameras when sorting.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using MySql.Data.MySqlClient;

namespace AVM600.DeivceRelationship
{
    public class RFID
    {
        private ObservableCollection<Camera> m_Camera;
        public RFID(string name, int deviceid,string path)
        {
            Name = name;
            ID = deviceid;
            m_Camera = new ObservableCollection<Camera>();
            Address = path;
        }
        public int  ID { get;set; }
        public string Name { get; set; }
        public string Address { get; set; }
        /// <summary>
        /// Read-only: callers can add or remove cameras but cannot replace the collection.
        /// </summary>
        public ObservableCollection<Camera> Camera
        {
            get { return m_Camera; }
        }
    }
    public class Camera : INotifyPropertyChanged , System.IComparable<Camera>
    {
        private int m_Priority;
        public Camera(string name,int priority, int deviceid)
        {
            this.Name = name;
            this.Priority = priority;
            this.DeviceID = deviceid;
        }
        public string Name { get; set; }
        public int Priority { 
            get { return m_Priority; }
            // A priority of 1 is stored as 2, and every other value is stored as given; setting 1
            // and then reading back yields 2.
            set 
            {
                if (value == 1)
                {
                    m_Priority = 2;
                }
                else
                {
                    m_Priority = value;
                }
                Update("Priority");
            }
        }
        public int DeviceID { get; set; }

        #region implement on INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        private void Update(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion

        #region implement on IComparable
        /// <summary>
        /// Compares by Priority only, so a sort puts lower values first.
        /// </summary>
        public int CompareTo(Camera other)
        {
            return this.Priority.CompareTo(other.Priority);
        }
        #endregion
    }
    
    

}
