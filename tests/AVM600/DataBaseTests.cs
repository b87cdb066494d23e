/*
 * Integration tests for AVM600_DataBase against a live MariaDB. Each test registers a card reader
 * at an address starting "77_", calls one or more database methods, then checks the result in one
 * of two ways: by loading the readers back through the class itself, or by querying tables
 * directly through Sql. xUnit builds a new instance for every test, so Dispose runs after each
 * one. It deletes the rows the tests create, found by the 77 prefix, the Cam77 camera names and
 * card ID 0000000077.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AVM600;
using AVM600.DataBase;
using AVM600.DeivceRelationship;
using AVM600.Equipment;
using MySql.Data.MySqlClient;
using Xunit;

namespace Tests.AVM600
{
    // Needs MariaDB with db/avm600system.sql loaded (run-tests.sh services). Rows use reader
    // addresses under DeviceID 77 and are removed afterwards.
    public class DataBaseTests : IDisposable
    {
        /// <summary>
        /// The class under test and the Sql helper both connect with this string, so the raw
        /// queries see the rows the class wrote.
        /// </summary>
        const string Conn = "server=127.0.0.1;uid=root;pwd=YOUR_DB_PASSWORD;database=AVM600System;AutoEnlist=false";
        readonly AVM600_DataBase m_DB = new AVM600_DataBase(Conn);

        static object Sql(string sql, params object[] args)
        {
            using (MySqlConnection c = new MySqlConnection(Conn))
            {
                c.Open();
                MySqlCommand cmd = new MySqlCommand(sql, c);
                for (int i = 0; i < args.Length; i++) cmd.Parameters.AddWithValue("@p" + i, args[i]);
                return cmd.ExecuteScalar();
            }
        }

        RFID_Device Register(string address, ref int id)
        {
            // The first underscore-separated part becomes DeviceID, so "77_1_3_4" registers under
            // DeviceID "77". SaveNewDevice writes the new privilege_device id into id.
            string[] p = address.Split('_');
            RFID_Device d = new RFID_Device { Type = "RFID", Name = "Door " + address, Address = address, DeviceID = p[0], Level = 1, Status = "Card Reader Online" };
            Assert.True(m_DB.SaveNewDevice(d, ref id));
            return d;
        }

        RFID_Device Loaded(string address)
        {
            // SingleOrDefault gives null once the address is gone, which the delete test relies
            // on, and throws if two readers share an address.
            List<RFID_Device> all = new List<RFID_Device>();
            Assert.True(m_DB.LoadAvM600Info(ref all));
            return all.SingleOrDefault(r => r.Address == address);
        }

        public void Dispose()
        {
            // The links go first because the join finds them through their privilege_device rows,
            // which the next statement deletes. In '77\_%' the backslash escapes LIKE's underscore
            // wildcard, so only paths that begin with the literal "77_" match.
            Sql("delete r from privilege_device_relationship r join privilege_device d on d.device_id in (r.device_id_grouper, r.device_id_member) where d.device_path like '77\\_%' or d.device_name like 'Cam77%'");
            Sql("delete from privilege_device where device_path like '77\\_%' or device_name like 'Cam77%'");
            Sql("delete from trigger_data where source_content like '%card_id=\"0000000077\"%'");
            Sql("delete from avavm600record where UserID = '0000000077'; delete from avuserinfo where id = '0000000077'; delete from avcard where CardID = '0000000077'");
        }

        [Fact]
        public void Login_ChecksCardIdAndPasswordOfGroup4()
        {
            bool ok = false;
            // SelectAccount's return value reports that the query ran; whether the credentials
            // matched comes back in ok. A wrong password therefore still returns true, with ok
            // false.
            Assert.True(m_DB.SelectAccount("admin", "admin", ref ok));
            Assert.True(ok);
            Assert.True(m_DB.SelectAccount("admin", "wrong", ref ok));
            Assert.False(ok);
        }

        [Fact]
        public void Register_StoresTheReaderWithASelfLink()
        {
            int id = 0;
            Register("77_1_3_4", ref id);
            RFID_Device r = Loaded("77_1_3_4");
            // Level, hub and port are read back from the address: "77_1_3_4" loads as DeviceID
            // "77", Level 1, HubList[0] 3 and PortList[0] 4.
            Assert.Equal(new object[] { id, "77", (byte)1, (byte)3, (byte)4, "Door 77_1_3_4" }, new object[] { r.device_id, r.DeviceID, r.Level, r.HubList[0], r.PortList[0], r.Name });
            Assert.Equal(25, Convert.ToInt32(Sql("select device_group_id from privilege_device where device_id = @p0", id)));
            // Registration also writes a relationship row in which the reader is both grouper and
            // member, at priority 1.
            Assert.Equal(1, Convert.ToInt32(Sql("select priority from privilege_device_relationship where device_id_grouper = @p0 and device_id_member = @p0", id)));
        }

        [Fact]
        public void RenameAndStatus_UpdateTheRowAtTheAddress()
        {
            int id = 0;
            RFID_Device d = Register("77_1_3_5", ref id);
            Assert.True(m_DB.UpdateDeviceName("77_1_3_5", "Back door"));
            Assert.True(m_DB.UpdateDeviceStatus(d, "Card Reader Offline"));
            Assert.Equal("Back door", Loaded("77_1_3_5").Name);
            Assert.Equal("Card Reader Offline", Sql("select device_status from privilege_device where device_id = @p0", id));
        }

        [Fact]
        public void Delete_RemovesTheReaderAndItsLinks()
        {
            int id = 0;
            RFID_Device d = Register("77_1_3_6", ref id);
            Assert.True(m_DB.DeleteDevice(d));
            Assert.Null(Loaded("77_1_3_6"));
            Assert.Equal(0L, Sql("select count(*) from privilege_device_relationship where device_id_grouper = @p0", id));
        }

        int Camera(string name)
        {
            // A bare privilege_device row in group 9 serves as a camera. Its Cam77 name lets
            // Dispose remove it and lets the next query find its generated id.
            Sql("insert into privilege_device (device_name, device_group_id) values (@p0, 9)", name);
            return Convert.ToInt32(Sql("select device_id from privilege_device where device_name = @p0", name));
        }

        [Fact]
        public void CameraLinks_AreSavedInOrderAndLoadedBack()
        {
            int id = 0;
            Register("77_1_3_7", ref id);
            int a = Camera("Cam77a"), b = Camera("Cam77b");
            Assert.True(m_DB.SaveCameraToRFID(new List<Camera> { new Camera("Cam77b", 0, b), new Camera("Cam77a", 0, a) }, id));
            List<Camera> linked = new List<Camera>();
            Assert.True(m_DB.LoadCameraInfo(ref linked, id));
            // Priorities follow the saved list order and start after the reader's own self-link at
            // 1: b, saved first, gets 2 and a gets 3.
            Assert.Equal(new[] { "Cam77b:2", "Cam77a:3" }, linked.OrderBy(c => c.Priority).Select(c => c.Name + ":" + c.Priority));
            List<Camera> all = new List<Camera>();
            // Without a reader id, LoadCameraInfo lists every camera with its priority, and the
            // reader itself is not among them.
            Assert.True(m_DB.LoadCameraInfo(ref all));
            Assert.Equal(3, all.Single(c => c.DeviceID == a).Priority);
            Assert.DoesNotContain(all, c => c.DeviceID == id);
        }

        [Fact]
        public void Swipe_IsRecordedAndTriggersEachLinkedCamera()
        {
            int id = 0;
            Register("77_1_3_8", ref id);
            int cam = Camera("Cam77c");
            m_DB.SaveCameraToRFID(new List<Camera> { new Camera("Cam77c", 0, cam) }, id);
            Sql("insert into avuserinfo (id, Name, UserNumber, PicPath) values ('0000000077', 'Ann', 'E-7', 'ann.jpg')");
            AvAVM600Record rec = new AvAVM600Record { UserID = "0000000077", RecordTime = new DateTime(2024, 3, 15, 9, 45, 30), AVM600ID = "77",
                Address = "1_3_8", ComputerTime = DateTime.Now, PassStatus = 1, Type = Device.Class_ID.RFID };
            string icon = "";
            // SelectUserInfo fills the record's user fields from avuserinfo and returns the
            // picture path in icon.
            Assert.True(m_DB.SelectUserInfo(rec.UserID, ref rec, ref icon));
            Assert.True(m_DB.SaveRecord(rec));
            Assert.True(m_DB.SaveToCMS(rec, icon));
            object sysId = Sql("select SysId from avavm600record where UserID = '0000000077' and UserName = 'Ann' and PassStatus = 1");
            // The expected trigger row shows the field mapping: user_id holds UserNumber "E-7" and
            // card_id holds the record's UserID. avm_rec_id holds the SysId of the row SaveRecord
            // wrote, which is why the test calls SaveRecord before SaveToCMS.
            Assert.Equal("<cardData><data user_id=\"E-7\" user_name=\"Ann\" card_id=\"0000000077\" user_icon_path=\"ann.jpg\" avm_rec_id=\"" + sysId + "\"  /></cardData>",
                Sql("select source_content from trigger_data where device_id = @p0 and trigger_name = 'AVX960' and trigger_action = 'Card Reader' and is_used = 0", cam));
        }

        [Fact]
        public void CardId_IsCapturedForEnrolment()
        {
            Assert.True(m_DB.SaveCardIDFromDevice("0000000077", DateTime.Now, "2"));
            // The action string "2" is stored as the number 2 in avcard.Action.
            Assert.Equal(2, Convert.ToInt32(Sql("select Action from avcard where CardID = '0000000077'")));
        }
    }
}
