using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using AVM600;
using AVM600.CommandForWeb;
using AVM600.ConstantsAndTypes;
using AVM600.Equipment;
using AVM600.RS232.Command;
using AVM600.RS232.Intance;
using Xunit;

namespace Tests.AVM600
{
    public class RS232Tests : IClassFixture<DeviceStandIn>
    {
        readonly DeviceStandIn m_Dev;
        readonly RS232Invoker m_Invoker;
        readonly RFID_Device m_Reader = new RFID_Device { DeviceID = "1", Level = 1, Address = "1_1_1_2" };

        public RS232Tests(DeviceStandIn dev)
        {
            m_Dev = dev;
            m_Invoker = new RS232Invoker(dev.Port);
            m_Reader.HubList.Add(1);
            m_Reader.PortList.Add(2);
        }

        static AvRFIDTag Tag()
        {
            // 302339704 is 0x12055678, the four ID bytes the tag tests expect. Only Monday and
            // Sunday get hour ranges.
            return new AvRFIDTag { UserID = "302339704", AVMID = "1_1_1_2", MonAuthorityStr = "8~18", TuesAuthorityStr = "", WedAuthorityStr = "",
                ThurAuthorityStr = "", FriAuthorityStr = "", SatAuthorityStr = "", SunAuthorityStr = "0~24", IsIronDoor = true, Password = "1234" };
        }

        [Fact]
        public void Live_IsAnsweredAndFramedWithChecksum()
        {
            Assert.True(m_Invoker.Invoke(new RS232Command_Live(true), false));
            byte[] f = m_Dev.Received(0, 0);
            Assert.Equal(15, f.Length);
            byte sum = (byte)f.Take(14).Sum(b => b);
            Assert.Equal(sum == 0xAA ? (byte)0xAB : sum, f[14]);
        }

        [Fact]
        public void Search_ListsTheReaderAtItsAddress()
        {
            List<RS232Receive> found = new List<RS232Receive>();
            new RS232Command_SearchALLDevice(true).Search(m_Dev.Port, ref found);
            Assert.Equal("1_1_1_2", found.Single().GetAddress());
            Assert.Equal(1, found[0].ClassID);
            // This probe frame carries no entries, so its two data bytes sit at 14 and 15 and read
            // 0 and 1.
            Assert.Equal(new byte[] { 0, 1 }, m_Dev.Received(2, 6).Skip(14).Take(2));
        }

        [Fact]
        public void NewTag_SendsIdHourMasksFlagsAndPin()
        {
            Assert.True(m_Invoker.Invoke(new RS232Command_NewRFIDTag(true) { Device = m_Reader, TagData = RFID_Device.BuildNewTag(Tag()) }));
            // Data starts at 16, after the one-entry header. The expected bytes fit four ID bytes
            // followed by three per weekday from Monday: Monday's 8~18 is 00 FF C0, Tuesday is
            // empty, and Sunday's 0~24 is FF FF FF at offset 22.
            byte[] data = m_Dev.Received(3, 1).Skip(16).Take(45).ToArray();
            Assert.Equal(new byte[] { 0x12, 0x05, 0x56, 0x78, 0x00, 0xFF, 0xC0, 0, 0, 0 }, data.Take(10));
            Assert.Equal(new byte[] { 0xFF, 0xFF, 0xFF }, data.Skip(22).Take(3));
            // From offset 36 come the bytes FF 00 00, then the PIN "1234" left-padded with zeros
            // to six digits.
            Assert.Equal("\xFF\0\0" + "001234", new string(data.Skip(36).Select(b => (char)b).ToArray()));
        }

        [Fact]
        public void DeleteTag_SendsTheId()
        {
            Assert.True(m_Invoker.Invoke(new RS232Command_DeleteRFIDTag(true) { Device = m_Reader, TagID = RFID_Device.BuildDeleteTag("302339704") }));
            Assert.Equal(new byte[] { 0x12, 0x05, 0x56, 0x78 }, m_Dev.Received(3, 2).Skip(16).Take(4));
        }

