/*
 * Shows the known RFID devices in a sortable list and runs per-row actions. Deleting goes through
 * Main, opening or closing a door and setting a pass mode send RS232 commands through
 * RS232Invoker, and renaming writes to the database. Each row handler climbs the visual tree from
 * the clicked element to its ListViewItem and takes the item's Content as the device. Main,
 * RS232Invoker and DB are set from outside and must be in place before any row action runs.
 */
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows;
using MySql.Data.MySqlClient;
using System;
using System.Collections.ObjectModel;
using AVM600.DataBase;
using System.ComponentModel;
using CommandForWeb;
using AVM600.Equipment;
using AVM600.RS232;
using AVM600.RS232.Intance;
using AVM600.RS232.Command;
using AVM600UserControl;
using System.Windows.Input;
namespace AVM600
{
    /// <summary>
    /// RFID_DeviceList.xaml 的互動邏輯
    /// </summary>
    public partial class RFID_DeviceList : UserControl
    {
        /// <summary>
        /// Registered without a default value; the constructor assigns each instance its own
        /// collection.
        /// </summary>
        public static readonly DependencyProperty RFIDListProperty = DependencyProperty.Register("RFIDList", typeof(ObservableCollection<RFID_Device>), typeof(RFID_DeviceList));
        
        GridViewColumnHeader m_CurSortCol = null;
        SortAdorner m_CurAdorner = null;
        
        public RFID_DeviceList()
        {
            InitializeComponent();
            this.RFIDList = new ObservableCollection<RFID_Device>();
        }
        
        public Main Main { get; set; }
        /// <summary>
        /// Shows a wait cursor while Main deletes the row's device. Any failure is shown through
        /// the save-result UI and written to the error log, and the finally block restores the
        /// arrow cursor either way.
        /// </summary>
        private void DeleteDevice(object sender, RoutedEventArgs e)
        {
            this.Cursor = Cursors.Wait;
            try
            {
                DependencyObject obj = (DependencyObject)sender;
                while (!(obj is ListViewItem))
                {
                    obj = System.Windows.Media.VisualTreeHelper.GetParent(obj);
                }
                ListViewItem ui = (ListViewItem)obj;
                Main.DeleteDevice((Device)ui.Content);
                
            }
            catch (Exception ex)
            {
                
                Main.GetSaveResultUI().SetMode_Error(ex);
                ErrorLog.WriteErrorLog("DeleteDevice", ex);
                
            }
            finally
            {
                this.Cursor = Cursors.Arrow;
            }
        }
        /// <summary>
        /// Builds a door command set to Open for the row's device and hands it to the invoker;
        /// CloseDoor below differs only in the action.
        /// </summary>
        private void OpenDoor(object sender, RoutedEventArgs e)
        {
            
            
            DependencyObject obj = (DependencyObject)sender;
            while (!(obj is ListViewItem))
            {
                obj = System.Windows.Media.VisualTreeHelper.GetParent(obj);
            }
            ListViewItem ui = (ListViewItem)obj;
            RS232Command_ControlDoor command = new RS232Command_ControlDoor(false);
            command.DoorAction = RS232Command_ControlDoor.Action.Open;
            command.Device = (RFID_Device)ui.Content;
            RS232Invoker.Invoke(command,false);
        }
        private void CloseDoor(object sender, RoutedEventArgs e)
        {
            DependencyObject obj = (DependencyObject)sender;
            while (!(obj is ListViewItem))
            {
                obj = System.Windows.Media.VisualTreeHelper.GetParent(obj);
            }
            ListViewItem ui = (ListViewItem)obj;
            RS232Command_ControlDoor command = new RS232Command_ControlDoor(false);
            command.DoorAction = RS232Command_ControlDoor.Action.Close;
            command.Device = (RFID_Device)ui.Content;
            RS232Invoker.Invoke(command, false);
        }

