/*
 * A WPF control that runs RFID card readers over a serial link and keeps the screen lists, the
 * status map and the database in step with them. On load it opens a local remoting endpoint for
 * web tag commands and sets up the port, command invoker and database. It loads stored readers,
 * then a background build step opens the port, checks the hub, marks each reader online or offline
 * and starts a once-a-second polling loop. The port's receive handler takes device messages
 * (punches, online/offline, card IDs) and queues acks. Searches pause polling and offer newly
 * found readers. All workers share the invoker mutexes and the address-keyed reader dictionary.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Controls;

using AVM600;
using AVM600.Equipment;
using AVM600.Parser.Equipment;
using AVM600.Parser.Util;
using AVM600.RS232.Command;
using AVM600.RS232.Intance;
using AVM600.DataBase;
using AVM600.DeivceRelationship;
using AVM600.XMLTemplate;
using AVM600.CardIdTransformRule;
using AVM600.CommandForWeb;

using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Runtime.Remoting.Channels.Tcp;
using System.Threading;
using AVM600.ConstantsAndTypes;


namespace AVM600UserControl
{
    public partial class Main : UserControl
    {
        /// <summary>
        /// Both storyboards come from the control's resources, and their Completed handlers hide
        /// the busy overlay. FindResource throws if either key is missing, so the XAML must define
        /// both.
        /// </summary>
        public Main()
        {
            InitializeComponent();

            m_AddDeviceStroyBoard = (Storyboard)this.FindResource("AddDeviceStroyBoard");
            m_AddDeviceStroyBoard.Completed += new EventHandler(m_AddDeviceStroyBoard_Completed);
            m_SaveDeviceStroyBoard = (Storyboard)this.FindResource("SaveDeviceStroyBoard");
            m_SaveDeviceStroyBoard.Completed += new EventHandler(m_SaveDeviceStroyBoard_Completed);
        }

        #region Outside Method

        /// <summary>
        /// With save true, each checked entry is written to the database and then added to the
        /// status map, the dictionary, the camera list and the reader list. The first database
        /// failure stops the loop, so entries saved before it stay saved. With save false, only the
        /// busy overlay and save animation run.
        /// </summary>
        public void SaveNewDevice(bool save = true)
        {
            #region
            try
            {
                if (save)
                {
                    // The flag makes the OK click on the result panel play the save animation; it
                    // is cleared again on failure.
                    m_SaveNewDevice = true;
                    int id;
                    foreach (NewDevice n_device in ui_adddevice.DeviceList)
                    {
                        if (n_device.Add)
                        {
                            // SaveNewDevice fills id with the database key, which becomes the ID
                            // of the new camera-list entry.
                            id = 0;
                            if (!m_DB.SaveNewDevice(n_device.Device, ref id))
                            {
                                m_SaveNewDevice = false;
                                ui_saveresult.SetMode_Error(m_DB.DB_Expection, "");
                                return;
                            }
                            ui_devicestatusmap.SetAVM600(n_device.Device.Address, true, true, n_device.Device.Name);
                            // Dictionary.Add throws ArgumentException if the address is already
                            // present; the catch below logs it and shows an error.
                            m_RFID_Dir.Add(n_device.Device.Address, n_device.Device);
                            ui_rfidcamera.RFIDCmaera.Add(new RFID(n_device.Device.Name, id, n_device.Device.Address));
                            ui_rfidlist.RFIDList.Add(n_device.Device);
                        }
                    }
                    ui_saveresult.SetMode_OK("");
                }
                else
                {
                    busy.Begin("");
                    m_SaveDeviceStroyBoard.Begin();
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteErrorLog("SaveNewDevice", ex);
                ui_saveresult.SetMode_Error(m_DB.DB_Expection, "Save New Device");
            }
            #endregion
        }

        /// <summary>
        /// The database row is removed first, and nothing on screen changes if that fails. After
        /// that the first camera entry with the same address is removed and its map slot is
        /// cleared, and the reader leaves the list and the dictionary.
        /// </summary>
        public void DeleteDevice(Device device)
        {
            #region
            try
            {
                if (!m_DB.DeleteDevice(device))
                {
                    ui_saveresult.SetMode_Error(m_DB.DB_Expection, "  Delete Device DBError  ");
                    return;
                }

                for (int i = 0; i < ui_rfidcamera.RFIDCmaera.Count; i++)
                {
                    if (ui_rfidcamera.RFIDCmaera[i].Address == device.Address)
                    {
                        ui_rfidcamera.RFIDCmaera.RemoveAt(i);
                        ui_devicestatusmap.SetAVM600(device.Address, false, false, "");
                        break;
                    }
                }
                // The cast needs device to be an RFID_Device; any other Device type throws
                // InvalidCastException and goes to the catch.
                ui_rfidlist.RFIDList.Remove((RFID_Device)device);
                m_RFID_Dir.Remove(device.Address);
                ui_saveresult.SetMode_OK("");
            }
            catch (Exception ex)
            {
                ui_saveresult.SetMode_Error(ex, "  Delete Device Error  ");
                ErrorLog.WriteErrorLog("DeleteDevice", ex); 
            }
            #endregion
        }

        /// <summary>
        /// Polling is stopped first so the polling loop is not sending commands while the scan
        /// worker uses the port. The scan's completed handler restarts polling. RunWorkerAsync
        /// throws if a scan is still running, and that is only logged.
        /// </summary>
        public void Search()
        {
            #region
            try
            {
                StopRS232Polling();
                busy.Begin("Scan Device");     
                m_RS232SearchDeviceThread.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                ErrorLog.WriteErrorLog("Search", ex); 
            }
            #endregion
        }

        /// <summary>
        /// Runs the whole connect, handshake and status check again. Its completed handler hides
        /// the busy overlay that is shown here.
        /// </summary>
        public void RetryError()
        {
            #region
            try
            {
                busy.Begin("Retry");
                m_BuildRS232.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                ErrorLog.WriteErrorLog("RetryError", ex); 
            }
            #endregion
        }

        private void StartRS232Polling()
        {
            #region
            // The exit flag must be cleared before the worker starts, or its loop ends at once.
            m_RS232PollingExit = false;
            // Resetting the last-live time gives the watchdog a full window from now, so a restart
            // does not fail on an old timestamp.
            m_LiveCommandLastTime = DateTime.Now;
            m_RS232PollingThread.RunWorkerAsync();
            #endregion
        }

        /// <summary>
        /// The polling worker holds m_RS232PollingExitMutex for its whole loop. Taking it here
        /// blocks until the loop has seen the flag and ended, which is up to one 500 ms sleep plus
        /// any command in progress. It is released at once so the next StartRS232Polling run can
        /// take it. If the worker is not running, the wait returns immediately.
        /// </summary>
        private void StopRS232Polling()
        {
            #region
            m_RS232PollingExit = true;
            m_LiveCommandLastTime = DateTime.Now;
            m_RS232PollingExitMutex.WaitOne();
            m_RS232PollingExitMutex.ReleaseMutex();
            #endregion
        }

        /// <summary>
        /// Puts the control back in its logged-out state: first tab selected, both protected tabs
        /// hidden and the login panel shown.
        /// </summary>
        public void LogOut()
        {
            tab_all.SelectedIndex = 0;
            tabitem_rfidcamera.Visibility = Visibility.Collapsed;
            tabitem_rfidlist.Visibility = Visibility.Collapsed;
            border_login.Visibility = Visibility.Visible;
        }

        private void button_login_Click(object sender, RoutedEventArgs e)
        {
            #region 
            textblock_loginerr.Visibility = Visibility.Collapsed;
            bool LoginSuccess = false;
            // SelectAccount reports a database failure through its return value and a credential
            // match through LoginSuccess, so the two cases show different messages.
            if (!m_DB.SelectAccount(textbox_account.Text, textbox_password.Text, ref LoginSuccess))
            {
                ui_saveresult.SetMode_Error(m_DB.DB_Expection, "DataBase Search Error");
                return;
            }

            if (LoginSuccess)
            {
                border_login.Visibility = Visibility.Collapsed;
                tabitem_rfidlist.Visibility = Visibility.Visible;
                tabitem_rfidcamera.Visibility = Visibility.Visible;
                // The fields are cleared only on success, so a failed attempt keeps what was
                // typed.
                textbox_account.Text = "";
                textbox_password.Text = "";
            }
            else
            {
                textblock_loginerr.Visibility = Visibility.Visible;
            }
            #endregion
        }

        /// <summary>
        /// The save animation starts only after a save that set the flag; clearing it stops later
        /// OK clicks from replaying it.
        /// </summary>
        private void ui_saveresult_OKResult(object sender, RoutedEventArgs e)
        {
            if (m_SaveNewDevice)
            {
                m_SaveNewDevice = false;
                busy.Begin("");
                m_SaveDeviceStroyBoard.Begin();
            }
        }
        #endregion

        #region Private Method
        /// <summary>
        /// Ends the busy overlay started together with the save animation.
        /// </summary>
        private void m_SaveDeviceStroyBoard_Completed(object sender, EventArgs e)
        {
            busy.End();
        }

        /// <summary>
        /// Ends the busy overlay started together with the add-device animation that the scan
        /// completion plays.
        /// </summary>
        private void m_AddDeviceStroyBoard_Completed(object sender, EventArgs e)
        {
            busy.End();
        }

        /// <summary>
        /// The setup is split into two try blocks, so a remoting failure does not stop the serial
        /// and database setup. The finally block starts the build worker and shows the busy overlay
        /// even after an error; the overlay is cleared by the build worker's completed handler.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The handler logs any unhandled exception in the app domain and then rethrows it.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            try
            {
                // Bound to this machine only, where the web pages that call it run (HttpRoot 127.0.0.1).
                TcpChannel serverChannel = new TcpChannel(new System.Collections.Hashtable { { "port", 7777 }, { "bindTo", "127.0.0.1" } }, null, null);
                ChannelServices.RegisterChannel(serverChannel, false);
                // In Singleton mode every remote client shares one server object under the URI
                // "RemotingTest". The tag events are static, so the handlers below run no matter
                // which instance raises them.
                RemotingConfiguration.RegisterWellKnownServiceType(
                    typeof(RS232CommandForWeb),
                    "RemotingTest",
                    WellKnownObjectMode.Singleton);

                m_RS232CommandForWeb = new RS232CommandForWeb();
                // Both handlers run on the remoting thread that carries the web call, not on the
                // UI thread.
                RS232CommandForWeb.EventWebParas_DeleteRFIDTag += new DelegateWebDeleteTagParas(RS232CommandForWeb_EventWebParas_DeleteRFIDTag);
                RS232CommandForWeb.EventWebParas_WriteRFIDTag += new DelegateWebWriteRFIDTagOrUpdateRFIDTagParas(RS232CommandForWeb_EventWebParas_WriteRFIDTag);
            }
            catch (Exception ex)
            {
                ErrorLog.WriteErrorLog("Remoting Error", ex);
                ui_saveresult.SetMode_Error(ex, "Initialize Error");
            }

            try
            {
                ui_rfidcamera.Main = this;
                ui_rfidlist.Main = this;
                // This mutex is created before the polling worker so that StopRS232Polling always
                // has something to wait on.
                m_RS232PollingExitMutex = new Mutex();
                m_RS232PollingThread = new BackgroundWorker();
                m_RS232PollingThread.DoWork += new DoWorkEventHandler(m_RS232PollingThread_DoWork);
                m_SearchList = new List<RS232Receive>();
                
                m_RFID_Dir = new Dictionary<string, RFID_Device>();

                //Instance
                m_RS232 = new System.IO.Ports.SerialPort("COM1", 38400, Parity.None, 8, StopBits.One);//COM1 38400  System.IO.Ports.StopBits.One
                m_RS232.DataReceived += new SerialDataReceivedEventHandler(m_RS232_DataReceived);
                // 500 ms is the normal read timeout. The search paths raise it to 30000 ms and
                // always set it back to 500 in their finally blocks.
                m_RS232.ReadTimeout = 500;
                m_RS232.WriteTimeout = 1000;
                m_RS232.ErrorReceived += new SerialErrorReceivedEventHandler(m_RS232_ErrorReceived);
                // The invoker owns the port for sending and holds the command queue. The live
                // command is queued here, so the first poll sends it.
                m_RS232Invoker = new RS232Invoker(m_RS232); 
                m_RS232Command_Live = new RS232Command_Live(false);
                m_RS232Invoker.AddRS232Command(m_RS232Command_Live);

                List<RFID_Device> RFIDDevices = new List<RFID_Device>();
                m_DB = new AVM600_DataBase("server=127.0.0.1;uid=root;pwd=YOUR_DB_PASSWORD;database=AVM600System;");
                ui_rfidlist.RS232Invoker = m_RS232Invoker;
                ui_rfidlist.DB = m_DB;
                ui_rfidcamera.DB = m_DB;
                m_RS232SearchDeviceThread = new BackgroundWorker();
                m_RS232SearchDeviceThread.DoWork += new DoWorkEventHandler(m_RS232SearchDeviceThread_DoWork);
                m_RS232SearchDeviceThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(m_RS232SearchDeviceThread_RunWorkerCompleted);
                m_BuildRS232 = new BackgroundWorker();
                m_BuildRS232.RunWorkerCompleted += new RunWorkerCompletedEventHandler(m_BuildRS232_RunWorkerCompleted);
                m_BuildRS232.DoWork += new DoWorkEventHandler(m_BuildRS232_DoWork);
                bool main_success = true;

                // On a load failure the dictionary and lists stay empty, but the build step below
                // still opens the port and starts polling.
                if (!m_DB.LoadAvM600Info(ref RFIDDevices))
                {
                    main_success = false;
                    ui_saveresult.SetMode_Error(m_DB.DB_Expection, "   Load Data Error   ");
                }

                if (main_success)
                {
                    foreach (RFID_Device rfid in RFIDDevices)
                    {
                        m_RFID_Dir.Add(rfid.Address, rfid);
                        ui_rfidlist.RFIDList.Add(rfid);
                        ui_rfidcamera.RFIDCmaera.Add(new RFID(rfid.Name, rfid.device_id, rfid.Address));
                        // Every stored reader is written as offline until the build step confirms
                        // which ones answer.
                        m_DB.UpdateDeviceStatus((Device)rfid, OFFLINE);
                    }

                    // Cameras are loaded by the database ID of each camera-list entry. Sort needs
                    // Camera to implement IComparable, or it throws InvalidOperationException.
                    for (int i = 0; i < ui_rfidcamera.RFIDCmaera.Count; i++)
                    {
                        List<Camera> Cameras = new List<Camera>();
                        m_DB.LoadCameraInfo(ref Cameras, ui_rfidcamera.RFIDCmaera[i].ID);
                        Cameras.Sort();
                        foreach (Camera c in Cameras)
                        {
                            ui_rfidcamera.RFIDCmaera[i].Camera.Add(c);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteErrorLog("UserControl_Loaded", ex);
                ui_saveresult.SetMode_Error(ex, "Initialize Error");
            }
            finally
            {
                // RunWorkerCompleted is raised on the UI thread and can only run after this
                // handler returns, so busy.End always follows this Begin.
                m_BuildRS232.RunWorkerAsync();
                busy.Begin("Initialize");
            }
        }

        /// <summary>
        /// The worker holds the exit mutex for the whole loop. It wakes every 500 ms and acts only
        /// when the clock second has changed, which gives about one pass per second. Each pass
        /// sends the queued commands, queues the live command again and counts the pass. A closed
        /// port or a silent hub ends the loop and reports an error; only RetryError or a new search
        /// starts it again.
        /// </summary>
        private void m_RS232PollingThread_DoWork(object sender, DoWorkEventArgs e)
        {
            DateTime OneSecond = DateTime.Now;
            m_RS232PollingExitMutex.WaitOne();
            while (!m_RS232PollingExit)
            {
                System.Threading.Thread.Sleep(500);
                DateTime tmp = DateTime.Now;
                if (tmp.Second != OneSecond.Second)
                {
                    OneSecond = DateTime.Now;
                    try
                    {
                        if (m_RS232.IsOpen)
                        {
                            // The silence check runs once more than 5 passes have been counted
                            // since the last reset. m_LiveCommandLastTime is refreshed by every
                            // handled receive event and by the build step.
                            if (m_RS232CheckLiveCount > 5)
                            {
                                TimeSpan span = new TimeSpan(System.DateTime.Now.Ticks - m_LiveCommandLastTime.Ticks);
                                // Seconds is the 0–59 component of the span. Example: last reply 7
                                // s ago gives 7, which is over 5, so the hub is reported and
                                // polling ends; 3 s ago resets the pass count instead.
                                if (span.Seconds > 5)
                                {
                                    // GetRS232StatusString is evaluated here on the worker thread,
                                    // where it sets m_RS232State and pushes the error banner
                                    // synchronously. Only the status update itself is queued to
                                    // the UI.
                                    this.Dispatcher.BeginInvoke(new UpdateAllDeviceStatusDelegate(UpdateAllDeviceStatus), GetRS232StatusString(RS232State.Device_Err));
                                    break;
                                }
                                else
                                {
                                    m_RS232CheckLiveCount = 0;
                                }
                            }
                            Trace.WriteLine(DateTime.Now.ToLongTimeString());
                            // Invoke sends whatever is queued, including any acks that the receive
                            // handler put at the front of the queue.
                            m_RS232Invoker.Invoke();
                            m_RS232Invoker.AddRS232Command(m_RS232Command_Live);
                            m_RS232CheckLiveCount++;
                        }
                        else
                        {
                            this.Dispatcher.BeginInvoke(new UpdateAllDeviceStatusDelegate(UpdateAllDeviceStatus), GetRS232StatusString(RS232State.RS232_ConnectErr));
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        ErrorLog.WriteErrorLog("m_RS232PollingThread_DoWork", ex);
                    }
                }
            }
            m_RS232PollingExitMutex.ReleaseMutex();
        }

        /// <summary>
        /// m_RS232State is set before each stage, so the completed handler can tell how far the
        /// build got: connect error before Open, hub error before the live handshake, OK after it.
        /// errorState counts the stages passed; it stays 0 only if Open throws, and then the
        /// invoker mutexes were never taken and must not be released.
        /// </summary>
        private void m_BuildRS232_DoWork(object sender, DoWorkEventArgs e)
        {
            int errorState = 0;
            try
            {
                m_RS232State = RS232State.RS232_ConnectErr;
                if (!m_RS232.IsOpen)
                {
                    m_RS232.Open();
                }
                errorState++;
                m_RS232State = RS232State.Device_Err;

                // Taking Mutex_Out and then Mutex_In, the same order the search worker uses, keeps
                // other senders and the receive handler off the port during the handshake and
                // search.
                m_RS232Invoker.Mutex_Out.WaitOne();
                m_RS232Invoker.Mutex_In.WaitOne();
                RS232Command_Live Live_command = new RS232Command_Live(true);
                if (!m_RS232Invoker.Invoke(Live_command, false))
                {
                    // A failed handshake jumps to the catch with the state still Device_Err, which
                    // the completed handler reports for every reader.
                    throw new Exception();
                }
                m_LiveCommandLastTime = DateTime.Now;
                errorState++;

                m_RS232State = RS232State.OK;
                // With no stored readers there is nothing to match, so polling starts and the
                // error banner is cleared. The finally block still releases the mutexes and resets
                // the timeout.
                if (m_RFID_Dir.Count < 1)
                {
                    StartRS232Polling();
                    ui_rfidlist.Dispatcher.Invoke(new RFID_DeviceList.SetErrorDelegate(ui_rfidlist.SetError), "");
                    return;
                }

                m_RS232.ReadTimeout = 30000;
                m_SearchList.Clear();
                RS232Command_SearchALLDevice Search_Command = new RS232Command_SearchALLDevice(true);
                Search_Command.Search(m_RS232, ref m_SearchList);

                List<string> Local_ALL_Device = new List<string>();
                // Each stored address gets an "N" prefix, and it is changed to "Y" when any search
                // result of class 1 builds the same address. ElementAt walks the dictionary in one
                // fixed order, so entry i of the list matches entry i of the dictionary. Example:
                // stored "3_2_1_4" and "5_1_0_2", where only the first is found, give "Y3_2_1_4"
                // and "N5_1_0_2".
                for (int i = 0; i < m_RFID_Dir.Count; i++)
                {
                    Local_ALL_Device.Add("N" + m_RFID_Dir.ElementAt(i).Value.Address);
                    for (int j = 0; j < m_SearchList.Count; j++)
                    {
                        if (m_SearchList[j].ClassID == 1) //RFID 
                        {
                            // The address is DeviceID, Level, the last hub and the last port
                            // joined by underscores; DeviceID 3, level 2, hub 1, port 4 gives
                            // "3_2_1_4".
                            if (m_RFID_Dir.ElementAt(i).Value.Address == m_SearchList[j].DeviceID + "_" + m_SearchList[j].Level + "_" +
                                                        m_SearchList[j].HubList[m_SearchList[j].HubList.Count - 1] + "_" +
                                                        m_SearchList[j].PortList[m_SearchList[j].PortList.Count - 1])
                            {
                                Local_ALL_Device[i] = Local_ALL_Device[i].Replace('N', 'Y');
                                break;
                            }
                        }
                    }
                }

                for (int i = 0; i < Local_ALL_Device.Count; i++)
                {
                    // The first character is the found flag and the rest is the dictionary key it
                    // came from. Dispatcher.Invoke waits until the UI update has run.
                    string On_offMode = Local_ALL_Device[i].Substring(0, 1);
                    string Address = Local_ALL_Device[i].Substring(1, Local_ALL_Device[i].Length - 1);
                    if (On_offMode == "N")
                    {
                        this.Dispatcher.Invoke(new UpdateDeviceStatusDelegate(UpdateDeviceStatus), m_RFID_Dir[Address], GetRS232StatusString(RS232State.Off_line));
                    }
                    else
                    {
                        this.Dispatcher.Invoke(new UpdateDeviceStatusDelegate(UpdateDeviceStatus), m_RFID_Dir[Address], GetRS232StatusString(RS232State.On_line));
                    }
                }
                StartRS232Polling();
                ui_rfidlist.Dispatcher.Invoke(new RFID_DeviceList.SetErrorDelegate(ui_rfidlist.SetError), "");
            }
            catch (Exception ex)
            {
                ErrorLog.WriteErrorLog("m_BuildRS232_DoWork", ex);
            }
            finally
            {
                if (errorState > 0)
                {
                    m_RS232Invoker.Mutex_In.ReleaseMutex();
                    m_RS232Invoker.Mutex_Out.ReleaseMutex();
                }
                m_RS232.ReadTimeout = 500;
            }
        }

        /// <summary>
        /// The handler runs on the UI thread after the build. Both error states mark every reader;
        /// OK clears the hub and adapter marks on the map. The busy overlay from load or retry ends
        /// here in every case.
        /// </summary>
        private void m_BuildRS232_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                switch (m_RS232State)
                {
                    case RS232State.RS232_ConnectErr:
                        UpdateAllDeviceStatus(GetRS232StatusString(RS232State.RS232_ConnectErr));
                        break;
                    case RS232State.Device_Err:
                        UpdateAllDeviceStatus(GetRS232StatusString(RS232State.Device_Err));
                        break;
                    case RS232State.OK:
                        ui_devicestatusmap.SetAVH100(false, "");
                        ui_devicestatusmap.SetAdapter(false);
                        break;
                }
                busy.End();
            }
            catch (Exception ex)
            {
                ErrorLog.WriteErrorLog("m_BuildRS232_RunWorkerCompleted", ex);
            }
        }

        /// <summary>
        /// Runs on the UI thread after a scan. Every class-1 result is turned into a reader, and
        /// its address is compared with those in the reader list. Unknown readers go to the
        /// add-device list and get an OKOpen pass-mode command, which is also written to saved
        /// data. Known ones are marked online. The finally block always restarts polling and sets
        /// the add-device controls from the list count.
        /// </summary>
        private void m_RS232SearchDeviceThread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                bool ListNotExist = true;
                ui_adddevice.DeviceList.Clear();
                m_AddDeviceStroyBoard.Begin();
                for (int i = 0; i < m_SearchList.Count; i++)
                {
                    if (m_SearchList[i].ClassID == 1) //RFID 
                    {
                        ListNotExist = true;
                        for (int j = 0; j < ui_rfidlist.RFIDList.Count; j++)
                        {
                            // The empty-list guard covers only this comparison. The address built
                            // below also uses the last hub and port, and an empty list there
                            // throws ArgumentOutOfRangeException, which ends the loop in the
                            // catch.
                            if (m_SearchList[i].HubList.Count > 0 && m_SearchList[i].PortList.Count > 0)
                            {
                                if (ui_rfidlist.RFIDList[j].Address == m_SearchList[i].DeviceID + "_" + m_SearchList[i].Level + "_" +
                                                           m_SearchList[i].HubList[m_SearchList[i].HubList.Count - 1] + "_" +
                                                           m_SearchList[i].PortList[m_SearchList[i].PortList.Count - 1])
                                {
                                    ListNotExist = false;
                                    break;
                                }
                            }
                        }

                        RFID_Device add_device = new RFID_Device();
                        add_device.Type = "RFID";
                        add_device.Status = ONLINE;
                        add_device.ClassID = Device.Class_ID.RFID;
                        add_device.DeviceID = m_SearchList[i].DeviceID.ToString();
                        // The reader gets the result's hub and port list objects themselves, since
                        // assigning a List copies only the reference.
                        add_device.HubList = m_SearchList[i].HubList;
                        add_device.PortList = m_SearchList[i].PortList;
                        add_device.Level = (byte)m_SearchList[i].Level;
                        add_device.Address = add_device.DeviceID + "_" + m_SearchList[i].Level + "_" +
                            m_SearchList[i].HubList[m_SearchList[i].HubList.Count - 1] + "_" +
                            m_SearchList[i].PortList[m_SearchList[i].PortList.Count - 1];

                        if (ListNotExist)
                        {
                            ui_adddevice.DeviceList.Add(new NewDevice(add_device));
                            RS232Command_PassMode PassMode = new RS232Command_PassMode(false);
                            PassMode.PassMode = RS232Command_PassMode.Mode.OKOpen;
                            PassMode.Device = add_device;
                            m_RS232Invoker.Invoke(PassMode, true);
                            SaveData.WritePassMode(add_device.Address, PassMode.PassMode);
                        }
                        else
                        {
                            for (int j = 0; j < ui_rfidlist.RFIDList.Count; j++)
                            {
                                if (add_device.Address == ui_rfidlist.RFIDList[j].Address)
                                {
                                    UpdateDeviceStatus(ui_rfidlist.RFIDList[j], GetRS232StatusString(RS232State.On_line));
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteErrorLog("m_RS232SearchDeviceThread_RunWorkerCompleted", ex);
            }
            finally
            {
                StartRS232Polling();
                // A non-empty list ticks select-all and enables Save; an empty list disables Save
                // and shows the no-device panel instead.
                ui_adddevice.checkbox_selectaddAll.IsChecked = (ui_adddevice.DeviceList.Count > 0);
                ui_adddevice.button_save.IsEnabled = ui_adddevice.DeviceList.Count > 0;
                ui_adddevice.border_nondevice.Visibility = ui_adddevice.button_save.IsEnabled ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        /// <summary>
        /// After a 3 s pause the worker takes Out, In and List in that order. That blocks senders,
        /// the receive handler and queue changes while the scan owns the port. It drops one pending
        /// byte if any is waiting, raises the read timeout for the long search and fills the shared
        /// m_SearchList. The finally block restores the timeout and releases the mutexes in reverse
        /// order.
        /// </summary>
        private void m_RS232SearchDeviceThread_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                System.Threading.Thread.Sleep(3000);
                m_RS232Invoker.Mutex_Out.WaitOne();
                m_RS232Invoker.Mutex_In.WaitOne();
                m_RS232Invoker.Mutex_List.WaitOne();
                if (m_RS232.BytesToRead > 0)
                {
                    m_RS232.ReadByte();
                }
                m_RS232.ReadTimeout = 30000;
                m_SearchList.Clear();
                RS232Command_SearchALLDevice Search_Command = new RS232Command_SearchALLDevice(true);
                Search_Command.Search(m_RS232, ref m_SearchList);
                Trace.WriteLine(m_SearchList.Count);
            }
            catch (Exception ex)
            {
                ErrorLog.WriteErrorLog("m_RS232SearchDeviceThread_DoWork", ex);
            }
            finally
            {
                m_RS232.ReadTimeout = 500;
                m_RS232Invoker.Mutex_List.ReleaseMutex();
                m_RS232Invoker.Mutex_In.ReleaseMutex();
                m_RS232Invoker.Mutex_Out.ReleaseMutex();
            }
        }

        /// <summary>
        /// Raised by a web client through remoting. The target reader is looked up by AVMID; an
        /// unknown ID throws KeyNotFoundException and returns false. Otherwise the result is
        /// whatever the invoker reports for the new-tag command.
        /// </summary>
        private bool RS232CommandForWeb_EventWebParas_WriteRFIDTag(AvRFIDTag RFIDTag)
        {
            System.Diagnostics.Trace.WriteLine("QQQQQQ RS232CommandForWeb_EventWebParas_WriteRFIDTag QQQQQ");
            bool result = true;
            try
            {
                RS232Command_NewRFIDTag Command_NewRFIDTag = new RS232Command_NewRFIDTag(true);
                Command_NewRFIDTag.Device = m_RFID_Dir[RFIDTag.AVMID];
                Command_NewRFIDTag.TagData = RFID_Device.BuildNewTag(RFIDTag);
                result = m_RS232Invoker.Invoke(Command_NewRFIDTag, true);
            }
            catch (Exception ex)
            {
                result = false;
                ErrorLog.WriteErrorLog("RS232CommandForWeb_EventWebParas_WriteRFIDTag", ex);
                ui_saveresult.SetMode_Error(ex, "Remote WriteTag Error");
            }
            return result;
        }

        /// <summary>
        /// Same pattern as the write handler, but the reader is looked up by DeviceID and the tag
        /// by UserID. A missing reader or a failed send returns false.
        /// </summary>
        private bool RS232CommandForWeb_EventWebParas_DeleteRFIDTag(string UserID, string DeviceID)
        {
            System.Diagnostics.Trace.WriteLine("QQQQQQ AVM600_RS232CommandForWeb_EventWebParas_DeleteRFIDTag QQQQQ");
            bool result = true;
            try
            {
                RS232Command_DeleteRFIDTag Command_DeleteRFIDTag = new RS232Command_DeleteRFIDTag(true);
                Command_DeleteRFIDTag.Device = m_RFID_Dir[DeviceID];
                Command_DeleteRFIDTag.TagID = RFID_Device.BuildDeleteTag(UserID);
                result = m_RS232Invoker.Invoke(Command_DeleteRFIDTag, true);
            }
            catch (Exception ex)
            {
                result = false;
                ErrorLog.WriteErrorLog("RS232CommandForWeb_EventWebParas_DeleteRFIDTag", ex);
                ui_saveresult.SetMode_Error(ex, "Remote DeleteTag Error");
            }
            return result;
        }

        /// <summary>
        /// Serial line errors are only logged; polling and the watchdog decide the reader state.
        /// </summary>
        private void m_RS232_ErrorReceived(object sender, SerialErrorReceivedEventArgs e)
        {
            ErrorLog.WriteErrorLog("m_RS232_ErrorReceived\r\n+SerialErrorReceivedEventArgs : \r\n" + e.ToString());
        }

        /// <summary>
        /// This runs on the port's event thread. The 1 ms wait gives up at once if a command is
        /// holding Mutex_In, and the whole event is then skipped, leaving the bytes for that
        /// reader. Only command 4 from a known address is handled, and each one is answered with an
        /// ack that repeats its command and subcommand.
        /// </summary>
        private void m_RS232_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            bool mutexOwner = false;
            if (m_RS232Invoker.Mutex_In.WaitOne(1)) //for simulate thread running
            {
                try
                {
                    SerialPort serialport = (SerialPort)sender;
                    if (serialport.BytesToRead > 0)
                    {
                        RS232Receive rs232receive = new RS232Receive();
                        rs232receive.GetDataFromRS232(serialport);
                        string Addr = rs232receive.GetAddress();

                        // Command 1 with subcommand 6 is accepted and does nothing.
                        if (rs232receive.Cmd == 1 && rs232receive.SubCmd == 6) //NAK
                        {
                            
                        }
                        else if (rs232receive.Cmd == 4)
                        {
                            if (m_RFID_Dir.ContainsKey(Addr))
                            {
                                RS232Command_Ack Sendcmd = new RS232Command_Ack(false);
                                Sendcmd.ReturnCommand = rs232receive.Cmd;
                                Sendcmd.ReturnSubCommand = rs232receive.SubCmd;
                                Sendcmd.Device = m_RFID_Dir[Addr];
                                if (rs232receive.SubCmd == 1)//Punch
                                {
                                    // The punch record address is Level_hub_port without the
                                    // DeviceID, unlike the dictionary key.
                                    AvAVM600Record record = RFID_Device.GetRecoder(rs232receive.Data);
                                    record.Type = Sendcmd.Device.ClassID;
                                    record.ComputerTime = DateTime.Now;
                                    record.AVM600ID = Sendcmd.Device.DeviceID;
                                    record.Address = rs232receive.Level + "_" + rs232receive.HubList[rs232receive.HubList.Count - 1] + "_" + rs232receive.PortList[rs232receive.PortList.Count - 1];
                                    string InOut_Semantics = "";
                                    bool DBSuccess = true;
                                    string DBErrMsg = "";
                                    // DBSuccess starts true, so the lookup always runs. Each later
                                    // step runs only if the one before it worked, and DBErrMsg
                                    // names the first step that failed.
                                    if (DBSuccess)
                                    {
                                        DBSuccess = m_DB.SelectUserInfo(record.UserID, ref record, ref InOut_Semantics);
                                        if (!DBSuccess)
                                        {
                                            DBErrMsg = "   Search Info Error   ";
                                        }
                                    }

                                    if (DBSuccess)
                                    {
                                        DBSuccess = m_DB.SaveRecord(record);
                                        if (!DBSuccess)
                                        {
                                            DBErrMsg = "   Save Record Error   ";
                                        }
                                    }

                                    if (DBSuccess)
                                    {
                                        DBSuccess = m_DB.SaveToCMS(record, InOut_Semantics);
                                        if (!DBSuccess)
                                        {
                                            DBErrMsg = "   Save To CMS Error   ";
                                        }
                                    }                              

                                    if (!DBSuccess)
                                    {
                                        this.Dispatcher.Invoke(new RFIDRecordErrDelegate(RFIDRecordErr), m_DB.DB_Expection, DBErrMsg);
                                    }

                                    // The punch is shown in the record list even when a database
                                    // step failed.
                                    record.DeviceName = m_RFID_Dir[Addr].Name;
                                    ui_rfidlist.Dispatcher.Invoke(new RFIDRecordDelegate(RFIDRecord), record);
                                }
                                else if (rs232receive.SubCmd == 4)//Online to Offline
                                {
                                    string Address = rs232receive.DeviceID + "_" + rs232receive.Level + "_" + rs232receive.HubList[rs232receive.HubList.Count - 1] + "_" + rs232receive.PortList[rs232receive.PortList.Count - 1];
                                    this.Dispatcher.Invoke(new SetOfflineDelegate(SetOffline), Address);
                                }
                                else if (rs232receive.SubCmd == 5)//Offline to Online
                                {
                                    this.Dispatcher.Invoke(new SetOnlineDelegate(SetOnline), rs232receive.DeviceID + "_" + rs232receive.Level + "_" + rs232receive.HubList[rs232receive.HubList.Count - 1] + "_" + rs232receive.PortList[rs232receive.PortList.Count - 1]);
                                }
                                else if (rs232receive.SubCmd == 0x10)
                                {
                                    string id = RFID_Device.GetIDFromAVM600(rs232receive.Data);
                                    // Card IDs from subcommand 0x10 are stored with "1" and those
                                    // from 0x11 with "2".
                                    m_DB.SaveCardIDFromDevice(id, DateTime.Now, "1");

                                }
                                else if (rs232receive.SubCmd == 0x11)
                                {
                                    string id = RFID_Device.GetIDFromAVM600(rs232receive.Data);
                                    m_DB.SaveCardIDFromDevice(id, DateTime.Now, "2");

                                }
                                else
                                {
                                    Trace.WriteLine("Other" + rs232receive.SubCmd);
                                }
                                // Mutex_In is released before the ack is put at the front of the
                                // queue, and mutexOwner tells the finally block not to release it
                                // again. ReleaseMutex on a mutex the thread no longer owns throws
                                // ApplicationException.
                                mutexOwner = true;
                                m_RS232Invoker.Mutex_In.ReleaseMutex();
                                m_RS232Invoker.AddFirstRS232Command(Sendcmd);
                            }
                            else
                            {
                                //Address not EXIST
                                //Interrupt stream, So pass
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    ErrorLog.WriteErrorLog("m_RS232_DataReceived", ex);
                }
                finally
                {
                    // Every handled event refreshes the watchdog time, including ignored NAKs and
                    // unknown addresses, so any traffic counts as proof the hub is alive.
                    m_LiveCommandLastTime = System.DateTime.Now;
                    if (!mutexOwner)
                    {
                        m_RS232Invoker.Mutex_In.ReleaseMutex();
                    }
                }
            }
        }

        /// <summary>
        /// The cast needs the exception object to be a SystemException, or it throws
        /// InvalidCastException. The exception is logged and then thrown again.
        /// </summary>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            SystemException ex = (SystemException)e.ExceptionObject;
            ErrorLog.WriteErrorLog("CurrentDomain_UnhandledException", ex);
            throw ex;
        }

        /// <summary>
        /// Runs on the UI thread through the dispatcher; addresses that are not in the dictionary
        /// are ignored. The map keeps the slot shown but marks it offline.
        /// </summary>
        private void SetOffline(string address)
        {
            try
            {
                if (m_RFID_Dir.ContainsKey(address))
                {
                    ui_devicestatusmap.SetAVM600(address, true, false, m_RFID_Dir[address].Name);
                    UpdateDeviceStatus(m_RFID_Dir[address], GetRS232StatusString(RS232State.Off_line));

                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteErrorLog("SetOffline", ex);
            }
        }

        /// <summary>
        /// The online counterpart of SetOffline, with the same rule that unknown addresses are
        /// ignored.
        /// </summary>
        private void SetOnline(string address)
        {
            try
            {
                if (m_RFID_Dir.ContainsKey(address))
                {
                    ui_devicestatusmap.SetAVM600(address, true, true, m_RFID_Dir[address].Name);
                    UpdateDeviceStatus(m_RFID_Dir[address], GetRS232StatusString(RS232State.On_line));
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteErrorLog("SetOnline", ex);
            }
        }

        /// <summary>
        /// Runs on the UI thread, as the record collection is bound to the screen.
        /// </summary>
        private void RFIDRecord(AvAVM600Record record)
        {
            try
            {
                ui_rfidrecord.RFIDRecord.Add(record);
            }
            catch (Exception ex)
            {
                ErrorLog.WriteErrorLog("RFIDRecord", ex);
            }
        }

        /// <summary>
        /// Sets the same status on every reader; the RS232Err property becomes true only for the
        /// online text. The RS232Err status text marks the AVH100 on the map, and the DeviceErr
        /// text marks the adapter. All statuses go to the database in one call.
        /// </summary>
        private void UpdateAllDeviceStatus(string status)
        {
            try
            {
                for (int i = 0; i < ui_rfidlist.RFIDList.Count; i++)
                {
                    ui_rfidlist.RFIDList[i].Status = status;
                    if (status == ONLINE)
                    {
                        ui_rfidlist.RFIDList[i].RS232Err = true;
                    }
                    else
                    {
                        ui_rfidlist.RFIDList[i].RS232Err = false;
                    }
                }

                if (status == RS232Err)
                {
                    ui_devicestatusmap.SetAVH100(true, RS232Err);
                }
                else if (status == DeviceErr)
                {
                    ui_devicestatusmap.SetAdapter(true);
                }
                m_DB.UpdateDeviceStatus(ui_rfidlist.RFIDList, status);
            }
            catch (Exception ex)
            {
                ErrorLog.WriteErrorLog("UpdateAllDeviceStatus", ex);
            }
        }

        /// <summary>
        /// The reader's row and map slot are updated only if the reader is in the list, but the
        /// database is written either way. The cast throws InvalidCastException for any Device that
        /// is not an RFID_Device.
        /// </summary>
        private void UpdateDeviceStatus(Device device, string status)
        {
            try
            {
                int index = ui_rfidlist.RFIDList.IndexOf((RFID_Device)device);
                if (index > -1)
                {
                    ui_rfidlist.RFIDList[index].Status = status;
                    if (status == ONLINE)
                    {
                        ui_rfidlist.RFIDList[index].RS232Err = true;
                        ui_devicestatusmap.SetAVM600(device.Address, true, true, device.Name);
                    }
                    else
                    {
                        ui_rfidlist.RFIDList[index].RS232Err = false;
                        ui_devicestatusmap.SetAVM600(device.Address, true, false, device.Name);
                    }
                }
                m_DB.UpdateDeviceStatus(device, status);
            }
            catch (Exception ex)
            {
                ErrorLog.WriteErrorLog("UpdateDeviceStatus", ex);
            }
        }

        /// <summary>
        /// Turns a state into the status text stored and shown. The two error states also record
        /// m_RS232State and push a banner message with a synchronous dispatcher call; NONE and OK
        /// fall to the default text. It is called from both worker threads and the UI thread.
        /// </summary>
        private string GetRS232StatusString(RS232State state)
        {
            switch (state)
            {
                case RS232State.Device_Err:
                    m_RS232State = RS232State.Device_Err;
                    ui_rfidlist.Dispatcher.Invoke(new RFID_DeviceList.SetErrorDelegate(ui_rfidlist.SetError), "Hardware device connectivity issues");
                    return DeviceErr;
                case RS232State.Off_line:
                    return OFFLINE;
                case RS232State.On_line:
                    return ONLINE;
                case RS232State.RS232_ConnectErr:
                    m_RS232State = RS232State.RS232_ConnectErr;
                    ui_rfidlist.Dispatcher.Invoke(new RFID_DeviceList.SetErrorDelegate(ui_rfidlist.SetError), "RS232 Configuration problem");
                    return RS232Err;
                default:
                    return "RS232 Unknow";
            }
        }

        /// <summary>
        /// Called through the dispatcher from the receive handler to show a database error on the
        /// UI thread.
        /// </summary>
        private void RFIDRecordErr(Exception e,string msg)
        {
            try
            {
                ui_saveresult.SetMode_Error(e, msg);
            }
            catch (Exception ex)
            {
                ErrorLog.WriteErrorLog("RFIDRecord", ex);
            }
        }

        #endregion

        #region ColdStart
        /// <summary>
        /// These delegate types carry the worker-thread calls to Dispatcher.Invoke and BeginInvoke.
        /// </summary>
        delegate void RFIDRecordDelegate(AvAVM600Record record);
        delegate void RFIDRecordErrDelegate(Exception e, string msg);
        delegate void SetOfflineDelegate(string address);
        delegate void SetOnlineDelegate(string address);
        delegate void UpdateAllDeviceStatusDelegate(string status);
        delegate void UpdateDeviceStatusDelegate(Device device, string status);
        /// <summary>
        /// These texts are compared by value in the status methods and stored in the database, so
        /// changing one changes both what is saved and which map marks are set.
        /// </summary>
        const string OFFLINE = "Card Reader Offline";
        const string ONLINE = "Card Reader Online";
        const string DeviceErr = "RS232 Hub Error";
        const string RS232Err = "AVH100 RS232 Error";
        private enum RS232State { NONE = 0, RS232_ConnectErr, Device_Err, OK, Off_line, On_line };
        /// <summary>
        /// The three workers build the connection, scan for readers and poll the hub.
        /// </summary>
        BackgroundWorker m_BuildRS232;
        BackgroundWorker m_RS232SearchDeviceThread;
        BackgroundWorker m_RS232PollingThread;
        RS232Invoker m_RS232Invoker;
        public SerialPort m_RS232;
        RS232Command_Live m_RS232Command_Live;
        /// <summary>
        /// Readers keyed by address, such as "3_2_1_4". It must stay in step with the reader list
        /// and the camera list, which the save, delete and load paths all update together.
        /// </summary>
        Dictionary<string, RFID_Device> m_RFID_Dir;
        AVM600_DataBase m_DB;
        RS232CommandForWeb m_RS232CommandForWeb;
        /// <summary>
        /// Written by the receive handler, the build worker and StartRS232Polling; read by the
        /// polling watchdog.
        /// </summary>
        DateTime m_LiveCommandLastTime;
        Storyboard m_AddDeviceStroyBoard;
        Storyboard m_SaveDeviceStroyBoard;
        bool m_SaveNewDevice;
        /// <summary>
        /// Set by StopRS232Polling on the UI thread and read by the polling loop on each 500 ms
        /// pass.
        /// </summary>
        bool m_RS232PollingExit;
        Mutex m_RS232PollingExitMutex;
        RS232State m_RS232State;
        /// <summary>
        /// Filled by the scan and build workers and read by the scan's completed handler after that
        /// worker has finished.
        /// </summary>
        List<RS232Receive> m_SearchList;
        /// <summary>
        /// Counts poll passes since the last passed watchdog check. StartRS232Polling does not
        /// reset it, but it does reset the live time, so a check on the first pass after a restart
        /// passes and clears the count.
        /// </summary>
        int m_RS232CheckLiveCount;

        /// <summary>
        /// Lets other code show results through the same result panel this control uses.
        /// </summary>
        public SaveResult GetSaveResultUI()
        {
            return ui_saveresult;
        }
        #endregion
    }
}
