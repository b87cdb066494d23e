/*
 * Reads and writes camera, screen-layout, user-account and camera-default rows in a MySQL database
 * through one shared connection. Every public method takes the m_Mutex lock, opens m_DB, runs its
 * statements, catches any exception into DB_Expection and the trace log, then closes the
 * connection and releases the lock, returning true only if nothing threw. A camera is spread over
 * avmediaserver, privilege_device, privilege_device_additional, privilege_device_group and
 * privilege_device_relationship, linked by the device id. SaveDevice and DeleteDevice write and
 * remove these rows, and LoadAllCamera joins them back into CameraData objects. A layout is stored
 * as a play_path string in nvr_setting plus device ids in nvr_camera_mapping; SaveLayout writes
 * both and GetLayout reads them back.
 */
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SetupWizard
{
    /// <summary>
    /// Keeps one MySqlConnection for its whole lifetime. Each method opens it and closes it again
    /// before returning, so the connection is not left open between calls.
    /// </summary>
    class DataBase
    {
        private MySqlConnection m_DB   ;
        /// <summary>
        /// Lock object that serializes every method's whole open-query-close sequence. The single
        /// m_DB connection cannot serve two threads at once, and calling Open on a connection that
        /// is already open throws.
        /// </summary>
        private object          m_Mutex;

        /// <summary>
        /// Holds the exception from the most recent failed call. A successful call does not reset
        /// it, so it only describes the call that most recently returned false.
        /// </summary>
        public System.Exception DB_Expection { get; set; }

        /// <summary>
        /// Only stores the connection string. No server contact happens here; an unreachable server
        /// first shows up as a false return from a later method.
        /// </summary>
        public DataBase(string connect_str)
        {
            m_Mutex = new object();
            m_DB    = new MySqlConnection();
            m_DB.ConnectionString =  connect_str;
        }

        /// <summary>
        /// Convert.ToString turns a null object into an empty string, so null properties are
        /// written as '' rather than SQL NULL. Any other value is written in its ToString form.
        /// </summary>
        private static string SqlText(object value)
        {
            return Convert.ToString(value);
        }

        /// <summary>
        /// Builds one CameraData per avmediaserver row, then fills in more fields with three
        /// per-camera passes over the other tables. If any read throws (for example GetString on a
        /// NULL column), the method returns false and list keeps the entries added before the
        /// failure.
        /// </summary>
        public bool LoadAllCamera(out List<CameraData > list)
        {
            bool ret        = true;
            list            = new List<CameraData>();
            System.Threading.Monitor.Enter(m_Mutex);         
            try
            {
                m_DB.Open();

                // The ORDER BY DeviceId sets the order of the returned list, and the later passes
                // keep that order.
                string       sqlstr =
                    "select * from avmediaserver ORDER BY DeviceId";
                MySqlCommand cmd    = new MySqlCommand(sqlstr, m_DB);

                MySqlDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    CameraData data = new CameraData();
                    
                    data.IP      = reader.GetString("SourceIp");
                    data.Account = reader.GetString("SourceUserId");
                    data.Password = reader.GetString("SourceUserPw");
                    data.Port = reader.GetString("SourcePort");
                    data.CameraDB.Deviceid = reader.GetString("DeviceId");
                    data.CameraDB.SourceCh = reader.GetString("SourceCh");
                    data.CameraDB.ScaledSourceCh = reader.GetString("ScaledSourceCh");
                    data.CameraDB.FlagEnabled = reader.GetString("FlagEnabled");

                    list.Add(data);
                }

                // The reader must be closed before another command runs on the same connection,
                // because MySQL allows only one open data reader per connection. Each pass below
                // closes its reader for the same reason.
                reader.Close();

                // Fills DeviceName and Groupid from privilege_device. This pass must run before
                // the group pass, which looks rows up by the Groupid set here.
                for (int i = 0; i < list.Count;i++ )
                {
                    sqlstr             = "select * from privilege_device where device_id  =?device_id";
                    cmd                = new MySqlCommand(sqlstr, m_DB);
                    MySqlParameter[ ]       parameters = new MySqlParameter[1];
                    parameters[0]      = new MySqlParameter("?device_id", MySqlDbType.VarChar, 4) ;
                    parameters[0].Value = list[i].CameraDB.Deviceid;
                    cmd.Parameters.AddRange(parameters);

                     reader = cmd.ExecuteReader();
                    // Only the first matching row is used. A camera with no matching row keeps
                    // whatever values CameraData starts with.
                    if( reader.Read())
                    {
                        list[i].DeviceName = reader.GetString("device_name");
                        list[i].CameraDB.Groupid = reader.GetString("device_group_id");
                    }   
                    reader.Close();
                }

                for (int i = 0; i < list.Count; i++)
                {
                    sqlstr = "select * from privilege_device_additional where device_id  =?device_id";
                    cmd = new MySqlCommand(sqlstr, m_DB);
                    MySqlParameter[] parameters = new MySqlParameter[1];
                    parameters[0] = new MySqlParameter("?device_id", MySqlDbType.VarChar, 4);
                    parameters[0].Value = list[i].CameraDB.Deviceid;
                    cmd.Parameters.AddRange(parameters);

                    reader = cmd.ExecuteReader();
                    if (reader.Read())
                    {
                        list[i].Mac = reader.GetString("device_mac");
                    }
                    reader.Close();
                }

                // Looks up each camera's group by the Groupid filled in above to get the model
                // name and the is_NVR and is_DVR flags.
                for (int i = 0; i < list.Count; i++)
                {
                    sqlstr = "select * from privilege_device_group  where device_group_id =?device_group_id";
                    cmd = new MySqlCommand(sqlstr, m_DB);
                    MySqlParameter[] parameters = new MySqlParameter[1];
                    parameters[0] = new MySqlParameter("?device_group_id", MySqlDbType.VarChar, 4);
                    parameters[0].Value = list[i].CameraDB.Groupid;
                    cmd.Parameters.AddRange(parameters);

                    reader = cmd.ExecuteReader();
                    if (reader.Read())
                    {
                        list[i].ModelName = reader.GetString("device_group_info");
                        list[i].CameraDB.IsNVR = reader.GetString("is_NVR");
                        list[i].CameraDB.IsDVR = reader.GetString("is_DVR");
                    }
                    reader.Close();
                }
            }
            catch (Exception ex)
            {
                ret             = false;
                DB_Expection    = ex;
                System.Diagnostics.Trace.WriteLine(ex.Message);
            }
            // Close and Monitor.Exit come after the catch, so they run on both the success and the
            // failure path.
            m_DB.Close();
            System.Threading.Monitor.Exit(m_Mutex);
            return ret;
        }

        /// <summary>
        /// Reads snap_path from the remote_setting row with rowid 1. If that row is missing, path
        /// stays "" and the method still returns true.
        /// </summary>
        public bool GetSnapshotPath(out string path)
        {
            path = "";
            bool ret = true;
            System.Threading.Monitor.Enter(m_Mutex);
            try
            {
                m_DB.Open();
                string sqlstr = "select * from remote_setting where rowid  =?rowid";
                MySqlCommand cmd = new MySqlCommand(sqlstr, m_DB);
                MySqlParameter[] parameters = new MySqlParameter[1];
                parameters[0] = new MySqlParameter("?rowid", MySqlDbType.Int32, 4);
                parameters[0].Value = 1;
                cmd.Parameters.AddRange(parameters);

                MySqlDataReader reader = cmd.ExecuteReader();
                if (reader.Read())
                {
                    path = reader.GetString("snap_path");
                }

                reader.Close();
            }
            catch (Exception ex)
            {
                ret = false;
                DB_Expection = ex;
                System.Diagnostics.Trace.WriteLine(ex.Message); 
            }
            m_DB.Close();
            System.Threading.Monitor.Exit(m_Mutex);
            return ret;

        }

        /// <summary>
        /// Looks up the device group whose device_group_name equals productid and copies its model
        /// and stream settings into oo. Returns false when no group has that name, in which case oo
        /// is left unchanged, and also when a read throws.
        /// </summary>
        public bool GetModelName(string productid, ref CameraGroup oo)
        {
            bool ret = true;
            System.Threading.Monitor.Enter(m_Mutex);
            try
             {
                m_DB.Open();
                string sqlstr = "select * from privilege_device_group  where device_group_name =?device_group_name";
                MySqlCommand cmd = new MySqlCommand(sqlstr, m_DB);
                MySqlParameter[] parameters = new MySqlParameter[1];
                parameters[0] = new MySqlParameter("?device_group_name", MySqlDbType.VarChar);
                parameters[0].Value = productid;
                cmd.Parameters.AddRange(parameters);

                MySqlDataReader reader = cmd.ExecuteReader();
                if (reader.Read())
                {
                    oo.ModelName = reader.GetString("device_group_info");
                    oo.CameraDB.Groupid = reader.GetString("device_group_id");
                    // Group id "9" gets FlagEnabled "0" and every other group gets "1". SaveDevice
                    // later writes this value into avmediaserver.FlagEnabled.
                    if (oo.CameraDB.Groupid == "9")
                        oo.CameraDB.FlagEnabled = "0";
                    else
                        oo.CameraDB.FlagEnabled = "1";
                    oo.CameraDB.GroupPath = reader.GetString("device_group_path");
                    // The group columns map to differently named properties: pre_alarm_path goes
                    // to ScaledSourceCh, normal_live_path to SourceCh and trigger_info_path to
                    // TriggerInfoCh. SaveDevice writes these properties into avmediaserver's
                    // matching columns.
                    oo.CameraDB.ScaledSourceCh = reader.GetString("pre_alarm_path");
                    oo.CameraDB.SourceCh = reader.GetString("normal_live_path");
                    oo.CameraDB.TriggerInfoCh = reader.GetString("trigger_info_path");
                    oo.CameraDB.IsNVR = reader.GetString("is_NVR");
                    oo.CameraDB.IsDVR = reader.GetString("is_DVR");
                    // Channels is read only when the is_DVR text is exactly "True". Otherwise it
                    // keeps the value it already had.
                    if( oo.CameraDB.IsDVR == "True")
                    {
                        oo.CameraDB.Channels = reader.GetInt16("DVR_channels");
                    }
                }
                else
                    ret = false;

                reader.Close();
            }
            catch (Exception ex)
            {
                ret = false;
                DB_Expection = ex;
                System.Diagnostics.Trace.WriteLine(ex.Message);
            }
            m_DB.Close();
            System.Threading.Monitor.Exit(m_Mutex);
            return ret;

        }

        /// <summary>
        /// Inserts a new camera when CameraDB.Deviceid is empty and updates the existing one
        /// otherwise. In both cases the multicast and unicast ports are derived from the last part
        /// of the IP string.
        /// </summary>
        public bool SaveDevice(CameraData oo)
        {
            bool ret = true;
            System.Threading.Monitor.Enter(m_Mutex); 
            int mcastipport = 0;
            string[] ipbytes = oo.IP.Split('.');
            if(ipbytes.Length > 3)
            {
                int tmp = 1000;
                // TryParse sets tmp to 0 when it fails, so a non-numeric fourth part gives port
                // 1000. For example, a fourth part "25" gives streaming port 1025 and unicast port
                // 61025. An IP with fewer than four dot-separated parts leaves the ports at 0 and
                // 60000.
                if (Int32.TryParse(ipbytes[3], out tmp))
                {
                    mcastipport = 1000 + tmp;
                }
                else
                {
                    mcastipport = 1000 + tmp;
                }
            }
            try
            {
                // The statements below are not wrapped in a transaction. If one throws, the ones
                // already run stay applied and the rest are skipped.
                m_DB.Open();

                if(oo.CameraDB.Deviceid == "")
                {
                    string sqlstr = "INSERT INTO privilege_device (device_name, device_group_id, device_status, device_x, device_y, device_path) VALUES (?device_name, ?device_group_id, '1', ?device_x, ?device_y, ?device_path);select last_insert_id();";
                    
                    MySqlCommand cmd = new MySqlCommand(sqlstr, m_DB);
                    cmd.Parameters.AddWithValue("?device_name", SqlText(oo.DeviceName));
                    cmd.Parameters.AddWithValue("?device_group_id", SqlText(oo.CameraDB.Groupid));
                    cmd.Parameters.AddWithValue("?device_x", SqlText(oo.CameraDB.DeviceAxisX));
                    cmd.Parameters.AddWithValue("?device_y", SqlText(oo.CameraDB.DeviceAxisY));
                    cmd.Parameters.AddWithValue("?device_path", SqlText(oo.CameraDB.GroupPath));
                    var ret1 = cmd.ExecuteScalar();
                    // The new id is stored on oo so the same object can later be passed to the
                    // update path or to DeleteDevice. It is set even if a later insert in this
                    // block fails.
                    oo.CameraDB.Deviceid = ret1.ToString();
           
                    // The three dependent inserts must come after the first one because they need
                    // the id it generated. privilege_device_additional gets fixed framerate,
                    // recording and schedule values of '1'.
                    sqlstr = "INSERT INTO privilege_device_additional (device_id, live_framerate, device_mac, recording_id, schedule_id) VALUES (?device_id, '1', ?device_mac, '1', '1');";
                    cmd = new MySqlCommand(sqlstr, m_DB);
                    cmd.Parameters.AddWithValue("?device_id", SqlText(ret1));
                    cmd.Parameters.AddWithValue("?device_mac", SqlText(oo.Mac));
                    cmd.ExecuteNonQuery();

  
                    sqlstr = "INSERT INTO avmediaserver (DeviceId, StreamingIp, StreamingPort, UnicastPort, SourceUserId, SourceUserPw, SourceIp, SourcePort, SourceCh, ScaledSourceCh, FlagEnabled, TriggerInfoCh) VALUES (?device_id, '239.255.12.42', ?streaming_port, ?unicast_port, ?source_user_id, ?source_user_pw, ?source_ip, ?source_port, ?source_ch, ?scaled_source_ch, ?flag_enabled, ?trigger_info_ch)";
                    cmd = new MySqlCommand(sqlstr, m_DB);
                    cmd.Parameters.AddWithValue("?device_id", SqlText(ret1));
                    cmd.Parameters.AddWithValue("?streaming_port", mcastipport.ToString());
                    // The unicast port is always 60000 above the streaming port.
                    cmd.Parameters.AddWithValue("?unicast_port", (60000+mcastipport).ToString());
                    cmd.Parameters.AddWithValue("?source_user_id", SqlText(oo.Account));
                    cmd.Parameters.AddWithValue("?source_user_pw", SqlText(oo.Password));
                    cmd.Parameters.AddWithValue("?source_ip", SqlText(oo.IP));
                    cmd.Parameters.AddWithValue("?source_port", SqlText(oo.Port));
                    cmd.Parameters.AddWithValue("?source_ch", SqlText(oo.CameraDB.SourceCh));
                    cmd.Parameters.AddWithValue("?scaled_source_ch", SqlText(oo.CameraDB.ScaledSourceCh));
                    cmd.Parameters.AddWithValue("?flag_enabled", SqlText(oo.CameraDB.FlagEnabled));
                    cmd.Parameters.AddWithValue("?trigger_info_ch", SqlText(oo.CameraDB.TriggerInfoCh));
                    cmd.ExecuteNonQuery();

                    // Links the device to itself as both grouper and member with priority '1'.
                    // DeleteDevice removes this row by device_id_grouper.
                    sqlstr = "INSERT INTO privilege_device_relationship (device_id_grouper, device_id_member, priority) VALUES(?device_id_grouper, ?device_id_member, '1')";
                    cmd = new MySqlCommand(sqlstr, m_DB);
                    cmd.Parameters.AddWithValue("?device_id_grouper", SqlText(ret1));
                    cmd.Parameters.AddWithValue("?device_id_member", SqlText(ret1));
                    cmd.ExecuteNonQuery();
                }
                else
                {
                    // The update path rewrites the same fields as the insert, except device_status
                    // and the fixed values in privilege_device_additional. It does not touch
                    // privilege_device_relationship.
                    string sqlstr = "UPDATE privilege_device SET device_name=?device_name, device_group_id=?device_group_id, device_x=?device_x, device_y=?device_y, device_path=?device_path WHERE device_id=?device_id";
                    MySqlCommand cmd = new MySqlCommand(sqlstr, m_DB);
                    cmd.Parameters.AddWithValue("?device_name", SqlText(oo.DeviceName));
                    cmd.Parameters.AddWithValue("?device_group_id", SqlText(oo.CameraDB.Groupid));
                    cmd.Parameters.AddWithValue("?device_x", SqlText(oo.CameraDB.DeviceAxisX));
                    cmd.Parameters.AddWithValue("?device_y", SqlText(oo.CameraDB.DeviceAxisY));
                    cmd.Parameters.AddWithValue("?device_path", SqlText(oo.CameraDB.GroupPath));
                    cmd.Parameters.AddWithValue("?device_id", SqlText(oo.CameraDB.Deviceid));
                    cmd.ExecuteNonQuery();

                    sqlstr = "UPDATE privilege_device_additional SET device_mac=?device_mac WHERE device_id = ?device_id";
                    cmd = new MySqlCommand(sqlstr, m_DB);
                    cmd.Parameters.AddWithValue("?device_mac", SqlText(oo.Mac));
                    cmd.Parameters.AddWithValue("?device_id", SqlText(oo.CameraDB.Deviceid));
                    cmd.ExecuteNonQuery();

                    sqlstr = "UPDATE avmediaserver SET StreamingIp='239.255.12.42', StreamingPort=?streaming_port, UnicastPort=?unicast_port, SourceUserId=?source_user_id, SourceUserPw=?source_user_pw, SourceIp=?source_ip, SourcePort=?source_port, SourceCh=?source_ch, ScaledSourceCh=?scaled_source_ch, FlagEnabled=?flag_enabled, TriggerInfoCh=?trigger_info_ch WHERE DeviceId=?device_id";
                    cmd = new MySqlCommand(sqlstr, m_DB);
                    // The ports are recomputed from the current IP, so changing a camera's IP also
                    // moves its ports.
                    cmd.Parameters.AddWithValue("?streaming_port", mcastipport.ToString());
                    cmd.Parameters.AddWithValue("?unicast_port", (60000 + mcastipport).ToString());
                    cmd.Parameters.AddWithValue("?source_user_id", SqlText(oo.Account));
                    cmd.Parameters.AddWithValue("?source_user_pw", SqlText(oo.Password));
                    cmd.Parameters.AddWithValue("?source_ip", SqlText(oo.IP));
                    cmd.Parameters.AddWithValue("?source_port", SqlText(oo.Port));
                    cmd.Parameters.AddWithValue("?source_ch", SqlText(oo.CameraDB.SourceCh));
                    cmd.Parameters.AddWithValue("?scaled_source_ch", SqlText(oo.CameraDB.ScaledSourceCh));
                    cmd.Parameters.AddWithValue("?flag_enabled", SqlText(oo.CameraDB.FlagEnabled));
                    cmd.Parameters.AddWithValue("?trigger_info_ch", SqlText(oo.CameraDB.TriggerInfoCh));
                    cmd.Parameters.AddWithValue("?device_id", SqlText(oo.CameraDB.Deviceid));
                    cmd.ExecuteNonQuery();
                }        
            }
            catch(Exception ex)
            {
                ret = false;
                DB_Expection = ex;
                System.Diagnostics.Trace.WriteLine(ex.Message);
            }
            m_DB.Close();
            System.Threading.Monitor.Exit(m_Mutex);

            return ret;
        }

        /// <summary>
        /// Removes the device's rows from the five device tables by device id. It then keeps the
        /// layout slots that pointed at the device by setting their device_id to '0'.
        /// </summary>
        public bool DeleteDevice(CameraData oo)
        {
            bool ret = true;
            System.Threading.Monitor.Enter(m_Mutex);
            try
            {
                m_DB.Open();
                string sqlstr = "DELETE FROM privilege_device WHERE device_id = ?device_id";

                MySqlCommand cmd = new MySqlCommand(sqlstr, m_DB);
                cmd.Parameters.AddWithValue("?device_id", SqlText(oo.CameraDB.Deviceid));
                cmd.ExecuteNonQuery();

                sqlstr = "DELETE FROM privilege_device_additional WHERE device_id = ?device_id";

                cmd = new MySqlCommand(sqlstr, m_DB);
                cmd.Parameters.AddWithValue("?device_id", SqlText(oo.CameraDB.Deviceid));
                cmd.ExecuteNonQuery();

                sqlstr = "DELETE FROM avmediaserver WHERE DeviceId = ?device_id";

                cmd = new MySqlCommand(sqlstr, m_DB);
                cmd.Parameters.AddWithValue("?device_id", SqlText(oo.CameraDB.Deviceid));
                cmd.ExecuteNonQuery();

                sqlstr = "DELETE FROM privilege_device_area_mapping WHERE device_id = ?device_id";

                cmd = new MySqlCommand(sqlstr, m_DB);
                cmd.Parameters.AddWithValue("?device_id", SqlText(oo.CameraDB.Deviceid));
                cmd.ExecuteNonQuery();

                // Only rows where the device is the grouper are deleted. Rows where it appears
                // only as a member remain.
                sqlstr = "DELETE FROM privilege_device_relationship WHERE device_id_grouper = ?device_id";

                cmd = new MySqlCommand(sqlstr, m_DB);
                cmd.Parameters.AddWithValue("?device_id", SqlText(oo.CameraDB.Deviceid));
                cmd.ExecuteNonQuery();

                // '0' is the same value SaveLayout writes for an empty block, so the layout keeps
                // its block positions with that slot shown as empty.
                sqlstr = "UPDATE nvr_camera_mapping SET device_id='0' WHERE device_id = ?device_id";
                cmd = new MySqlCommand(sqlstr, m_DB);
                cmd.Parameters.AddWithValue("?device_id", SqlText(oo.CameraDB.Deviceid));
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                ret = false;
                DB_Expection = ex;
                System.Diagnostics.Trace.WriteLine(ex.Message);
            }
            m_DB.Close();
            System.Threading.Monitor.Exit(m_Mutex);

            return ret;
        }

        /// <summary>
        /// Loads the active layout. layout gets the play_path of the first nvr_setting row with
        /// flag_enabled '1', and list gets that NVR's mapped device ids in slot order.
        /// </summary>
        public bool GetLayout( out string layout, out List<string> list)
        {
            list = new List<string>();
            layout =  "";
            bool ret = true;
            System.Threading.Monitor.Enter(m_Mutex);
            try
            {
                m_DB.Open();
                string nvrid = "";
                // If no row is enabled, nvrid and layout stay "", and the second query then looks
                // for mapping rows whose nvr_id is ''.
                string sqlstr = "select * from nvr_setting where flag_enabled =?flag_enabled";
                MySqlCommand cmd = new MySqlCommand(sqlstr, m_DB);
                MySqlParameter[] parameters = new MySqlParameter[1];
                parameters[0] = new MySqlParameter("?flag_enabled", MySqlDbType.VarChar, 4);
                parameters[0].Value = "1";
                cmd.Parameters.AddRange(parameters);

                MySqlDataReader reader = cmd.ExecuteReader();
                if (reader.Read())
                {
                    nvrid = reader.GetString("nvr_id");
                    layout = reader.GetString("play_path");
                }

                reader.Close();

                cmd = null;

                // Ordering by rowid returns ids in the order SaveLayout inserted them, which is
                // block order across all pages.
                sqlstr = "select * from nvr_camera_mapping where nvr_id  =?nvr_id ORDER BY rowid";
                cmd = new MySqlCommand(sqlstr, m_DB);
                parameters = new MySqlParameter[1];
                parameters[0] = new MySqlParameter("?nvr_id", MySqlDbType.VarChar, 4);
                parameters[0].Value = nvrid;
                cmd.Parameters.AddRange(parameters);

                 reader = cmd.ExecuteReader();
                 while (reader.Read())
                 {
                     // Placeholder "0" ids for empty or deleted slots are returned as well, so
                     // list positions line up with blocks.
                     list.Add(reader.GetString("device_id"));
                 }                             
              }
              catch (Exception ex)
              {
                  ret = false;
                  DB_Expection = ex;
                  System.Diagnostics.Trace.WriteLine(ex.Message);
              }
              m_DB.Close();
             System.Threading.Monitor.Exit(m_Mutex);

            return ret;
        }

        /// <summary>
        /// Deletes every nvr_camera_mapping row of the given NVR id, which defaults to "2". The
        /// nvr_setting row is left unchanged.
        /// </summary>
        public bool DeleteLayout(string nvr_id = "2")
        {
            bool ret = true;
            System.Threading.Monitor.Enter(m_Mutex);   
            try
            {
                m_DB.Open();
                string sqlstr = "DELETE FROM nvr_camera_mapping WHERE nvr_id = ?nvr_id";

                MySqlCommand cmd = new MySqlCommand(sqlstr, m_DB);
                cmd.Parameters.AddWithValue("?nvr_id", SqlText(nvr_id));
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                ret = false;
                DB_Expection = ex;
                System.Diagnostics.Trace.WriteLine(ex.Message);
            }
            m_DB.Close();
            System.Threading.Monitor.Exit(m_Mutex);

            return ret;
        }
        /// <summary>
        /// Writes a layout for one NVR id: a summary of block counts and grid codes into
        /// nvr_setting, then one nvr_camera_mapping row per block. GetLayout reads these back.
        /// </summary>
        public bool SaveLayout(List<LayoutContent > list ,string nvr_id = "2" )
        {
            bool ret = true;
            System.Threading.Monitor.Enter(m_Mutex);   
            try
            {
                m_DB.Open();
                string playstr = "";
                string playargs = "";
                int channel = 0;
                List<string> devicelist = new List<string>();
                // Index i holds the grid code for the i-th supported block count: 1 gives "0", 4
                // gives "1", 9 gives "2" and 16 gives "3".
                List<string> blocklist = new List<string>();
                blocklist.Add("0");
                blocklist.Add("1");
                blocklist.Add("2");
                blocklist.Add("3");
               
                devicelist = new List<string>();
                foreach (LayoutContent layout in list)
                {
                    int cnt = layout.List.Count ;
                    // Counts other than 1, 4, 9 or 16 add nothing to play_args. They still add to
                    // play_path and channel, so play_args can end up with fewer entries than
                    // play_path.
                    switch (cnt)
                    { 
                        case 1:
                            playargs += blocklist[0] +",";
                            break;
                        case 4:
                            playargs += blocklist[1] + ",";
                            break;
                        case 9:
                            playargs += blocklist[2] + ",";
                            break;
                        case 16:
                            playargs += blocklist[3] + ",";
                            break;
                    }

                    // For example, two layouts of 4 and 9 blocks give play_path "4,9", play_args
                    // "1,2" and display_channels 13.
                    channel += layout.List.Count;
                    playstr += layout.List.Count + ",";

                    foreach (BlockData bdata in layout.List)
                    {
                        // A block without a camera is stored as device id "0", the same
                        // placeholder DeleteDevice leaves behind.
                        if (bdata.Cameradata == null)
                            devicelist.Add("0");
                        else
                          devicelist.Add(bdata.Cameradata.CameraDB.Deviceid);
                      
                    }
                }

                // These lines drop the trailing comma. With an empty list, or when no count is 1,
                // 4, 9 or 16, the string is empty and Remove(-1, 1) throws. That exception is
                // caught, so the method returns false before anything is written.
                playstr = playstr.Remove(playstr.Length - 1, 1);
                playargs = playargs.Remove(playargs.Length - 1, 1);
                string sqlstr = "UPDATE nvr_setting  SET play_path=?play_path, play_args=?play_args ,display_channels=?display_channels WHERE nvr_id= ?nvr_id";
                MySqlCommand cmd = new MySqlCommand(sqlstr, m_DB);
                cmd.Parameters.AddWithValue("?play_path", playstr);
                cmd.Parameters.AddWithValue("?play_args", playargs);
                cmd.Parameters.AddWithValue("?display_channels", channel.ToString());
                cmd.Parameters.AddWithValue("?nvr_id", SqlText(nvr_id));
                // nvr_setting is updated before the mapping rows are replaced. If a mapping
                // statement then fails, the new play_path stays in place.
                cmd.ExecuteNonQuery();

                // The mapping rows of this nvr_id are replaced (not every caller runs DeleteLayout
                // first: a single-device delete did not, which doubled the rows). GetLayout reads
                // the rows back ordered by rowid, which keeps this insert order.
                sqlstr = "DELETE FROM nvr_camera_mapping WHERE nvr_id = ?nvr_id";
                cmd = new MySqlCommand(sqlstr, m_DB);
                cmd.Parameters.AddWithValue("?nvr_id", SqlText(nvr_id));
                cmd.ExecuteNonQuery();
                foreach (string str in devicelist)
                {
                    sqlstr = "INSERT INTO nvr_camera_mapping (nvr_id , device_id)VALUES (?nvr_id, ?device_id);";
                    cmd = new MySqlCommand(sqlstr, m_DB);
                    cmd.Parameters.AddWithValue("?nvr_id", SqlText(nvr_id));
                    cmd.Parameters.AddWithValue("?device_id", SqlText(str));
                    cmd.ExecuteNonQuery();
                }

                playstr = "";
                
            }
            catch (Exception ex)
            {
                ret = false;
                DB_Expection = ex;
                System.Diagnostics.Trace.WriteLine(ex.Message);
            }
            m_DB.Close();
            System.Threading.Monitor.Exit(m_Mutex);

            return ret;
        }

        /// <summary>
        /// Returns the nickname and password of every privilege_controller_user row, in the order
        /// the server returns them.
        /// </summary>
        public bool GetUserAccount(out List<UserData> list)
        {
            list = new List<UserData>();
            bool ret = true;
            System.Threading.Monitor.Enter(m_Mutex);   
            try
            {
                m_DB.Open();

               
                    string sqlstr =
                        "select * from privilege_controller_user";
                    MySqlCommand cmd = new MySqlCommand(sqlstr, m_DB);

                    MySqlDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        UserData data = new UserData();
                        data.Nickname = reader.GetString("user_nickname");
                        data.Password = reader.GetString("user_password");
                        list.Add(data);
                    }

                    reader.Close();              
            }
            catch (Exception ex)
            {
                ret = false;
                DB_Expection = ex;
                System.Diagnostics.Trace.WriteLine(ex.Message);
            }
            m_DB.Close();
            System.Threading.Monitor.Exit(m_Mutex);

            return ret;
        }

        /// <summary>
        /// Reads the quality, bitrate and frame-rate defaults of one device group. When no group
        /// has that id, setting stays a new object with all properties null, and the method still
        /// returns true.
        /// </summary>
        public bool GetCameraDefaultSetting(string groupid , out CameraDefaultSetting setting)
        {
            bool ret = true;
            setting = new CameraDefaultSetting();
            System.Threading.Monitor.Enter(m_Mutex);         
            try
            {
                m_DB.Open();

           
                    string sqlstr =     "select * from privilege_device_group where device_group_id =?device_group_id";
                    MySqlCommand cmd = new MySqlCommand(sqlstr, m_DB);
                    MySqlParameter[] parameters = new MySqlParameter[1];
                    parameters[0] = new MySqlParameter("?device_group_id", MySqlDbType.VarChar, 4);
                    parameters[0].Value = groupid;
                    cmd.Parameters.AddRange(parameters);

                    MySqlDataReader reader = cmd.ExecuteReader();

                    if (reader.Read())
                    {
                        setting.Suport_Quality = reader.GetString("support_quality");
                        setting.IsFaraday = reader.GetString("is_faraday");
                        setting.Hight_Quality   = reader.GetString("high_quality");
                        setting.Hight_maxbr = reader.GetString("high_maxbr");
                        setting.Hight_fr = reader.GetString("high_fr");
                        setting.Middle_Quality = reader.GetString("middle_quality");
                        setting.Middle_maxbr  = reader.GetString("middle_maxbr");
                        setting.Middle_fr  = reader.GetString("middle_fr");
                        setting.Remote_Quality  = reader.GetString("remote_quality");
                        setting.Remote_maxbr   = reader.GetString("remote_maxbr");
                        setting.Remote_fr  = reader.GetString("remote_fr");
                }

                reader.Close();
            }
            catch (Exception ex)
            {
                ret = false;
                DB_Expection = ex;
                System.Diagnostics.Trace.WriteLine(ex.Message);
            }
            m_DB.Close();
            System.Threading.Monitor.Exit(m_Mutex);
            return ret;
        }
    }
    /// <summary>
    /// Plain holder for the text values GetCameraDefaultSetting copies from a
    /// privilege_device_group row. Each property keeps the column text as is, without parsing it.
    /// </summary>
    public class CameraDefaultSetting
    { 
        public string Suport_Quality{ get; set; } 
        public string IsFaraday { get; set; }
        public string Hight_Quality { get; set; }
        public string Hight_fr { get; set; }
        public string Hight_maxbr { get; set; }
        public string Middle_Quality { get; set; }
        public string Middle_fr { get; set; }
        public string Middle_maxbr { get; set; }
        public string Remote_Quality { get; set; }
        public string Remote_fr { get; set; }
        public string Remote_maxbr { get; set; }

    }
}
