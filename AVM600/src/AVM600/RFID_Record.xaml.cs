/*
 * Displays a list of pass records and lets the user sort it by clicking column headers. Each
 * RFID_Record instance owns its own ObservableCollection of AvAVM600Record, exposed through the
 * RFIDRecord dependency property. SortClick keeps at most one sort column at a time and marks it
 * with a SortAdorner on its header. AvAVM600Record holds the fields of one record and turns its
 * numeric PassStatus into display text.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Collections.ObjectModel;
using System.ComponentModel;
using AVM600.Equipment;

namespace AVM600
{
    /// <summary>
    /// RFID_Record.xaml 的互動邏輯
    /// </summary>
    public partial class RFID_Record : UserControl
    {
        public static readonly DependencyProperty RFIDRecordProperty;

        //using for listview column head click sort.
        private GridViewColumnHeader m_CurSortCol = null;
        /// <summary>
        /// Kept together with m_CurSortCol so the next click can remove this adorner and read its
        /// Direction to decide whether to reverse the sort.
        /// </summary>
        private SortAdorner m_CurAdorner = null;


        public RFID_Record()
            : base()
        {
            InitializeComponent();
            // The property is registered with no default value, so without this assignment
            // RFIDRecord would be null; each instance gets its own empty collection.
            this.RFIDRecord = new ObservableCollection<AvAVM600Record>();
        }

        static RFID_Record()
        {
            RFIDRecordProperty = DependencyProperty.Register("RFIDRecord",
                                                 typeof(ObservableCollection<AvAVM600Record>),
                                                 typeof(RFID_Record));
        }

        public ObservableCollection<AvAVM600Record> RFIDRecord
        {
            get
            {
                return (ObservableCollection<AvAVM600Record>)GetValue(RFIDRecordProperty);
            }
            set
            {
                SetValue(RFIDRecordProperty, value);
            }
        }

        //列表單元排序#################################################################################################
        void SortClick(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader column = (sender as GridViewColumnHeader);
            // The header text is used as the property name to sort by, so each header's Content
            // must equal an AvAVM600Record property name, e.g. "UserName".
            string sortBy = column.Content as string;
            if (m_CurSortCol != null)
            {
                // Removes the old header marker and sort, so clicking a new column replaces the
                // previous sort instead of adding to it.
                AdornerLayer.GetAdornerLayer(m_CurSortCol).Remove(m_CurAdorner);
                listview_record.Items.SortDescriptions.Clear();

            }

            ListSortDirection newDir = ListSortDirection.Ascending;
            // A second click on the same column while it is ascending switches to descending; a
            // third click goes back to ascending, and any other column always starts ascending.
            if (m_CurSortCol == column && m_CurAdorner.Direction == newDir)
                newDir = ListSortDirection.Descending;

            m_CurSortCol = column;
            m_CurAdorner = new SortAdorner(m_CurSortCol, newDir);
            AdornerLayer.GetAdornerLayer(m_CurSortCol).Add(m_CurAdorner);
            listview_record.Items.SortDescriptions.Add(new SortDescription(sortBy, newDir));


        }



    }

    public class AvAVM600Record
    {
        public AvAVM600Record()
        {
            // Records that never get a user filled in show "UnKnow" for name and number instead of
            // an empty cell.
            this.UserName = "UnKnow";
            this.UserNumber = "UnKnow";
        }
        public string DeviceName { set; get; }
        public string UserID { set; get; }
        public string UserName { set; get; }
        public DateTime RecordTime { set; get; }
        public Device.Class_ID Type { set; get; }
        public string AVM600ID { set; get; }
        public string Address { set; get; }
        public DateTime ComputerTime { set; get; }
        public byte PassStatus { set; get; }
        public string PassStatus_ToString
        {
            get
            {
                string status = "Unknow Status";
                // Status 1 maps to "OK", 2 through 9 all map to "without permission", and any
                // other value, including 0, keeps "Unknow Status".
                switch (this.PassStatus)
                {
                    case 1:
                        status = "OK";
                        break;
                    case 2:
                        status = "without permission";
                        break;
                    case 3:
                        status = "without permission";
                        break;
                    case 4:
                        status = "without permission";
                        break;
                    case 5:
                        status = "without permission";
                        break;
                    case 6:
                        status = "without permission";
                        break;
                    case 7:
                        status = "without permission";
                        break;
                    case 8:
                        status = "without permission";
                        break;
                    case 9:
                        status = "without permission";
                        break;

                }
                return status;
            }
        }
        public string UserNumber { set; get; }
    }

}
