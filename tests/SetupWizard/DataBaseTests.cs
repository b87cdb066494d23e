/*
 * Tests DataBase's save, load, model-lookup and layout methods against the live schema. Each test
 * instance snapshots nvr 2's nvr_setting row and camera mapping and inserts product group 923.
 * Save records every camera it writes, and Dispose deletes those cameras and the group, then
 * writes the snapshot back. Rows and Sql run raw parameterized SQL on their own connections, to
 * prepare data and to check what DataBase stored. One test also queries a local camera server and
 * feeds the reply to GetModelName.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CameraStandIn;
using MySql.Data.MySqlClient;
using SetupWizard;
using Xunit;

namespace Tests.Wizard
{
    // On the live avm600system database (run-tests.sh services); the rows made here are removed
    // again, and nvr 2's layout is put back as it was.
    [Collection("avm600system")]
    public class DataBaseTests : IDisposable
    {
        private const string Conn = "server=127.0.0.1;uid=root;pwd=YOUR_DB_PASSWORD;database=AVM600System;AutoEnlist=false";
        private readonly DataBase db = new DataBase(Conn);
        private readonly List<CameraData> saved = new List<CameraData>();
        /// <summary>
        /// Snapshots taken before each test so that Dispose can put nvr 2 back.
        /// </summary>
        private readonly List<string> setting, mapping;

        public DataBaseTests()
        {
            // Packs the three columns into one '|'-joined string; IFNULL keeps a NULL play_args
            // from making the whole CONCAT NULL, so such a value is restored as an empty string.
            setting = Rows("SELECT CONCAT(play_path, '|', IFNULL(play_args, ''), '|', display_channels) FROM nvr_setting WHERE nvr_id = '2'");
            // Ordered by rowid so that the re-insert in Dispose keeps the original order.
            mapping = Rows("SELECT device_id FROM nvr_camera_mapping WHERE nvr_id = '2' ORDER BY rowid");
            Sql("INSERT INTO privilege_device_group (device_group_id, device_group_name, device_group_info, device_group_path, pre_alarm_path,"
                + " normal_live_path, trigger_info_path, is_NVR, remote_fr) VALUES (923, 'WZ023NVR', 'Wizard NVR', 'wz', '/pre', '/live', '/trig', 1, 10)");
        }

        public void Dispose()
        {
            foreach (CameraData c in saved) db.DeleteDevice(c);
            Sql("DELETE FROM privilege_device_group WHERE device_group_id = 923");
            // Single throws unless nvr 2 has exactly one setting row.
            string[] s = setting.Single().Split('|');
            Sql("UPDATE nvr_setting SET play_path = ?p0, play_args = ?p1, display_channels = ?p2 WHERE nvr_id = '2'", s[0], s[1], s[2]);
            // Clears the layout the tests wrote before the saved mapping rows are inserted again.
            db.DeleteLayout("2");
            foreach (string id in mapping) Sql("INSERT INTO nvr_camera_mapping (nvr_id, device_id) VALUES ('2', ?p0)", id);
        }

        /// <summary>
        /// Reuses Rows and drops its result; for statements that return no rows, the reader is
        /// simply empty.
        /// </summary>
        private static void Sql(string sql, params object[] args)
        {
            Rows(sql, args);
        }

        private static List<string> Rows(string sql, params object[] args)
        {
            var list = new List<string>();
            using (var c = new MySqlConnection(Conn))
            {
                c.Open();
                var cmd = new MySqlCommand(sql, c);
                // Binds the args in order to ?p0, ?p1, and so on in the SQL text.
                for (int i = 0; i < args.Length; i++) cmd.Parameters.AddWithValue("?p" + i, args[i]);
                using (var r = cmd.ExecuteReader())
                    while (r.Read()) list.Add(r.GetString(0));
            }
            return list;
        }

        private CameraData Save(string name, string ch, string group = "9")
        {
            var cam = new CameraData { DeviceName = name, IP = "10.23.0.5", Port = "8023", Mac = "00:23:00:00:00:01" };
            cam.CameraDB.SourceCh = cam.CameraDB.ScaledSourceCh = ch;
            cam.CameraDB.Groupid = group;
            Assert.True(db.SaveDevice(cam));
            saved.Add(cam);
            return cam;
        }

        private List<CameraData> LoadOurs()
        {
            List<CameraData> list;
            // If loading fails, the exception that DataBase kept becomes the assertion message.
            Assert.True(db.LoadAllCamera(out list), db.DB_Expection?.ToString());
            return list.Where(c => c.IP == "10.23.0.5").ToList();
        }

        [Fact]
        public void SavedNvrChannelsLoadBackAsOneTreeWithTheCh0RowAsParent()
        {
            // The /ch1 child is saved before its /ch0 parent, so the tree must choose the parent
            // by channel and not by save order; the second SaveDevice updates the parent's
            // password.
            Save("nvr_1", "/ch1", "923");
            CameraData parent = Save("nvr", "/ch0", "923");
            parent.Password = "secret";
            Assert.True(db.SaveDevice(parent));

            var tree = new CameraGroup(LoadOurs(), new LocaLization());

            Assert.Equal(parent.CameraDB.Deviceid, tree.CameraDB.Deviceid);
            // ModelName comes from device_group_info of group 923.
            Assert.Equal(new[] { "nvr", "secret", "8023", "00:23:00:00:00:01", "Wizard NVR" },
                new[] { tree.DeviceName, tree.Password, tree.Port, tree.Mac, tree.ModelName });
            Assert.True(tree.IsGroupDevice);
            Assert.Equal("nvr_1", tree.List.Single().DeviceName);
            Assert.True(tree.List[0].IsChild);
        }

        [Fact]
        public void GetModelNameTakesTheGroupOfAKnownProductAndRefusesAnUnknownOne()
        {
            // A new ManualDevice camera starts in group 9, as the unknown-product case below
            // shows.
            var cam = new CameraGroup(new ManualDevice());
            Assert.True(db.GetModelName("WZ023NVR", ref cam));
            // Copied from group 923: SourceCh from normal_live_path, ScaledSourceCh from
            // pre_alarm_path, TriggerInfoCh from trigger_info_path, and GroupPath from
            // device_group_path.
            Assert.Equal(new[] { "923", "1", "True", "/live", "/pre", "/trig", "wz" }, new[] { cam.CameraDB.Groupid,
                cam.CameraDB.FlagEnabled, cam.CameraDB.IsNVR, cam.CameraDB.SourceCh, cam.CameraDB.ScaledSourceCh, cam.CameraDB.TriggerInfoCh, cam.CameraDB.GroupPath });
            CameraDefaultSetting setting;
            Assert.True(db.GetCameraDefaultSetting("923", out setting));
            Assert.Equal("10", setting.Remote_fr);

            var other = new CameraGroup(new ManualDevice());
            Assert.False(db.GetModelName("NO-SUCH-PRODUCT", ref other));
            Assert.Equal("9", other.CameraDB.Groupid);
        }

        [Fact]
        public void GetModelOfAHandAddedCameraSavesItWithTheStreamPathsOfItsModel()
        {
            // the steps of the wizard's m_ThreadeGeModel_DoWork for an IP camera (group IPCAM100 of the schema)
            var temp = new CameraGroup(new ManualDevice { IP = "127.0.0.1", Password = "pw" });
            using (var camera = new CameraServer("admin", "pw"))
            {
                camera.Start();
                camera.Settings["Product-ID-Minor"] = "IPCAM100";
                temp.Port = camera.Port.ToString();
                string pid, mac;
                int channels;
                new CGIFunction().GetModel(temp.IP, temp.Port, temp.Account, temp.Password, out pid, out mac, out channels);
                // Blanking the channels lets GetModelName fill them in from the model's group.
                temp.CameraDB.SourceCh = temp.CameraDB.ScaledSourceCh = "";
                Assert.True(db.GetModelName(pid, ref temp));
                // Saved as a single camera rather than as a group.
                temp.IsGroupDevice = false;
                Assert.True(db.SaveDevice(temp));
                saved.Add(temp);
            }
            Assert.Equal(new[] { "live/h264|live/mpeg4" },
                Rows("SELECT CONCAT(SourceCh, '|', ScaledSourceCh) FROM avmediaserver WHERE DeviceId = ?p0", temp.CameraDB.Deviceid));
        }

        /// <summary>
        /// Builds n blocks and fills the first ones from cams in order; a null in cams, or a
        /// position past its end, leaves an empty block. For example, Blocks(4, null, a) gives
        /// empty, a, empty, empty.
        /// </summary>
        private static LayoutContent Blocks(int n, params CameraData[] cams)
        {
            var layout = new LayoutContent();
            for (int i = 0; i < n; i++) layout.List.Add(new BlockData { Cameradata = i < cams.Length ? cams[i] : null });
            return layout;
        }

        [Fact]
        public void SavedLayoutsLoadBackInBlockOrder()
        {
            CameraData a = Save("a", "/ch0"), b = Save("b", "/ch1");
            Assert.True(db.DeleteLayout("2"));
            Assert.True(db.SaveLayout(new List<LayoutContent> { Blocks(4, null, a), Blocks(1, b) }, "2"));

            string layout;
            List<string> ids;
            Assert.True(db.GetLayout(out layout, out ids));
            // The block count of each layout, joined by commas.
            Assert.Equal("4,1", layout);
            // Empty blocks are stored as "0", in block order across both layouts.
            Assert.Equal(new[] { "0", a.CameraDB.Deviceid, "0", "0", b.CameraDB.Deviceid }, ids);
            // display_channels 5 matches the 4 + 1 blocks that were saved.
            Assert.Equal(new[] { "1,0|5" }, Rows("SELECT CONCAT(play_args, '|', display_channels) FROM nvr_setting WHERE nvr_id = '2'"));
        }

        [Fact]
        public void DeletingADeviceFreesItsBlockAndTheLayoutSavedAfterKeepsOneRowPerBlock()
        {
            CameraData a = Save("a", "/ch0");
            var group = new CameraGroup(new List<CameraData> { a }, new LocaLization());
            var layout = new LayOut { LayoutCount = 1 };
            layout.LayoutContentList.Add(Blocks(4, a));
            db.DeleteLayout("2");
            db.SaveLayout(layout.LayoutContentList, "2");

            // the single-device delete of the wizard: DeleteDevice, free the cells, SaveLayout
            Assert.True(db.DeleteDevice(a));
            string path;
            List<string> ids;
            db.GetLayout(out path, out ids);
            // DeleteDevice alone already zeroes the device's block in the stored layout.
            Assert.Equal(new[] { "0", "0", "0", "0" }, ids);
            // Frees the device's cells in the in-memory layout; LayoutCount drops from 1 to 0, as
            // checked below.
            layout.DeleteDeivce(new List<CameraGroup> { group });
            Assert.True(db.SaveLayout(layout.LayoutContentList, "2"));

            db.GetLayout(out path, out ids);
            // Saving the freed layout keeps four rows, one per block, instead of dropping the
            // empty ones.
            Assert.Equal(new[] { "0", "0", "0", "0" }, ids);
            Assert.Equal(0, layout.LayoutCount);
            Assert.Empty(LoadOurs());
            // Deleting the device also removed its group relationship rows.
            Assert.Empty(Rows("SELECT device_id_member FROM privilege_device_relationship WHERE device_id_grouper = ?p0", a.CameraDB.Deviceid));
        }
    }
}
