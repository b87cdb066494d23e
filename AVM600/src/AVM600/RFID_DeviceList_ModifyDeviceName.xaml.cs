/*
 * Lets the user rename a device in place. Pressing and releasing on the grid swaps the shown name
 * for an edit box. When the box loses focus, a changed non-empty name is written to the text block
 * and to the two-way ModifyName property, and the direct UpdateDeviceName routed event is raised.
 * An empty entry reverts to the shown name instead. A name set on ModifyName from outside is
 * copied into both text elements by the change callback.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace AVM600
{
    /// <summary>
    /// Interaction logic for RFID_DeviceList_ModifyDeviceName.xaml
    /// </summary>
    public partial class RFID_DeviceList_ModifyDeviceName : UserControl
    {
        /// <summary>
        /// Set by mouse-down on the grid and cleared when editing ends; mouse-up opens the editor
        /// only while this is true.
        /// </summary>
        public bool m_Modify = false;
        #region DependencyProperty
        private static readonly System.Windows.DependencyProperty ModifyNameProperty;
        static RFID_DeviceList_ModifyDeviceName()
        {
            // With Direct routing the event is raised only on this control, so handlers must be
            // attached to it, not to an ancestor.
            UpdateDeviceNameEvent = EventManager.RegisterRoutedEvent("UpdateDeviceName", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(RFID_DeviceList_ModifyDeviceName));

            FrameworkPropertyMetadata _ModifyName = new FrameworkPropertyMetadata();
            // A binding on ModifyName with no explicit Mode therefore pushes committed renames
            // back to its source.
            _ModifyName.BindsTwoWayByDefault = true;
            _ModifyName.PropertyChangedCallback = new PropertyChangedCallback(ModifyNamePropertyChange);

            ModifyNameProperty = DependencyProperty.Register("ModifyName", typeof(string), typeof(RFID_DeviceList_ModifyDeviceName), _ModifyName);
        }
        private static void ModifyNamePropertyChange(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            RFID_DeviceList_ModifyDeviceName mrd = obj as RFID_DeviceList_ModifyDeviceName;
            if (mrd != null)
            {
                string val = args.NewValue as string;
                // Keeps the edit box and the shown text in step with the property, so a bound name
                // appears in both.
                mrd.tetxbox_edit.Text = mrd.tetxblock_show.Text = val;
            }
        }
        public string ModifyName
        {
            set { this.SetValue(ModifyNameProperty, value); }
            get { return (string)this.GetValue(ModifyNameProperty); }
        }
        /// <summary>
        /// Holds the shown name at the moment editing starts.
        /// </summary>
        private string m_Tempname;
        #endregion

        public RFID_DeviceList_ModifyDeviceName()
        {
            InitializeComponent();
        }

        #region Event
        private static readonly RoutedEvent UpdateDeviceNameEvent;
        public event RoutedEventHandler UpdateDeviceName
        {
            add { AddHandler(UpdateDeviceNameEvent, value); }
            remove { RemoveHandler(UpdateDeviceNameEvent, value); }
        }
        private void RaiseUpdateDeviceNameEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(RFID_DeviceList_ModifyDeviceName.UpdateDeviceNameEvent, this);
            RaiseEvent(newEventArgs);
        }
        #endregion
        private void tetxbox_edit_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(tetxbox_edit.Text))
            {
                // The event fires only on a real change; typing the same name that is already
                // shown raises nothing.
                if (tetxblock_show.Text != tetxbox_edit.Text)
                {
                    // Setting ModifyName also runs the change callback, which writes the same
                    // value into both text elements again.
                    ModifyName = tetxblock_show.Text = tetxbox_edit.Text;
                    RaiseUpdateDeviceNameEvent();
                }
            }
            else
            {
                // An emptied box falls back to the last shown name, so editing never sets an empty
                // device name.
                tetxbox_edit.Text = tetxblock_show.Text;
            }
            // Leaving the box always ends editing, whether or not the name was committed.
            tetxblock_show.Visibility = Visibility.Visible;
            tetxbox_edit.Visibility = Visibility.Hidden;
            m_Modify = false;
        }


        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_Modify = true;
        }

        private void Grid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (m_Modify)
            {
                m_Tempname = tetxblock_show.Text;
                tetxbox_edit.Visibility = Visibility.Visible;
                tetxblock_show.Visibility = Visibility.Hidden;
                // Focus is needed because the LostFocus handler is the only place an edit is
                // committed or reverted.
                tetxbox_edit.Focus();
            }
        }
    }
}
