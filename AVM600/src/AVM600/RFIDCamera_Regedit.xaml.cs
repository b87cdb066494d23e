/*
 * Lets the user assign each RFID in RFIDCmaera an ordered list of at most six cameras taken from
 * the database, and write those assignments back. Selecting an RFID row reloads every camera from
 * DB and puts the ones whose Name is not yet on that RFID into AddCameraList, the pool of
 * candidates. AddCamera and RemoveCamera move cameras between that pool and the selected RFID's
 * Camera collection, and the two order handlers shift cameras one place. Nothing reaches the
 * database until Save. DB and Main must be set before the load, save or error paths run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Collections.ObjectModel;
using AVM600.DeivceRelationship;
using AVM600;
using AVM600.DataBase;

namespace AVM600
{
    /// <summary>
    /// RFIDCamera_Regedit.xaml 的互動邏輯
    /// </summary>
    public partial class RFIDCamera_Regedit : UserControl
    {
        public RFIDCamera_Regedit()
        {
            InitializeComponent();
            // Each instance gets its own collection here. The registration below supplies no
            // default value, so the property would otherwise read as null.
            RFIDCmaera = new ObservableCollection<RFID>();
        }

        #region DependencyProperty
      
        /// <summary>
        /// RFID camera
        /// </summary>
        public ObservableCollection<RFID> RFIDCmaera
        {
            get { return (ObservableCollection<RFID>)GetValue(RFIDCmaeraProperty); }
            set { SetValue(RFIDCmaeraProperty, value); }
        }
        public static readonly DependencyProperty RFIDCmaeraProperty =
            DependencyProperty.Register("RFIDCmaera", typeof(ObservableCollection<RFID>), typeof(RFIDCamera_Regedit));

        #endregion DependencyProperty

        #region field

        /// <summary>
        /// Both fields stay null until the first header click. SortClick uses them together to take
        /// the old arrow off and to decide whether to flip the direction.
        /// </summary>
        private GridViewColumnHeader m_CurSortCol;//記錄目前點擊的的欄位
        private SortAdorner m_CurAdorner;//記錄目前的sortadorner
        private ObservableCollection<Camera> m_AddCmaeraList;

        #endregion

        #region Properity

      
        /// <summary>
        /// DataBase
        /// </summary>
        public AVM600_DataBase DB { get; set; }

        /// <summary>
        /// Main
        /// </summary>
        public AVM600UserControl.Main Main { get; set; }

        /// <summary>
        /// add camera list
        /// </summary>
        public ObservableCollection<Camera> AddCameraList
        {
            // Created on first read and never replaced. The handlers clear and refill this one
            // instance, so anything bound to it keeps watching the same collection.
            get
            {
                if (m_AddCmaeraList == null)
                {
                    m_AddCmaeraList = new ObservableCollection<Camera>();
                }
                return m_AddCmaeraList;
            }
        }

        #endregion Properity


        /// <summary>
        /// Sorts listview_rfid by the clicked header's text, so that text must equal a property
        /// name of RFID, and moves the arrow adorner to that header. Clicking the same header again
        /// flips the direction only when it was ascending: clicking ID three times gives ascending,
        /// descending, ascending. Any newly clicked header starts at ascending.
        /// </summary>
        private void SortClick(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader CurSortCol = sender as GridViewColumnHeader;
            string SortBy = CurSortCol.Content as string;
            //先還原 
            if (m_CurSortCol != null)
            {
                // The old adorner and sort are removed first, so only one column carries an arrow
                // and only one SortDescription is active.
                AdornerLayer.GetAdornerLayer(m_CurSortCol).Remove(m_CurAdorner);
                listview_rfid.Items.SortDescriptions.Clear();
            }

            //決定sort要用的ListSortDirection 
            ListSortDirection dir = ListSortDirection.Ascending;
            // This compares against the previous column before m_CurSortCol is overwritten.
            // m_CurAdorner is never null when the columns match, because both are set together
            // below.
            if (m_CurSortCol == CurSortCol && m_CurAdorner.Direction == dir)
                dir = ListSortDirection.Descending;

            m_CurSortCol = CurSortCol;
            m_CurAdorner = new SortAdorner(m_CurSortCol, dir);
            AdornerLayer.GetAdornerLayer(m_CurSortCol).Add(m_CurAdorner);
            listview_rfid.Items.SortDescriptions.Add(new SortDescription(SortBy, dir));//排序
        }

        /// <summary>
        /// Rebuilds AddCameraList for the newly selected RFID. It holds every camera from
        /// DB.LoadCameraInfo except those whose Name already appears in that RFID's Camera list.
        /// Example: if the DB has A, B and C and the RFID holds B, the pool becomes A, C. Matching
        /// is by Name only, not by object reference.
        /// </summary>
        private void listview_rfid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                this.Cursor = Cursors.Wait; 
                if (this.listview_rfid.SelectedIndex < 0)
                {
                    // Returning here still passes through the finally, which restores the arrow
                    // cursor. This path is taken when the selection is cleared.
                    return;
                }
                List<Camera> CameraCmaeraList = new List<Camera>();
                // When the load fails, the pool is left as it was and the stored DB_Expection is
                // shown.
                if (!DB.LoadCameraInfo(ref CameraCmaeraList))
                {
                    this.Cursor = Cursors.Arrow;

                    Main.GetSaveResultUI().SetMode_Error(DB.DB_Expection, "");
                    return;
                }
                List<Camera> SelectCmaeraList = new List<Camera>();
                for (int i = 0; i < CameraCmaeraList.Count; i++)
                {
                    bool IsExit = true;
                    for (int j = 0; j < RFIDCmaera[listview_rfid.SelectedIndex].Camera.Count; j++)
                    {
                        if (CameraCmaeraList[i].Name == RFIDCmaera[listview_rfid.SelectedIndex].Camera[j].Name)
                        {
                            IsExit = false;
                            break;
                        }
                    }
                    if (IsExit)
                    {
                        SelectCmaeraList.Add(CameraCmaeraList[i]);
                    }
                }
                // The pool is cleared and refilled in place because AddCameraList has no setter to
                // swap in a new list.
                AddCameraList.Clear();
                foreach (Camera item in SelectCmaeraList)
                {
                    AddCameraList.Add(item);
                }
                CameraCmaeraList = null;
                SelectCmaeraList = null;
            }
            catch (Exception ex)
            {
                Main.GetSaveResultUI().SetMode_Error(ex, "  Load Camera Error  ");
                Main.GetSaveResultUI().SetMode_Error(ex, "");
            }
            finally { this.Cursor = Cursors.Arrow; }
        }

        /// <summary>
        /// Appends the cameras selected in listview_addcamera to the selected RFID, stopping with a
        /// warning once the RFID holds six. Count records how many cameras were actually added, and
        /// only that many are taken out of the pool. Example: the RFID holds 4 and X, Y, Z are
        /// selected. X and Y are added and Z triggers the warning. CameraList then holds X, Y, Z
        /// with Count 2, so X and Y leave the pool and Z stays in it.
        /// </summary>
        private void AddCamera(object sender, RoutedEventArgs e)
        {
            try
            {
                List<Camera> CameraList = new List<Camera>();
                int Count = 0;
                foreach (Camera item in listview_addcamera.SelectedItems)
                {
                    // The camera is added to CameraList before the limit check, so the one that
                    // hits the limit is in CameraList too. The Count guard below keeps it in the
                    // pool.
                    CameraList.Add(item);
                    // Requires a selected RFID. With none selected, SelectedIndex is -1, the
                    // indexer throws and the catch reports the error.
                    if (RFIDCmaera[listview_rfid.SelectedIndex].Camera.Count < 6)
                    {
                        Count++;
                        RFIDCmaera[listview_rfid.SelectedIndex].Camera.Add(item);
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("The number of IP cameras are \r\n limited to 6 for one card reader", "Warning", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        break;
                   }
                }
                // Removal from the pool runs only after the SelectedItems loop has finished,
                // working from the copied list.
                foreach (Camera item in CameraList)
                {
                    // Decrementing before the test lets exactly Count items through. With Count 2,
                    // the third item sees -1 and ends the loop.
                    Count--;
                    if (Count < 0)
                    {
                        break;
                    }
                    AddCameraList.Remove(item);
                }

               
                CameraList = null;
            }
            catch (Exception ex)
            {
                Main.GetSaveResultUI().SetMode_Error(ex, "Add Camera Error");
                ErrorLog.WriteErrorLog("DownCameraOreder", ex);
            }
        }

        /// <summary>
        /// Returns the cameras selected in listview_camera to the pool, then removes them from the
        /// selected RFID's Camera list. Copying them into CameraList lets the removals run after
        /// the selection has been read in full. Returned cameras are appended to the end of the
        /// pool, not put back at their old position.
        /// </summary>
        private void RemoveCamera(object sender, RoutedEventArgs e)
        {
            try
            {
                List<Camera> CameraList = new List<Camera>();
                foreach (Camera item in listview_camera.SelectedItems)
                {
                    CameraList.Add(item);                   
                    AddCameraList.Add(item);
                }

                foreach (Camera item in CameraList)
                {
                    RFIDCmaera[listview_rfid.SelectedIndex].Camera.Remove(item);

                }
                CameraList = null;
            }
            catch (Exception ex)
            {
                Main.GetSaveResultUI().SetMode_Error(ex, "Remov Camera Error");
                ErrorLog.WriteErrorLog("DownCameraOreder", ex);
            }
        }


        /// <summary>
        /// Moves each selected camera one place toward the front of the RFID's list, in the order
        /// the selection lists them. A camera already at index 0 stays where it is. Example: with
        /// A, B, C and both B and C selected, the list becomes B, A, C and then B, C, A.
        /// </summary>
        private void UpCameraOreder(object sender, RoutedEventArgs e)
        {
            try
            {
                List<Camera> CameraList = new List<Camera>();
                foreach (Camera item in listview_camera.SelectedItems)
                {
                    CameraList.Add(item);
                }
                int index;
                foreach (Camera item in CameraList)
                {
                    index = RFIDCmaera[listview_rfid.SelectedIndex].Camera.IndexOf(item);
                    // The guard skips the first camera, whose index is 0, and also a camera that
                    // is not found, whose index is -1.
                    if (index > 0)
                    {
                        RFIDCmaera[listview_rfid.SelectedIndex].Camera.Move(index, index - 1);
                    }
                }

                CameraList = null;
            }
            catch (Exception ex)
            {
                Main.GetSaveResultUI().SetMode_Error(ex, "Up Camera Oreder Error");
                ErrorLog.WriteErrorLog("DownCameraOreder", ex);
            }
        }

        /// <summary>
        /// Moves each selected camera one place toward the end of the list, in selection order. The
        /// last camera stays where it is. Example: with A, B, C and A selected, the list becomes B,
        /// A, C.
        /// </summary>
        private void DownCameraOreder(object sender, RoutedEventArgs e)
        {
            try
            {
                List<Camera> CameraList = new List<Camera>();
                foreach (Camera item in listview_camera.SelectedItems)
                {
                    CameraList.Add(item);
                }
                int index;
                foreach (Camera item in CameraList)
                {
                    index = RFIDCmaera[listview_rfid.SelectedIndex].Camera.IndexOf(item);
                    if (index < RFIDCmaera[listview_rfid.SelectedIndex].Camera.Count - 1)
                    {
                        RFIDCmaera[listview_rfid.SelectedIndex].Camera.Move(index, index + 1);
                    }
                }
                CameraList = null;
            }
            catch (Exception ex)
            {
                Main.GetSaveResultUI().SetMode_Error(ex, "Dwon Camera Oreder Error");
                ErrorLog.WriteErrorLog("DownCameraOreder", ex);
            }
        }

        /// <summary>
        /// Writes each RFID's cameras to the database in their current order through
        /// SaveCameraToRFID, keyed by the RFID's ID. The first failure stops the loop and shows
        /// DB_Expection. RFIDs earlier in the collection have already been written by then.
        /// SetMode_OK is reached only when every RFID has saved.
        /// </summary>
        private void Save(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Cursor = Cursors.Wait;
               
                List<Camera> temp;
                foreach (RFID it in RFIDCmaera)
                {
                    // Copies the ObservableCollection into a plain List for SaveCameraToRFID.
                    // Using a fresh list for each RFID keeps one RFID's cameras out of the next.
                    temp = new List<Camera>();
                    foreach (Camera m_Camera in it.Camera)
                    {
                        temp.Add(m_Camera);
                    }

                    if (!DB.SaveCameraToRFID(temp, it.ID))
                    {
                        this.Cursor = Cursors.Arrow;
                        Main.GetSaveResultUI().SetMode_Error(DB.DB_Expection, "");
                        return;
                    }
                }
                Main.GetSaveResultUI().SetMode_OK("");
            }
            catch (Exception ex)
            {
                Main.GetSaveResultUI().SetMode_Error(ex, "");
                ErrorLog.WriteErrorLog("Save", ex);
            }
            finally
            {
                this.Cursor = Cursors.Arrow;            
            }
        }

        /// <summary>
        /// With exactly one RFID row, clicking that row again changes no selection, so
        /// SelectionChanged does not fire. This handler repeats the same pool rebuild on each such
        /// click. It runs before the click is handled, so while nothing is selected yet
        /// SelectedIndex is -1 and it returns, leaving the load to SelectionChanged.
        /// </summary>
        private void listview_rfid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (RFIDCmaera.Count == 1)
            {
                try
                {
                    this.Cursor = Cursors.Wait;
                    if (this.listview_rfid.SelectedIndex < 0)
                    {
                        return;
                    }
                    List<Camera> CameraCmaeraList = new List<Camera>();
                    if (!DB.LoadCameraInfo(ref CameraCmaeraList))
                    {
                        this.Cursor = Cursors.Arrow;

                        Main.GetSaveResultUI().SetMode_Error(DB.DB_Expection, "");
                        return;
                    }
                    List<Camera> SelectCmaeraList = new List<Camera>();
                    for (int i = 0; i < CameraCmaeraList.Count; i++)
                    {
                        bool IsExit = true;
                        for (int j = 0; j < RFIDCmaera[listview_rfid.SelectedIndex].Camera.Count; j++)
                        {
                            if (CameraCmaeraList[i].Name == RFIDCmaera[listview_rfid.SelectedIndex].Camera[j].Name)
                            {
                                IsExit = false;
                                break;
                            }
                        }

                        if (IsExit)
                        {
                            SelectCmaeraList.Add(CameraCmaeraList[i]);
                        }
                    }
                    AddCameraList.Clear();
                    foreach (Camera item in SelectCmaeraList)
                    {
                        AddCameraList.Add(item);
                    }
                    CameraCmaeraList = null;
                    SelectCmaeraList = null;
                }
                catch (Exception ex)
                {
                    Main.GetSaveResultUI().SetMode_Error(ex, "  Load Data Error  ");
                    ErrorLog.WriteErrorLog("listview_rfid_PreviewMouseLeftButtonDown", ex);
                }
                finally { this.Cursor = Cursors.Arrow; }
            }

        }
    }
}
