/*
 * Lets the user review newly found RFID devices before they are stored. Each row is a NewDevice
 * whose Add flag marks it for saving, header clicks sort the list, and column resizing is held to
 * minimum widths. Check-box handlers keep the select-all header in step with the rows. Save and
 * NoSave hand off to the enclosing Main through GetParent, passing true or false to SaveNewDevice.
 */
using System.Net.Sockets;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Collections.ObjectModel;
using AVM600.DataBase;
using System.ComponentModel;
using System.Windows.Documents;
using System.Windows.Media;
using AVM600.Equipment;
using AVM600UserControl;
using CommandForWeb;
using System.Windows.Input;
using System.Globalization;
using System.Collections.Generic;
namespace AVM600
{
    /// <summary>
    /// AddDevice.xaml 的互動邏輯
    /// </summary>
    
    public partial class AddDevice : UserControl
    {
        public AddDevice()
        {
            InitializeComponent();
            DeviceList = new ObservableCollection<NewDevice>();
            // handledEventsToo is true so the handler still runs after the header's own thumb
            // handling has marked the drag as handled.
            this.listview_list.AddHandler(
                System.Windows.Controls.Primitives.Thumb.DragDeltaEvent,
                new System.Windows.Controls.Primitives.DragDeltaEventHandler(
                        Thumb_DragDelta
                        ), true
                );
        }
        /// <summary>
        /// On each gripper drag, snaps Name back to 170 and Port back to 120 when they are
        /// narrower, and pins the check-box column to 28. Headers are matched by their text, so a
        /// renamed header loses its limit.
        /// </summary>
        private void Thumb_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            System.Windows.Controls.Primitives.Thumb thumb = e.OriginalSource as System.Windows.Controls.Primitives.Thumb;
            var header = thumb.TemplatedParent as GridViewColumnHeader;
            if (header.Content is string)
            {
                string head = (string)header.Content;
                if (head == "Name")
                {
                    if (header.Column.ActualWidth < 170)
                    {
                        header.Column.Width = 170;
                    } 
                }
                else if (head == "Port")
                {
                    if (header.Column.ActualWidth < 120)
                    {
                        header.Column.Width = 120;
                    }
                }
            }
            else if (header.Content is System.Windows.Controls.CheckBox)
            {
                header.Column.Width = 28;
            }

        }
        /// <summary>
        /// No default value is registered; the constructor gives each instance its own collection.
        /// </summary>
        public static readonly DependencyProperty DeviceListProperty = DependencyProperty.Register("DeviceList", typeof(ObservableCollection<NewDevice>), typeof(AddDevice));
        public ObservableCollection<NewDevice> DeviceList
        {
            get { return (ObservableCollection<NewDevice>)GetValue(DeviceListProperty); }
            set { SetValue(DeviceListProperty, value); }
        }
        public Main Main { get; set; }
        GridViewColumnHeader m_CurSortCol = null;
        SortAdorner m_CurAdorner = null;
        /// <summary>
        /// The header text is used as the sort property path. A new column sorts ascending, and
        /// clicking the same column again alternates between Descending and Ascending. The previous
        /// adorner and sort are removed first, so at most one column is sorted and marked.
        /// </summary>
        private void SortClick(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader column = (sender as GridViewColumnHeader);
            string sortBy = column.Content as string;

            if (m_CurSortCol != null)
            {
                AdornerLayer.GetAdornerLayer(m_CurSortCol).Remove(m_CurAdorner);
                listview_list.Items.SortDescriptions.Clear();
            }

            ListSortDirection newDir = ListSortDirection.Ascending;
            if (m_CurSortCol == column && m_CurAdorner.Direction == newDir)
                newDir = ListSortDirection.Descending;

            m_CurSortCol = column;
            m_CurAdorner = new SortAdorner(m_CurSortCol, newDir);
            AdornerLayer.GetAdornerLayer(m_CurSortCol).Add(m_CurAdorner);
            listview_list.Items.SortDescriptions.Add(new SortDescription(sortBy, newDir));

        }
        /// <summary>
        /// If any row with Add set has a null or empty device name, the method returns without
        /// saving or giving feedback.
        /// </summary>
        private void Save(object sender, RoutedEventArgs e)
        {
            bool check = false;
            for(int i = 0;i < DeviceList.Count;i++)
            {
                if (DeviceList[i].Add == true && string.IsNullOrEmpty(DeviceList[i].Device.Name ))
                {
                    check = true;
                    break;
                }
            }
            if (check == false)
            {
                GetParent().SaveNewDevice(true);
            }
        }
        private void NoSave(object sender, RoutedEventArgs e)
        {
            GetParent().SaveNewDevice(false);
        }

