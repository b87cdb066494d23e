/*
 * Supplies data and conversion for a hub status map. DeviceStatusMap_Hub exposes a fixed list of
 * eight AVM600Dtatus slots, created on first read. Each slot's Name, Online and Exist raise
 * PropertyChanged when set, so bound elements refresh. BoolToVisible turns such bool values into
 * Visibility for one-way bindings.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Animation;
using AVM600.Equipment;
using System.Windows.Threading;
using System.ComponentModel;

namespace AVM600UserControl
{
    /// <summary>
    /// DeviceStatusMap_Hub.xaml 的互動邏輯
    /// </summary>
    public partial class DeviceStatusMap_Hub : UserControl
    {
        private List<AVM600Dtatus> m_AVM600Data;

        public DeviceStatusMap_Hub()
        {
            InitializeComponent();
        }

        public List<AVM600Dtatus> AVM600Data
        {
            get
            {
                // Built on first access with eight empty, offline, non-existing entries; later
                // reads return the same list, so changes to entries persist, and there is no
                // setter to replace it.
                if (m_AVM600Data == null)
                {
                    m_AVM600Data = new List<AVM600Dtatus>();
                    for (int i = 0; i < 8; i++)
                    {
                        m_AVM600Data.Add(new AVM600Dtatus("", false, false));
                    }
                }
                return m_AVM600Data;
            }
        }
    }
    public class BoolToVisible : IValueConverter
    {

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unboxes directly, so a non-bool value throws InvalidCastException and null throws
            // NullReferenceException.
            bool iconit = (bool)value;
            // False maps to Hidden, not Collapsed, so the element keeps its place in the layout.
            if (iconit)
                return Visibility.Visible;
            else
                return Visibility.Hidden;
        }

        #endregion

        #region IValueConverter Members

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way bindings are supported; any conversion back throws.
            throw new NotSupportedException();
        }

        #endregion
    }
    public class AVM600Dtatus : INotifyPropertyChanged
    {
        private string m_Name;
        private bool m_Online;
        private bool m_Exist;

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
        /// <summary>
        /// Setting the properties here raises PropertyChanged, but no handler can be attached yet,
        /// so the events reach no one.
        /// </summary>
        public AVM600Dtatus(string name, bool online, bool exist)
        {
            this.Exist = exist;
            this.Online = online;
            this.Name = name;
        }
        public bool Online
        {
            set
            {
                // Raises PropertyChanged on every set, even when the value is unchanged.
                m_Online = value;
                this.Update("Online");
            }
            get
            {
                return m_Online;
            }
        }
        public string Name
        {
            set
            {
                m_Name = value;
                this.Update("Name");
            }
            get
            {
                return m_Name;
            }
        }


        public bool Exist
        {
            set
            {
                m_Exist = value;
                this.Update("Exist");
            }
            get
            {
                return m_Exist;
            }
        }



        private void Update(string name)
        {
            // With no subscribers the notification is skipped.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }

}
