/*
 * Wraps one MySQL connection and runs the program's reads and writes against the device, device
 * relationship, RFID tag, record, card, user and account tables. Each public method opens m_DB,
 * runs its commands in sequence on that connection, and closes it in a finally block. On failure a
 * method stores the exception in DB_Expection, writes it to ErrorLog and returns false. Because
 * every call opens and closes the same connection object, calls must not overlap on one instance.
 * privilege_device_relationship links a grouper device id to member ids by priority: priority 1 is
 * the device linked to itself, and attached cameras get 2 and up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using AVM600.Equipment;
using MySql.Data.MySqlClient;
using AVM600.ConstantsAndTypes;
using AVM600.DeivceRelationship;

namespace AVM600.DataBase
{
    /// <summary>
    /// Holds no state besides the connection and the last caught exception. DB_Expection is only
    /// overwritten on failure and never cleared, so after a true result it may still hold an older
    /// error.
    /// </summary>
    public class AVM600_DataBase
    {
        /// <summary>
        /// Public and shared by every method. It is open only inside a method call, so code outside
        /// this class that opens it first makes the next method's Open throw, and that method
        /// returns false.
        /// </summary>
        public MySqlConnection m_DB;
        /// <summary>
        /// MYSQL 錯誤訊息
        /// </summary>
        public Exception DB_Expection { get; set; }
        /// <summary>
        ///  初始化 AVM600_DataBase
        /// </summary>
        /// <param name="connect_str">資料庫連線字串</param>
        public AVM600_DataBase(String connect_str)
        {
            // The connection is created closed. The string is only used when a method calls Open,
            // so a bad connection string shows up as a false return from the first call, not here.
            m_DB = new MySqlConnection();
            m_DB.ConnectionString = connect_str;


        }
        /// <summary>
        /// 讀取AVM600資訊
        /// </summary>
        /// <param name="rfid">RFID設定列表</param>
        /// <returns></returns>
        public bool LoadAvM600Info(ref List<RFID_Device> rfid)
        {
            // Starts true, and only the catch sets it false, so a query that matches no rows still
            // counts as success.
            bool b_success = true;
            try
            {
                m_DB.Open();
                // Only rows whose device_info is "RFID" are loaded, which is the Type that
                // SaveNewDevice stores for an RFID_Device.
                String query = "select * from privilege_device" + " " +
                               "where device_info =@device_info";

                MySqlCommand cmd = new MySqlCommand(query, m_DB);
                cmd.Parameters.AddWithValue("@device_info", "RFID");
                MySqlDataReader reader;
                reader = cmd.ExecuteReader();
                while (reader.Read())
                {

                    RFID_Device r = new RFID_Device();

                    r.Type = "RFID";

                    r.Address = reader.GetString("device_path");
                    // device_path is split on underscores. For a path such as "3_1_2_4" this gives
                    // DeviceID "3", Level 1, one hub entry 2 and one port entry 4, which is the
                    // same split done again below.
                    r.DeviceID = reader.GetString("device_path").Split('_')[0];


                    r.Name = reader.GetString("device_name");
                    r.ClassID = Device.Class_ID.RFID;
                    // A path with fewer than four fields throws IndexOutOfRangeException, and a
                    // field that is not a number from 0 to 255 makes Byte.Parse throw. Either way
                    // the catch returns false, but rows read before the bad one stay in rfid.
                    String[] deviceinfo = reader.GetString("device_path").Split('_');

                    r.Level = Byte.Parse(deviceinfo[1]);

                    // Each freshly created device gets exactly one hub and one port entry from its
                    // path.
                    r.HubList.Add(Byte.Parse(deviceinfo[2]));
                    r.PortList.Add(Byte.Parse(deviceinfo[3]));

                    r.device_id = reader.GetInt32("device_id");

                    // Results are appended to the caller's list, which is never cleared, so
                    // calling twice with the same list duplicates every device.
                    rfid.Add(r);






                }//End.. While(Read())..
                // The reader has to be closed before any other command can run on this connection.
                reader.Close();//關閉Reader..




            }
            catch (Exception e)
            {
                DB_Expection = e;
                ErrorLog.WriteErrorLog("LoadAvM600Info", e);
                b_success = false;

            }
            finally
            {
                m_DB.Close();
            }


            return b_success;
        }
        /// <summary>
        /// 刪除設備
        /// </summary>
        /// <param name="device">設備</param>
        /// <returns></returns>
        public bool DeleteDevice(Device device)
        {
            // Starts true and is only set false by the catch. Deleting a path that does not exist
            // still returns true.
            bool b_success = true;
            try
            {
                m_DB.Open();
                // The numeric device_id is looked up first, because relationship rows are keyed by
                // id, not by path.
                String query = "select * from privilege_device where device_path=?device_path";


                MySqlCommand cmd = new MySqlCommand(query, m_DB);
                cmd.Parameters.AddRange(new MySqlParameter[]{new MySqlParameter("?device_path", MySqlDbType.VarChar, 255)
                    {Value=device.Address} });


                MySqlDataReader reader = cmd.ExecuteReader();
                // If no row has this path, deviceid stays 0 and the relationship delete below
                // targets grouper "0".
                int deviceid = 0;
                if (reader.Read())
                {
                    deviceid = reader.GetInt32("device_id");

                }
                // Closed before the delete commands, since this connection cannot run a command
                // while a reader is open.
                reader.Close();

                // Only removes links where this device is the grouper. Rows that list its id as a
                // member under another grouper are left in place.
                query = "delete from privilege_device_relationship where device_id_grouper=?device_id_grouper";
                MySqlCommand cmdRelationship = new MySqlCommand(query, m_DB);
                cmdRelationship.Parameters.AddRange(new MySqlParameter[]{new MySqlParameter("?device_id_grouper", MySqlDbType.VarChar, 80)
                    {Value=deviceid.ToString()}});
                cmdRelationship.ExecuteNonQuery();



                // The device row is removed last, after its id has been read. There is no
                // transaction, so if this delete fails the relationship rows are already gone and
                // the method returns false.
                query = "delete from privilege_device where device_path=?device_path";
                MySqlCommand cmdsave = new MySqlCommand(query, m_DB);
                cmdsave.Parameters.AddRange(new MySqlParameter[]{new MySqlParameter("?device_path",MySqlDbType.VarChar,255)
                {Value=device.Address}});
                cmdsave.ExecuteNonQuery();


            }
            catch (Exception e)
            {
                b_success = false;
                DB_Expection = e;
                ErrorLog.WriteErrorLog("DeleteDevice", e);

            }
            finally
            {
                m_DB.Close();
            }
            return b_success;
        }

        /// <summary>
        /// 儲存設定
        /// </summary>
        /// <param name="device">設備</param>
        /// <returns></returns>
        public bool SaveNewDevice(RFID_Device device, ref int deviceid)
        {
            // Runs three steps on one connection: insert the device row, read back its generated
            // id, then add the priority-1 link from the device to itself. There is no transaction,
            // so a failure after the insert leaves the device row in place and returns false.
            bool b_success = true;
            try
            {
                m_DB.Open();
                String query = "INSERT INTO privilege_device" + " " +
                               "(device_path,device_name,device_info,device_group_id,device_args,device_status)" +
                               " " + "VALUES (?device_path,?device_name,?device_info,?device_group_id,?device_args,?device_status)";



                MySqlCommand cmdsave = new MySqlCommand(query, m_DB);
                cmdsave.Parameters.AddRange(new MySqlParameter[]{new MySqlParameter("?device_path",MySqlDbType.VarChar,255)
                {Value=device.Address},
                new MySqlParameter("?device_name",MySqlDbType.VarChar,255){Value=device.Name},
                new MySqlParameter("?device_info",MySqlDbType.VarChar,255){Value=device.Type},
                new MySqlParameter("?device_group_id",MySqlDbType.Int16,11){Value=25},
                new MySqlParameter("?device_args",MySqlDbType.VarChar,255){Value="1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1"},
                new MySqlParameter("?device_status",MySqlDbType.VarChar,255){Value=device.Status}});
                cmdsave.ExecuteNonQuery();


                // The new id is fetched by selecting on device_path, because the insert returns
                // none. If several rows share the path, the first row the reader returns is used.
                String query2 = "select * from privilege_device" + " " +
                                "where device_path=?device_path";

                MySqlCommand cmd2 = new MySqlCommand(query2, m_DB);
                cmd2.Parameters.AddRange(new MySqlParameter[]{new MySqlParameter("?device_path",MySqlDbType.VarChar,80)
                {Value=device.Address},});
                MySqlDataReader reader;
                reader = cmd2.ExecuteReader();
                int deviceidnow = 0;
                if (reader.Read())
                {
                    // The ref deviceid is only assigned when a row is found. Otherwise the
                    // caller's value is left unchanged and deviceidnow stays 0 for the link below.
                    deviceid = deviceidnow = reader.GetInt32("device_id");
                }

                reader.Close();


                // The device's own id is stored as both grouper and member with priority 1.
                // SaveToCMS skips this self-link, and the deviceid overload of LoadCameraInfo also
                // leaves it out.
                query = "INSERT INTO privilege_device_relationship " +
                             "(device_id_grouper ,device_id_member ,priority ) " +
                             "VALUES (?device_id_grouper,?device_id_member,?priority)";

                MySqlCommand cmdRelationship = new MySqlCommand(query, m_DB);
                cmdRelationship.Parameters.AddRange(new MySqlParameter[]{new MySqlParameter("?device_id_grouper",MySqlDbType.VarChar,80){Value=deviceidnow.ToString()},
                new MySqlParameter("?device_id_member",MySqlDbType.VarChar,80){Value=deviceidnow.ToString()},
                new MySqlParameter("?priority",MySqlDbType.Int32,4){Value=1}});

                cmdRelationship.ExecuteNonQuery();

            }
            catch (Exception e)
            {
                b_success = false;
                DB_Expection = e;
                ErrorLog.WriteErrorLog("SaveNewDevice", e);

            }
            finally
            {
                m_DB.Close();
            }
            return b_success;
        }
        /// <summary>
        /// 刪除卡號
        /// </summary>
        /// <param name="avmid">AVMID</param>
        /// <param name="userid">使用者ID</param>
        /// <returns></returns>
        public bool DeleteRFIDTag(String avmid, String userid)
        {
            // Starts false and is set true only after the delete runs. A delete that matches no
            // row still returns true.
            bool b_success = false;

            try
            {
                m_DB.Open();

                // Every tag row matching both AVMID and UserId is removed.
                String rs = "delete from AvRFIDTag where AVMID=@AVMID and UserId=@UserID";
                MySqlCommand cmd = new MySqlCommand(rs, m_DB);
                cmd.Parameters.AddWithValue("@AVMID", avmid);
                cmd.Parameters.AddWithValue("@UserID", userid);
                cmd.ExecuteNonQuery();
                b_success = true;
            }
            catch (Exception e)
            {
                DB_Expection = e;
                b_success = false;
                ErrorLog.WriteErrorLog("DeleteRFIDTag", e);
            }
            finally
            {
                m_DB.Close();
            }
            return b_success;
        }
        /// <summary>
        ///  寫入RFID卡片
        /// </summary>
        /// <param name="RFIDTag"></param>
        /// <returns></returns>
        public bool WriteRFIDTag(AvRFIDTag RFIDTag)
        {

            // The result becomes true only after the insert has executed.
            bool b_success = false;

            try
            {
                m_DB.Open();
                String sql = "insert into avRFIDTag" +
                    "(UserID, AVMID, MonAuthorityStr, TuesAuthorityStr, WedAuthorityStr, ThurAuthorityStr, FriAuthorityStr, SatAuthorityStr, SunAuthorityStr, isirondoor, islight1, islight2, password, Situation1To24)" +
                      "values" +
                    "(@UserID, @AVMID, @MonAuthorityStr, @TuesAuthorityStr, @WedAuthorityStr, @ThurAuthorityStr, @FriAuthorityStr, @SatAuthorityStr, @SunAuthorityStr, @IsIronDoor, @IsLight1, @IsLight2, @Password, @Situation1To24)";
                MySqlCommand cmd = new MySqlCommand(sql, m_DB);
                ///防止Sitiation沒有正確儲存,所以在寫入的時候自動覆蓋原有的.....
                cmd.Parameters.AddWithValue("@UserID", RFIDTag.UserID);
                cmd.Parameters.AddWithValue("@AVMID", RFIDTag.AVMID);
                cmd.Parameters.AddWithValue("@MonAuthorityStr", RFIDTag.MonAuthorityStr);
                cmd.Parameters.AddWithValue("@TuesAuthorityStr", RFIDTag.TuesAuthorityStr);
                cmd.Parameters.AddWithValue("@WedAuthorityStr", RFIDTag.WedAuthorityStr);
                cmd.Parameters.AddWithValue("@ThurAuthorityStr", RFIDTag.ThurAuthorityStr);
                cmd.Parameters.AddWithValue("@FriAuthorityStr", RFIDTag.FriAuthorityStr);
                cmd.Parameters.AddWithValue("@SatAuthorityStr", RFIDTag.SatAuthorityStr);
                cmd.Parameters.AddWithValue("@SunAuthorityStr", RFIDTag.SunAuthorityStr);
                // This value ignores the tag object, so every insert stores the same fixed string
                // whatever the tag holds.
                cmd.Parameters.AddWithValue("@Situation1To24", "000000000");
                cmd.Parameters.AddWithValue("@IsIronDoor", RFIDTag.IsIronDoor);
                cmd.Parameters.AddWithValue("@IsLight1", RFIDTag.IsLight1);
                cmd.Parameters.AddWithValue("@IsLight2", RFIDTag.IsLight2);
                cmd.Parameters.AddWithValue("@Password", RFIDTag.Password);


                // Parameters bind by name, so their order here does not have to follow the column
                // list in the SQL.
                cmd.ExecuteNonQuery();
                b_success = true;

                m_DB.Close();

            }
            catch (Exception e)
            {
                b_success = false;
                DB_Expection = e;
                ErrorLog.WriteErrorLog("WriteRFIDTag", e);
            }
            finally
            {
                m_DB.Close();
            }

            return b_success;
        }
        /// <summary>
        /// 儲存記錄
        /// </summary>
        /// <param name="AVM600Record">AVM600 記錄</param>
        /// <returns></returns>
        public bool SaveRecord(AvAVM600Record AVM600Record)
        {
            // Starts false and becomes true only after the insert runs.
            bool b_success = false;
            try
            {
                m_DB.Open();
                String sql = "insert into avavm600record" +
                        "(userid, recordtime, avm600id, address, computertime, UserName, UserNumber, AVM600Type, PassStatus)" +
                          "values" +
                        "(@UserID, @RecordTime, @AVM600ID, @Address, @ComputerTime, @UserName, @UserNumber, @AVM600Type, @PassStatus)";
                MySqlCommand cmd = new MySqlCommand(sql, m_DB);
                cmd.Parameters.AddWithValue("@UserID", AVM600Record.UserID);
                cmd.Parameters.AddWithValue("@RecordTime", AVM600Record.RecordTime);
                cmd.Parameters.AddWithValue("@AVM600ID", AVM600Record.AVM600ID);
                cmd.Parameters.AddWithValue("@Address", AVM600Record.Address);
                cmd.Parameters.AddWithValue("@ComputerTime", AVM600Record.ComputerTime);
                cmd.Parameters.AddWithValue("@UserName", AVM600Record.UserName);
                cmd.Parameters.AddWithValue("@UserNumber", AVM600Record.UserNumber);
                // The record's Type is stored in its string form.
                cmd.Parameters.AddWithValue("@AVM600Type", AVM600Record.Type.ToString());
                // Nothing is read back after this insert. SaveToCMS later finds this row by its
                // ComputerTime to get its SysId, so this method should run before SaveToCMS for
                // the same record.
                cmd.Parameters.AddWithValue("@PassStatus", AVM600Record.PassStatus);
                cmd.ExecuteNonQuery();
                b_success = true;

            }
            catch (Exception e)
            {
                DB_Expection = e;
                b_success = false;
                ErrorLog.WriteErrorLog("SaveRecord", e);
            }
            finally
            {
                m_DB.Close();
            }
            return b_success;
        }
        /// <summary>
        /// 儲存記錄到CMS
        /// </summary>
        /// <param name="AVM600Record">AVM600 記錄</param>
        /// <param name="iconpath">圖片路徑</param>
        /// <returns></returns>
        public bool SaveToCMS(AvAVM600Record AVM600Record, string iconpath)
        {
            // Starts true, so a record whose device is not found in privilege_device inserts
            // nothing and still returns true.
            bool b_success = true;
            try
            {
                m_DB.Open();
                String query = "select * from privilege_device " +
                   " where device_path =@device_path";
                MySqlCommand cmd = new MySqlCommand(query, m_DB);
                // The device path is rebuilt by joining AVM600ID and Address with an underscore,
                // which has to match the device_path string stored for that device exactly.
                cmd.Parameters.AddWithValue("@device_path", AVM600Record.AVM600ID + "_" + AVM600Record.Address);
                MySqlDataReader reader;
                reader = cmd.ExecuteReader();
                if (reader.Read())
                {
                    int id = reader.GetInt16("device_id");
                    // Closed at once so the relationship query can run on the same connection.
                    reader.Close();
                    String query_1 = "select * from privilege_device_relationship " +
                      " where device_id_grouper =@device_id_grouper";
                    MySqlCommand cmd_1 = new MySqlCommand(query_1, m_DB);
                    cmd_1.Parameters.AddWithValue("@device_id_grouper", id);
                    MySqlDataReader reader_1;
                    reader_1 = cmd_1.ExecuteReader();
                    List<string> dmlist = new List<string>();
                    while (reader_1.Read())
                    {
                        // Priority 1 is the device's link to itself, so only the attached members,
                        // such as the cameras written by SaveCameraToRFID, collect trigger rows.
                        if (reader_1.GetInt16("priority") != 1)
                        {
                            dmlist.Add(reader_1.GetString("device_id_member"));
                        }
                    }
                    reader_1.Close();

                    ///先查詢ID,再插入資料
                    UInt64 recid = 0;
                    // The record's SysId is found by exact ComputerTime match. If no row matches,
                    // recid stays 0. If several records share the same time, the first row
                    // returned is used.
                    String query_id = "select * from avavm600record " +
                            " where ComputerTime =@ComputerTime";
                    MySqlCommand cmd_id = new MySqlCommand(query_id, m_DB);
                    cmd_id.Parameters.AddWithValue("@ComputerTime", AVM600Record.ComputerTime);
                    MySqlDataReader reader_id;
                    reader_id = cmd_id.ExecuteReader();
                    if (reader_id.Read())
                    {
                        recid = reader_id.GetUInt64("SysId");
                    }
                    reader_id.Close();
                    String CMS_sql = "insert into trigger_data" +
                   "(device_id, rule_id, trigger_time, trigger_name, trigger_action,is_event, is_motion, trigger_from, source_content, is_used)" +
                     "values" +
                   "(@device_id, @rule_id, @trigger_time, @trigger_name, @trigger_action, @is_event, @is_motion, @trigger_from, @source_content, @is_used)";
                    // One trigger_data row is inserted per member id. An empty member list inserts
                    // nothing and returns true. If one insert fails, the rows already inserted
                    // stay.
                    foreach (string str in dmlist)
                    {
                        MySqlCommand cmd_CMS = new MySqlCommand(CMS_sql, m_DB);
                        cmd_CMS.Parameters.AddWithValue("@device_id", str);
                        cmd_CMS.Parameters.AddWithValue("@rule_id", " ");
                        cmd_CMS.Parameters.AddWithValue("@trigger_time", AVM600Record.ComputerTime);
                        cmd_CMS.Parameters.AddWithValue("@trigger_name", "AVX960");
                        cmd_CMS.Parameters.AddWithValue("@trigger_action", "Card Reader");
                        cmd_CMS.Parameters.AddWithValue("@is_event", "1");
                        cmd_CMS.Parameters.AddWithValue("@is_motion", "0");
                        cmd_CMS.Parameters.AddWithValue("@trigger_from", "MELBETRA");
                        // The content is a single cardData element built by string concatenation.
                        // It carries the user number, user name, card id, icon path and the record
                        // id found above.
                        cmd_CMS.Parameters.AddWithValue("@source_content", "<cardData><data user_id=\"" + AVM600Record.UserNumber
                            + "\" user_name=\"" + AVM600Record.UserName + "\" card_id=\"" + AVM600Record.UserID + "\" user_icon_path=\"" + iconpath + "\" avm_rec_id=\"" + recid.ToString() + "\"  /></cardData>");
                        cmd_CMS.Parameters.AddWithValue("@is_used", "0");
                        cmd_CMS.ExecuteNonQuery();
                    }

                }



            }
            catch (Exception e)
            {
                DB_Expection = e;
                ErrorLog.WriteErrorLog("SaveToCMS", e);
                b_success = false;
            }
            finally
            {

                m_DB.Close();
            }
            return b_success;
        }
        /// <summary>
        /// 查詢User資訊
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="recoder">記錄</param>
        /// <param name="iconpath">圖片路徑</param>
        /// <returns></returns>
        public bool SelectUserInfo(string id, ref AvAVM600Record recoder, ref string iconpath)
        {
            // Starts true and stays true when no user matches. In that case recoder and iconpath
            // keep whatever values the caller passed in.
            bool b_success = true;
            try
            {
                m_DB.Open();
                String query = "select * from avuserinfo" +
                           " where id=@ID";
                MySqlCommand cmd = new MySqlCommand(query, m_DB);
                cmd.Parameters.AddWithValue("@ID", id);
                cmd.Parameters.AddWithValue("@PicPath", id);
                MySqlDataReader reader;
                reader = cmd.ExecuteReader();
                // Only the first matching row is read. The name, user number and picture path are
                // copied into the caller's record and path.
                if (reader.Read())
                {
                    recoder.UserName = reader.GetString("Name");
                    recoder.UserNumber = reader.GetString("UserNumber");
                    iconpath = reader.GetString("PicPath");
                }
                reader.Close();

            }
            catch (Exception e)
            {
                ErrorLog.WriteErrorLog("SelectUserInfo", e);
                DB_Expection = e;
                b_success = false;

            }
            finally
            {
                m_DB.Close();
            }


            return b_success;
        }
        /// <summary>
        /// 儲存刷卡ID
        /// </summary>
        /// <param name="cardid">卡片ID</param>
        /// <param name="sysdt">系統時間</param>
        /// <param name="action">動作</param>
        /// <returns></returns>
        public bool SaveCardIDFromDevice(string cardid, DateTime sysdt, string action)
        {

            // Stores one card event as card id, system time and action, and returns false only if
            // the insert throws.
            bool b_success = true;
            try
            {
                m_DB.Open();
                String sql = "insert into avcard" +
                        "(CardID, SysDT, Action)" +
                          "values" +
                        "(@CardID, @SysDT, @Action)";
                MySqlCommand cmd = new MySqlCommand(sql, m_DB);
                cmd.Parameters.AddWithValue("@CardID", cardid);
                cmd.Parameters.AddWithValue("@SysDT", sysdt);
                cmd.Parameters.AddWithValue("@Action", action);

                cmd.ExecuteNonQuery();
                b_success = true;

            }
            catch (Exception e)
            {
                ErrorLog.WriteErrorLog("SaveCardIDFromDevice", e);
                DB_Expection = e;
                b_success = false;
            }
            finally
            {
                m_DB.Close();
            }
            return b_success;

        }
        /// <summary>
        /// 讀取相機資訊
        /// </summary>
        /// <param name="list">相機列表</param>
        /// <param name="deviceid">設備ID</param>
        /// <returns></returns>
        public bool LoadCameraInfo(ref List<Camera> list, int deviceid)
        {
            // Builds the camera list for one grouper device. It reads the members of that grouper,
            // drops the self-link, then looks up each member's name.
            bool b_success = true;
            try
            {
                m_DB.Open();
                String query = "select * from privilege_device_relationship " +
                " where device_id_grouper=?device_id_grouper";

                MySqlCommand cmd = new MySqlCommand(query, m_DB);
                cmd.Parameters.AddRange(new MySqlParameter[]{new MySqlParameter("?device_id_grouper",MySqlDbType.VarChar,80)
            {Value=deviceid.ToString()}});
                MySqlDataReader reader = cmd.ExecuteReader();
                // These two lists stay index-aligned, because the names can only be queried after
                // this reader is closed.
                List<int> deviceID = new List<int>();
                List<int> pri = new List<int>();
                int deviceid_selected = 0;
                int priority_selected = 0;
                while (reader.Read())
                {

                    deviceid_selected = reader.GetInt32("device_id_member");
                    // The self-link is excluded by comparing the member id with the grouper id,
                    // not by checking for priority 1.
                    if (deviceid_selected != deviceid)
                    {
                        priority_selected = reader.GetInt32("priority");
                        deviceID.Add(deviceid_selected);
                        pri.Add(priority_selected);
                    }

                }
                reader.Close();


                // One query runs per member. A member id with no privilege_device row is skipped,
                // so the output list can be shorter than deviceID.
                for (int i = 0; i < deviceID.Count; i++)
                {
                    query = "select * from privilege_device " +
                            " where device_id=@device_id";
                    MySqlCommand cmdName = new MySqlCommand(query, m_DB);
                    cmdName.Parameters.AddWithValue("@device_id", deviceID[i]);

                    MySqlDataReader readerName = cmdName.ExecuteReader();

                    if (readerName.Read())
                    {
                        // Each camera gets its name, the priority from its relationship row, and
                        // its device id. Order follows the relationship rows as the server returns
                        // them, since the query has no ORDER BY.
                        Camera c = new Camera(readerName.GetString("device_name"), pri[i], deviceID[i]);

                        // Appended to the caller's list, which is never cleared.
                        list.Add(c);

                    }
                    readerName.Close();
                }
            }
            catch (Exception e)
            {
                DB_Expection = e;
                ErrorLog.WriteErrorLog("LoadCameraInfo", e);
                b_success = false;
            }
            finally
            {
                m_DB.Close();
            }




            return b_success;
        }
        /// <summary>
        /// 讀取相機資訊
        /// </summary>
        /// <param name="list">相機列表</param>
        /// <returns></returns>
        public bool LoadCameraInfo(ref List<Camera> list)
        {
            bool b_success = true;
            try
            {
                m_DB.Open();
                // This query reads every device row, with no filter in SQL.
                String query = "select device_name ,device_group_id,device_id from privilege_device";
                MySqlCommand cmd = new MySqlCommand(query, m_DB);
                MySqlDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    // Rows with group id 25, the value SaveNewDevice writes for RFID devices, are
                    // skipped. Every other device is loaded with priority 0.
                    if (reader.GetInt32("device_group_id")!=25)
                    {
                        string name = reader.GetString("device_name");
                        list.Add(new Camera(name, 0, reader.GetInt32("device_id")));
                    }
                }
                reader.Close();
                // The loop covers the whole list, including any cameras that were already in it
                // when the method was called.
                for (int i = 0; i < list.Count; i++)
                {
                    query = "select * from privilege_device_relationship " +
                        " where device_id_member=@device_id_member";
                    MySqlCommand cmd_device = new MySqlCommand(query, m_DB);
                    cmd_device.Parameters.AddWithValue("@device_id_member", list[i].DeviceID);
                    MySqlDataReader reader_device = cmd_device.ExecuteReader();
                    // If a device is a member in several relationship rows, the last row read sets
                    // its priority. If it is a member of none, the priority stays 0.
                    while (reader_device.Read())
                    {
                        list[i].Priority = reader_device.GetInt32("priority");
                    }
                    reader_device.Close();
                }

            }
            catch (Exception e)
            {
                DB_Expection = e;
                ErrorLog.WriteErrorLog("LoadCameraInfo", e);
                b_success = false;
            }
            finally
            {
                m_DB.Close();
            }




            return b_success;
        }
        /// <summary>
        /// 將相機寫入RFID設備
        /// </summary>
        /// <param name="list">相機列表</param>
        /// <param name="groupid">RFID設備ID</param>
        /// <returns></returns>
        public bool SaveCameraToRFID(List<Camera> list, int groupid)
        {
            // Replaces the full camera set of one RFID device. All of its links are deleted, the
            // priority-1 self-link is written again, and then each camera is added in list order.
            bool b_success = true;
            try
            {
                m_DB.Open();
                // Deleting first means the list passed in becomes the complete new set, and a
                // camera missing from it is unlinked. There is no transaction, so a failure
                // partway through leaves only the links written so far.
                String query = "delete from privilege_device_relationship where device_id_grouper=?device_id_grouper";


                MySqlCommand cmd = new MySqlCommand(query, m_DB);
                cmd.Parameters.AddRange(new MySqlParameter[]{new MySqlParameter("?device_id_grouper", MySqlDbType.VarChar, 255)
                    {Value=groupid.ToString()} });

                cmd.ExecuteNonQuery();


                String query2 = "INSERT INTO privilege_device_relationship " +
                           "(device_id_grouper ,device_id_member ,priority ) " +
                           "VALUES (?device_id_grouper,?device_id_member,?priority)";


                // The self-link is rebuilt so the device keeps the same priority-1 row that
                // SaveNewDevice creates.
                MySqlCommand cmd2 = new MySqlCommand(query2, m_DB);
                cmd2.Parameters.AddRange(new MySqlParameter[]{new MySqlParameter("?device_id_grouper",MySqlDbType.VarChar,80){Value=groupid.ToString()},
                new MySqlParameter("?device_id_member",MySqlDbType.VarChar,80){Value=groupid .ToString()},
                new MySqlParameter("?priority",MySqlDbType.Int32,4){Value=1}});

                cmd2.ExecuteNonQuery();


                // Camera priorities start at 2, above the self-link. For example, a list of three
                // cameras gets priorities 2, 3 and 4 in list order, and an empty list leaves only
                // the self-link.
                int pri = 2;
                foreach (Camera s in list)
                {
                    // A new command is built for each camera and reuses the same insert text. A
                    // camera that appears twice in the list gets two rows.
                    MySqlCommand cmdtemp = new MySqlCommand(query2, m_DB);
                    cmdtemp.Parameters.AddRange(new MySqlParameter[]{ new MySqlParameter("?device_id_grouper",MySqlDbType.VarChar,80){Value=groupid.ToString()},
                    new MySqlParameter("?device_id_member",MySqlDbType.VarChar,80){Value=s.DeviceID.ToString()},
                    new MySqlParameter("?priority",MySqlDbType.Int32,4){Value=pri}});
                    pri++;
                    cmdtemp.ExecuteNonQuery();

                }



            }
            catch (Exception e)
            {

                DB_Expection = e;
                ErrorLog.WriteErrorLog("SaveCameraToRFID", e);
                b_success = false;
            }
            finally
            {
                m_DB.Close();
            }



            return b_success;
        }
        /// <summary>
        /// 更新設備狀態
        /// </summary>
        /// <param name="device">設備</param>
        /// <param name="status">狀態</param>
        /// <returns></returns>
        public bool UpdateDeviceStatus(Device device, String status)
        {
            bool b_success = true;
            try
            {
                m_DB.Open();
                // The table name includes the avm600system schema. Every row with this path is
                // updated, and a path that matches nothing still returns true.
                String query = "update avm600system.privilege_device set device_status=?device_status where device_path=?device_path ";
                MySqlCommand cmd = new MySqlCommand(query, m_DB);
                cmd.Parameters.AddWithValue("?device_status", status);
                cmd.Parameters.AddWithValue("?device_path", device.Address);
                cmd.ExecuteNonQuery();




            }
            catch (Exception e)
            {
                DB_Expection = e;
                ErrorLog.WriteErrorLog("UpdateDeviceStatus", e);

                b_success = false;
            }
            finally
            {
                m_DB.Close();
            }

            return b_success;
        }
        /// <summary>
        /// 更新設備狀態
        /// </summary>
        /// <param name="devicelist">設備列表</param>
        /// <param name="status">狀態</param>
        /// <returns></returns>
        public bool UpdateDeviceStatus(System.Collections.ObjectModel.ObservableCollection<RFID_Device> devicelist, String status)
        {
            // Applies one status to a whole collection, one update per device, all on the same
            // open connection.
            bool b_success = true;
            try
            {
                m_DB.Open();
                
                // An empty collection only opens and closes the connection, then returns true. If
                // an update throws, the loop stops and earlier updates stay applied.
                foreach (Device d in devicelist)
                {
                    String query = "update avm600system.privilege_device set device_status=?device_status where device_path=?device_path ";
                    MySqlCommand cmd = new MySqlCommand(query, m_DB);
                    cmd.Parameters.AddWithValue("?device_status", status);
                    cmd.Parameters.AddWithValue("?device_path", d.Address);
                    cmd.ExecuteNonQuery();

                }



            }
            catch (Exception e)
            {
                DB_Expection = e;
                ErrorLog.WriteErrorLog("UpdateDeviceStatus", e);

                b_success = false;
            }
            finally
            {
                m_DB.Close();
            }

            return b_success;
        }
        /// <summary>
        /// 查詢設備登入資訊
        /// </summary>
        /// <param name="account">帳號</param>
        /// <param name="password">密碼</param>
        /// <param name="ok">是否</param>
        /// <returns></returns>
        public bool SelectAccount(string account, string password, ref bool ok)
        {
            bool b_success = true;
            // ok is cleared before anything runs, so it is false after a database error. The
            // return value reports only whether the query ran.
            ok = false;
            try
            {
                m_DB.Open();
                // Every user with group id 4 is fetched, and the comparison happens in code rather
                // than in SQL.
                String query = "select * from privilege_controller_user " +
                              " where user_group_id =?user_group_id ";
                MySqlCommand cmd = new MySqlCommand(query, m_DB);
                cmd.Parameters.AddRange(new MySqlParameter[]{
                    new MySqlParameter("?user_group_id",MySqlDbType.Int32,11){Value=4}});
                MySqlDataReader reader;
                reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    String id = reader.GetString("clerk_card_id");
                    String psw = reader.GetString("user_password");
                    // Both values must equal exactly, using C# string equality. The first matching
                    // row sets ok and stops the loop. When no row matches, ok stays false while
                    // the method still returns true.
                    if (id == account && psw == password)
                    {
                        ok = true;
                        b_success = true;
                        break;
                    }
                }//End.. While(Read())..

            }
            catch (Exception e)
            {
                DB_Expection = e;
                ErrorLog.WriteErrorLog("SelectAccount", e);
                b_success = false;
            }
            finally
            {
                m_DB.Close();
            }

            return b_success;

        }

        /// <summary>
        /// 更新設備名字
        /// </summary>
        /// <param name="address">設備地址</param>
        /// <param name="name">設備名字</param>
        /// <returns></returns>
        public bool UpdateDeviceName(String address, String name)
        {
            // Renames every row whose device_path equals address. A path that matches nothing
            // still returns true.
            bool b_success = true;
            try
            {
                m_DB.Open();
                
                String query = "update avm600system.privilege_device set device_name=?device_name where device_path=?device_path ";
                MySqlCommand cmd = new MySqlCommand(query, m_DB);
                cmd.Parameters.AddWithValue("?device_name", name);
                cmd.Parameters.AddWithValue("?device_path", address);
                cmd.ExecuteNonQuery();

            }
            catch (Exception e)
            {
                DB_Expection = e;
                ErrorLog.WriteErrorLog("UpdateDeviceName", e);

                b_success = false;
            }
            finally
            {
                m_DB.Close();
            }

            return b_success;
        }
    }


}