        /// <summary>
        /// Preview runs before the check box toggles, so IsChecked still holds the old state. Every
        /// row's Add gets its negation, which is the state the header is about to show.
        /// </summary>
        private void checkbox_selectaddAll_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            CheckBox checkbox = (CheckBox)sender;
            for(int i = 0; i < DeviceList.Count;i++)
            {
                DeviceList[i].Add = !checkbox.IsChecked.Value;
            }
        }
        /// <summary>
        /// This handler also runs before the toggle. For a box about to become checked, unchecked
        /// rows are counted up to two. Fewer than two means this row was the last unchecked one, so
        /// the header is ticked; with four rows and only this one unchecked, count ends at 1.
        /// Unchecking any row clears the header.
        /// </summary>
        private void checkbox_selectadd_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            CheckBox checkbox = (CheckBox)sender;
            
            int count = 0;
            if (checkbox.IsChecked == false)
            {
                foreach (NewDevice device in this.DeviceList)
                {
                    if (device.Add == false)
                    {
                        count++;
                        if (count > 1)
                        {
                            break;
                        }
                    }
                        
                }
                if (count < 2)
                {
                    checkbox_selectaddAll.IsChecked = true;
                }
            }
            else
            {
                checkbox_selectaddAll.IsChecked = false;
            }
        }

        /// <summary>
        /// Pushes the loaded text to the source at once, so binding validation runs on the initial
        /// value and not only after the first edit.
        /// </summary>
        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            TextBox samp = (TextBox)sender;
            BindingExpression binding = samp.GetBindingExpression(TextBox.TextProperty);

            //Manually fire binding
            binding.UpdateSource();
        }
        /// <summary>
        /// Climbs from the logical parent through visual parents to the first UserControl, which
        /// must be a Main or the cast fails.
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
    }
    /// <summary>
    /// Add starts true so each found device is offered for saving. The notifications let code-side
    /// changes, such as select-all, reach bound check boxes.
    /// </summary>
    public class NewDevice : INotifyPropertyChanged
    {
        private SolidColorBrush m_TextBoxBkClr;
        private bool m_Add;
        public NewDevice(RFID_Device device)
        {
            Add = true;
            this.Device = device;
            TextBoxBkClr = Brushes.White;
            
        }
        public SolidColorBrush TextBoxBkClr
        {
            get { return m_TextBoxBkClr; }
            set 
            {
                m_TextBoxBkClr = value;
                Update("TextBoxBkClr");
            }
        }
        public bool Add
        {
            get { return m_Add; }
            set 
            { 
                this.m_Add = value;
                Update("Add");
            }
        }
        public RFID_Device Device { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;
        private void Update(string name)
        {
            if(PropertyChanged != null)
            {
                PropertyChanged(this,new PropertyChangedEventArgs(name));
            }
        }
    }
    /// <summary>
    /// Rejects null or empty text and accepts anything else.
    /// </summary>
    class TextBox_NoNull : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            string string_value = (string)value;
            if (string.IsNullOrEmpty(string_value))
            {
                return new ValidationResult(false, "Value is not a valid date.");
            }
            return ValidationResult.ValidResult;
        }

    }
}