        [Fact]
        public void PassMode_IsSentAndKeptInTheIniFile()
        {
            // OKOpen goes out as 2 in the first data byte.
            Assert.True(m_Invoker.Invoke(new RS232Command_PassMode(true) { Device = m_Reader, PassMode = RS232Command_PassMode.Mode.OKOpen }));
            Assert.Equal(2, m_Dev.Received(3, 0x0D)[16]);
            try
            {
                // The writes for two addresses interleave. The second write to 9_1_1_3 replaces
                // the first, and an address never written reads back as -1.
                SaveData.WritePassMode("9_1_1_3", RS232Command_PassMode.Mode.Open);
                SaveData.WritePassMode("1_1_1_2", RS232Command_PassMode.Mode.NoOpen);
                SaveData.WritePassMode("9_1_1_3", RS232Command_PassMode.Mode.OKOpen);
                Assert.Equal(3, SaveData.ReadPassMode("1_1_1_2"));
                Assert.Equal(2, SaveData.ReadPassMode("9_1_1_3"));
                Assert.Equal(-1, SaveData.ReadPassMode("2_1_1_1"));
            }
            finally
            {
                // Deleting the file keeps later runs from reading these entries.
                System.IO.File.Delete(SaveData.GetFileName());
            }
        }

        [Fact]
        public void Door_SendsTheAction()
        {
            m_Invoker.Invoke(new RS232Command_ControlDoor(false) { Device = m_Reader, DoorAction = RS232Command_ControlDoor.Action.Open }, false);
            Assert.Equal(1, m_Dev.Received(3, 4)[16]);
        }

        [Fact]
        public void SwipeRecord_DecodesIdTimeAndPassStatus()
        {
            // The time bytes read as decimal digits, so 24 03 15 09 45 30 gives 2024-03-15
            // 09:45:30. The ID 0x12055678 becomes 302339704, padded to ten digits.
            AvAVM600Record r = RFID_Device.GetRecoder(new List<byte> { 0x12, 0x05, 0x56, 0x78, 0x24, 0x03, 0x15, 0x09, 0x45, 0x30, 0x07, 0x01 });
            Assert.Equal("0302339704", r.UserID);
            Assert.Equal(new DateTime(2024, 3, 15, 9, 45, 30), r.RecordTime);
            Assert.Equal(1, r.PassStatus);
        }

        [Fact]
        public void Remoting_WritesAndDeletesATag()
        {
            // Hosts RS232CommandForWeb as a singleton on TCP port 17777 and reaches it through a
            // remoting proxy.
            TcpChannel channel = new TcpChannel(17777);
            ChannelServices.RegisterChannel(channel, false);
            RemotingConfiguration.RegisterWellKnownServiceType(typeof(RS232CommandForWeb), "RemotingTest", WellKnownObjectMode.Singleton);
            // Each handler accepts only the reader's address and sends the matching command. The
            // assertions on web's results expect true from these handlers.
            DelegateWebWriteRFIDTagOrUpdateRFIDTagParas write = tag => tag.AVMID == m_Reader.Address &&
                m_Invoker.Invoke(new RS232Command_NewRFIDTag(true) { Device = m_Reader, TagData = RFID_Device.BuildNewTag(tag) });
            DelegateWebDeleteTagParas delete = (user, device) => device == m_Reader.Address &&
                m_Invoker.Invoke(new RS232Command_DeleteRFIDTag(true) { Device = m_Reader, TagID = RFID_Device.BuildDeleteTag(user) });
            RS232CommandForWeb.EventWebParas_WriteRFIDTag += write;
            RS232CommandForWeb.EventWebParas_DeleteRFIDTag += delete;
            try
            {
                RS232CommandForWeb web = (RS232CommandForWeb)Activator.GetObject(typeof(RS232CommandForWeb), "tcp://127.0.0.1:17777/RemotingTest");
                AvRFIDTag tag = Tag();
                tag.UserID = "255";
                Assert.True(web.WriteRFIDTag(tag));
                // User ID "255" goes out as 00 00 00 FF.
                Assert.Equal(new byte[] { 0, 0, 0, 0xFF }, m_Dev.Received(3, 1).Skip(16).Take(4));
                Assert.True(web.DeleteRFIDTag("255", "1_1_1_2"));
                Assert.Equal(new byte[] { 0, 0, 0, 0xFF }, m_Dev.Received(3, 2).Skip(16).Take(4));
            }
            finally
            {
                // The events are static, so the handlers are detached and the channel is
                // unregistered, which frees port 17777.
                RS232CommandForWeb.EventWebParas_WriteRFIDTag -= write;
                RS232CommandForWeb.EventWebParas_DeleteRFIDTag -= delete;
                ChannelServices.UnregisterChannel(channel);
            }
        }
    }
}
