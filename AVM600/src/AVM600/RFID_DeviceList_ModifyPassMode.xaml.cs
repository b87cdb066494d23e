/*
 * Shows and edits the stored pass mode of one device, chosen by the SearchModeForAddress address
 * string. Setting that property runs a static callback that reads the saved mode for the address,
 * selects the matching combo box entry, copies its text into textblock_show and only then sets
 * m_Init. After that, a user choice in the combo box writes the new mode back under the same
 * address with SaveData.WritePassMode, updates m_RS232PassMode and raises UpdatePassMode. The
 * combo box is visible only while the pointer is over the control.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AVM600.RS232.Command;

namespace AVM600
{
    /// <summary>
    /// RFID_DeviceList_ModifyPassMode.xaml 的互動邏輯
    /// </summary>
    public partial class RFID_DeviceList_ModifyPassMode : UserControl
    {
        /// <summary>
        /// Stays false until the first address has been loaded, so
        /// combobox_selectmode_SelectionChanged ignores any selection change made before that and
        /// writes nothing to storage.
        /// </summary>
        bool m_Init;
        public RFID_DeviceList_ModifyPassMode()
            : base()
        {
            InitializeComponent();
            m_Init = false;
        }
        #region [constructor]
        private static readonly DependencyProperty SearchModeForAddressProperty;
        /// <summary>
        /// Registers SearchModeForAddress with a change callback and no default value, so the
        /// property is null until set, and the callback runs only when the value actually changes.
        /// </summary>
        static RFID_DeviceList_ModifyPassMode()
        {
            FrameworkPropertyMetadata metadata = new FrameworkPropertyMetadata();
            metadata.PropertyChangedCallback
                = new PropertyChangedCallback(SearchModeForAddressPropertyChange);

            SearchModeForAddressProperty =
                DependencyProperty.Register(
                    "SearchModeForAddress",
                    typeof(string),
                    typeof(RFID_DeviceList_ModifyPassMode),
                    metadata
                );


        }

        private static void SearchModeForAddressPropertyChange(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            RFID_DeviceList_ModifyPassMode ModifyPassMode = (RFID_DeviceList_ModifyPassMode)obj;
            if (ModifyPassMode != null)
            {

                string address = args.NewValue as string;
                // The stored number is cast to Mode; any value other than 1, 2 or 3 falls to the
                // default branch and is shown and kept as Open.
                RS232Command_PassMode.Mode mode = (RS232Command_PassMode.Mode)SaveData.ReadPassMode(address);
                // Combo box items must be in the order Open, OKOpen, NoOpen, because index 0, 1
                // and 2 stand for those modes here and in combobox_selectmode_SelectionChanged.
                switch (mode)
                {
                    case RS232Command_PassMode.Mode.Open:
                        ModifyPassMode.combobox_selectmode.SelectedIndex = 0;
                        ModifyPassMode.m_RS232PassMode = RS232Command_PassMode.Mode.Open;
                        break;

                    case RS232Command_PassMode.Mode.OKOpen:
                        ModifyPassMode.combobox_selectmode.SelectedIndex = 1;
                        ModifyPassMode.m_RS232PassMode = RS232Command_PassMode.Mode.OKOpen;
                        break;

                    case RS232Command_PassMode.Mode.NoOpen:
                        ModifyPassMode.combobox_selectmode.SelectedIndex = 2;
                        ModifyPassMode.m_RS232PassMode = RS232Command_PassMode.Mode.NoOpen;
                        break;

                    default:
                        ModifyPassMode.combobox_selectmode.SelectedIndex = 0;
                        ModifyPassMode.m_RS232PassMode = RS232Command_PassMode.Mode.Open;
                        break;

                }

                ModifyPassMode.textblock_show.Text = ((ModifyPassMode.combobox_selectmode.SelectedItem as ComboBoxItem).Content as string);
                // On later address changes m_Init is already true, so a SelectedIndex change made
                // above runs the selection handler, which writes the same mode back and raises
                // UpdatePassMode.
                ModifyPassMode.m_Init = true;
            }
        }


        public string SearchModeForAddress
        {
            get
            {
                return (string)this.GetValue(SearchModeForAddressProperty);
            }
            set
            {
                this.SetValue(SearchModeForAddressProperty, value);
            }
        }
        #endregion


        #region[Right arm's device's pass mode comfirm]
        /// <summary>
        /// Direct routing means only handlers attached to this control itself receive the event; it
        /// does not bubble to parent elements.
        /// </summary>
        private static readonly RoutedEvent UpdatePassModeEvent =
        EventManager.RegisterRoutedEvent("UpdatePassMode", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(RFID_DeviceList_ModifyPassMode));
        /// <summary>
        /// Holds the mode currently shown, so UpdatePassMode handlers can read the new value from
        /// the sender.
        /// </summary>
        public RS232Command_PassMode.Mode m_RS232PassMode;

        //事件包装
        public event RoutedEventHandler UpdatePassMode
        {
            add { AddHandler(UpdatePassModeEvent, value); }
            remove { RemoveHandler(UpdatePassModeEvent, value); }
        }
        // Fire the UpdatePassMode event.
        void RaiseUpdatePassModeEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(RFID_DeviceList_ModifyPassMode.UpdatePassModeEvent, this);
            RaiseEvent(newEventArgs);

        }
        #endregion

        #region[mouseover]

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            // The combo box appears only while the pointer is over the control; textblock_show
            // shows the mode the rest of the time.
            this.combobox_selectmode.Visibility = Visibility.Visible;
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            // Hidden rather than Collapsed keeps the combo box's layout space, so the control does
            // not resize on each mouse move.
            this.combobox_selectmode.Visibility = Visibility.Hidden;
            base.OnMouseLeave(e);
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
        }

        #endregion

        private void combobox_selectmode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (m_Init == true)
            {
                ComboBox comb = sender as ComboBox;
                int index = comb.SelectedIndex;
                // Index plus one equals the Mode value, e.g. index 1 gives case 2, which is OKOpen
                // (0x02); an index of -1 matches no case and nothing is written.
                switch (index + 1)
                {
                    case 1:
                        this.m_RS232PassMode = RS232Command_PassMode.Mode.Open;
                        SaveData.WritePassMode(SearchModeForAddress, m_RS232PassMode);
                        break;

                    case 2:
                        this.m_RS232PassMode = RS232Command_PassMode.Mode.OKOpen;
                        SaveData.WritePassMode(SearchModeForAddress, m_RS232PassMode);
                        break;

                    case 3:
                        this.m_RS232PassMode = RS232Command_PassMode.Mode.NoOpen;
                        SaveData.WritePassMode(SearchModeForAddress, m_RS232PassMode);
                        break;

                }
                this.textblock_show.Text = (comb.SelectedItem as ComboBoxItem).Content.ToString();
                // Raised after the write and the text update, so handlers see the saved mode in
                // m_RS232PassMode.
                RaiseUpdatePassModeEvent();
            }
        }
    }



}