        /// <summary>
        /// Uses the same toggle as the add list: the header text is the sort path, and a new column
        /// starts ascending while repeated clicks alternate direction. The previous adorner and
        /// sort are removed first.
        /// </summary>
        private void SortClick(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader column = (sender as GridViewColumnHeader);
            string sortBy = column.Content as string;

            if (m_CurSortCol != null)
            {
                AdornerLayer.GetAdornerLayer(m_CurSortCol).Remove(m_CurAdorner);
                RFID_List.Items.SortDescriptions.Clear();
            }

            ListSortDirection newDir = ListSortDirection.Ascending;
            if (m_CurSortCol == column && m_CurAdorner.Direction == newDir)
                newDir = ListSortDirection.Descending;
            
            m_CurSortCol = column;
            m_CurAdorner = new SortAdorner(m_CurSortCol, newDir);
            AdornerLayer.GetAdornerLayer(m_CurSortCol).Add(m_CurAdorner);
            RFID_List.Items.SortDescriptions.Add(new SortDescription(sortBy, newDir));

        }
        #region implement on RS232Invoker
        public RS232Invoker RS232Invoker { get; set; }
        #endregion
        #region implement on Database
        public AVM600_DataBase DB { get; set; }
        #endregion

        public ObservableCollection<RFID_Device> RFIDList
        {
            get { return (ObservableCollection<RFID_Device>)this.GetValue(RFIDListProperty); }
            set { SetValue(RFIDListProperty, value); }
        }
        private void ScanDevice(object sender, RoutedEventArgs e)
        {
            this.GetParent().Search();
            
        }
        /// <summary>
        /// Matches the signature of SetError.
        /// </summary>
        public delegate void SetErrorDelegate(string message);
        /// <summary>
        /// An empty message re-enables the scan button and the list and hides the error panel. Any
        /// other message disables the scan button and shows the text, but leaves the list's enabled
        /// state as it was.
        /// </summary>
        public void SetError(string message)
        {
            if (message == "")
            {
                this.button_scan.IsEnabled = true;
                this.RFID_List.IsEnabled = true;
                this.grid_error.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.button_scan.IsEnabled = false;
                this.textblock_error.Text = message;
                this.grid_error.Visibility = Visibility.Visible;
            }
            
        }
        /// <summary>
        /// The scan button is disabled for the duration of Main's RetryError call and enabled again
        /// once that call returns.
        /// </summary>
        private void RetryError(object sender, RoutedEventArgs e)
        {
            this.button_scan.IsEnabled = false;
            this.GetParent().RetryError();
            this.button_scan.IsEnabled = true;
        }
        /// <summary>
        /// Finds the first UserControl above the logical parent; it must be a Main for the cast to
        /// succeed.
        /// </summary>
        private Main GetParent()
        {
            DependencyObject obj = this.Parent;
            while (!(obj is UserControl))
            {
                obj = System.Windows.Media.VisualTreeHelper.GetParent(obj);
            }
            return (Main)obj;
        }
        
        /// <summary>
        /// Saves the row's current Name to the database, keyed by its Address. A true result shows
        /// success; false shows the exception held by the database object.
        /// </summary>
        private void RFID_DeviceList_ModifyDeviceName_UpdateDeviceName(object sender, RoutedEventArgs e)
        {
            DependencyObject obj = (DependencyObject)sender;
            while (!(obj is ListViewItem))
            {
                obj = System.Windows.Media.VisualTreeHelper.GetParent(obj);
            }
            ListViewItem ui = (ListViewItem)obj;
            
            if (DB.UpdateDeviceName(((RFID_Device)ui.Content).Address, ((RFID_Device)ui.Content).Name))
            {
                Main.GetSaveResultUI().SetMode_OK("");
            }
            else
            {
                Main.GetSaveResultUI().SetMode_Error(DB.DB_Expection);
            }
            
        }
        /// <summary>
        /// The sender must be a RFID_DeviceList_ModifyPassMode, whose m_RS232PassMode supplies the
        /// mode. Success is shown once Invoke returns, and any exception from the walk, the casts
        /// or the command is shown as an error. The cursor is restored in finally.
        /// </summary>
        private void RFID_DeviceList_ModifyPassMode_UpdatePassMode(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Cursor = Cursors.Wait;
                DependencyObject obj = (DependencyObject)sender;
                while (!(obj is ListViewItem))
                {
                    obj = System.Windows.Media.VisualTreeHelper.GetParent(obj);
                }
                ListViewItem ui = (ListViewItem)obj;
                RS232Command_PassMode command = new RS232Command_PassMode(true);
                command.Device = (RFID_Device)ui.Content;
                command.PassMode = ((RFID_DeviceList_ModifyPassMode)sender).m_RS232PassMode;
                RS232Invoker.Invoke(command, true);
                Main.GetSaveResultUI().SetMode_OK("");
                
            }
            catch (Exception ex)
            {
                Main.GetSaveResultUI().SetMode_Error(ex);
            }
            finally
            {
                this.Cursor = Cursors.Arrow;
            }

        }
    }
    
    
    
}
