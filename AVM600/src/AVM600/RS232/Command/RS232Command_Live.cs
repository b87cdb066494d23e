/*
 * Builds, sends and parses framed serial-port messages, and wraps them in command objects.
 * RS232Send lays out a frame from its properties and writes it in one call, and RS232Receive reads
 * one frame byte by byte and splits it back into the same fields. Each RS232Command subclass fills
 * an RS232Send, sends it, and while RS232Return is true keeps reading frames with its own
 * RS232Receive until a reply with the expected command and subcommand arrives. A frame is 0xAA,
 * length, level, hub/port byte pairs, class ID, device ID, seven time bytes, command, subcommand,
 * data and a one-byte checksum.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using AVM600.Equipment;

namespace AVM600.RS232.Command
{
    public class RS232Send
    {
        public RS232Send()
        {
            HubList = new List<byte>();
            PortList = new List<byte>();
            Data = new List<byte>();
        }
        /// <summary>
        /// Lenght must be the full frame size: 15 plus two bytes per hub/port pair plus the data
        /// count, e.g. one pair and one data byte give 18. If Lenght is too small, indexing past
        /// the array throws, and the exception is logged and false returned before anything is
        /// written.
        /// </summary>
        public bool SetDataToRS232(SerialPort rs232)
        {
            bool result = true;
            try
            {
                byte[] date = new byte[Lenght];
                int Count = 0;
                date[Count++] = 0xAA;
                // The length byte counts the whole frame, including the 0xAA marker and the
                // checksum.
                date[Count++] = (byte)date.Length;
                date[Count++] = (byte)Level;
                // Hubs and ports are written as interleaved pairs, so PortList is indexed in step
                // with HubList and needs at least as many entries.
                for (int i = 0; i < HubList.Count; i++)
                {
                    date[Count++] = HubList[i];
                    date[Count++] = PortList[i];
                }
                date[Count++] = (byte)ClassID;
                date[Count++] = (byte)DeviceID;

                DateTime nowtime = DateTime.Now;
                // Each decimal time field is written so its digits read the same in hex, e.g.
                // minute 45 becomes "45", parsed as 0x45; only the last two digits of the year are
                // sent.
                date[Count++] = Convert.ToByte(nowtime.Year.ToString().Substring(2), 16);
                date[Count++] = Convert.ToByte(nowtime.Month.ToString(), 16);
                date[Count++] = Convert.ToByte(nowtime.Day.ToString(), 16);
                byte weektemp = 0;
                // Weekday is numbered Monday 1 through Sunday 7 by comparing the DayOfWeek name.
                switch (nowtime.DayOfWeek.ToString())
                {
                    case "Monday": weektemp = 1; break;
                    case "Tuesday": weektemp = 2; break;
                    case "Wednesday": weektemp = 3; break;
                    case "Thursday": weektemp = 4; break;
                    case "Friday": weektemp = 5; break;
                    case "Saturday": weektemp = 6; break;
                    case "Sunday": weektemp = 7; break;

                    default: break;
                }
                
                date[Count++] = weektemp;
                date[Count++] = Convert.ToByte(nowtime.Hour.ToString(), 16);
                date[Count++] = Convert.ToByte(nowtime.Minute.ToString(), 16);
                date[Count++] = Convert.ToByte(nowtime.Second.ToString(), 16);
                
                date[Count++] = Cmd;
                date[Count++] = SubCmd;
                for (int i = 0; i < Data.Count; i++)
                    date[Count++] = Data[i];
                // The checksum slot is zeroed so the sum below starts from 0.
                date[Count++] = 0x00;
                // The checksum is the byte sum of every preceding byte, wrapping modulo 256, e.g.
                // a total of 0x1AA leaves 0xAA.
                for (int j = 0; j < (date.Length - 1); j++)
                    date[date.Length - 1] += date[j];
                // Turns a 0xAA checksum into 0xAB, so the last byte never equals the start marker.
                if (date[date.Length - 1] == 0xaa)
                    date[date.Length - 1] = 0xab;
                rs232.Write(date, 0, date.Length);
                date = null;
            }
            catch (Exception ex)
            {
                result = false;
                ErrorLog.WriteErrorLog("SetDataToRS232", ex);
            }
            return result;
        }

        public byte Cmd { set; get; }
        public byte SubCmd { set; get; }
        public List<byte> Data { set; get; }
        public int Lenght { set; get; }
        public int Level { set; get; }
        public int ClassID { set; get; }
        public int DeviceID { set; get; }
        public List<byte> PortList { set; get; }
        public List<byte> HubList { set; get; }

    }

    public class RS232Receive
    {
        public RS232Receive()
        {

        }
        /// <summary>
        /// Blocks on the port until a frame is read. If the first byte is not 0xAA, only that byte
        /// is consumed and false is returned, leaving the earlier field values in place.
        /// </summary>
        public bool GetDataFromRS232(SerialPort rs232)
        {
            bool result = false;
            byte[] date = null;
            try
            {
                if (rs232.ReadByte() == 0xaa) //比較是否為0xaa
                {
                    // The received length byte is the total frame size, so the loop below reads
                    // length minus 2 more bytes after the marker and the length.
                    date = new byte[rs232.ReadByte()];
                    if (date.Length < 1)
                        result = false;

                    date[0] = 0xaa;
                    date[1] = (byte)date.Length;
                    for (int i = 2; i < date.Length; i++)//讀找spp回傳訊息
                        date[i] = (byte)rs232.ReadByte();
                    Leght = date[1];
                    Level = date[2];
                    // Each level adds one hub byte and one port byte after the level byte.
                    int LevelCount = Level * 2;
                    if (date.Length - LevelCount < 14)
                        result = false;
                    HubList = new List<byte>();
                    PortList = new List<byte>();
                    // Starting at byte 3, even offsets are hubs and odd offsets are ports, e.g.
                    // with Level 2, bytes 3 and 5 are hubs and bytes 4 and 6 are ports.
                    for (int i = 0; i < LevelCount; i++)
                    {
                        if ((i % 2) == 0)
                            HubList.Add(date[i + 3]);
                        else
                            PortList.Add(date[i + 3]);
                    }
                    ClassID = date[3 + LevelCount];
                    DeviceID = date[4 + LevelCount];
                    // Reverses the send-side encoding: 0x45 prints as "45" in hex and parses as
                    // decimal 45. Byte 8 plus LevelCount, the weekday, is skipped.
                    int tempRtcyear = Convert.ToInt32(date[5 + LevelCount].ToString("X2"));
                    int tempRtcmonth = Convert.ToInt32(date[6 + LevelCount].ToString("X2"));
                    int tempRtcday = Convert.ToInt32(date[7 + LevelCount].ToString("X2"));
                    int tempRtchour = Convert.ToInt32(date[9 + LevelCount].ToString("X2"));
                    int tempRtcminute = Convert.ToInt32(date[10 + LevelCount].ToString("X2"));
                    int tempRtcsecond = Convert.ToInt32(date[11 + LevelCount].ToString("X2"));
                    Cmd = date[12 + LevelCount];
                    SubCmd = date[13 + LevelCount];
                    // Data lies between the subcommand and the final checksum, e.g. Level 1 and
                    // length 18 give 18 - 1 - 16 = 1 data byte at index 16.
                    int DataLength = date.Length - 1 - (14+LevelCount);
                    Data = new List<byte>();
                    if (DataLength > 0)
                    {
                        for (int i = 0; i < DataLength; i++)
                            Data.Add(date[(14 + LevelCount) + i]);
                    }
                    result = true;
                }
            }
            catch (IndexOutOfRangeException ex)
            {
                // A frame shorter than its fields needs ends up here; the raw bytes read so far
                // are logged.
                ErrorLog.WriteErrorLog(date, ex);
                result = false;
            }
            catch (TimeoutException ex)
            {
                // A read timeout is recorded and rethrown, so a command's waiting loop ends with
                // this exception rather than looping forever on a silent port.
                ErrorMessage = ex.Message;
                result = false;
                throw ex;
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                result = false;
                ErrorLog.WriteErrorLog("GetDataFromRS232", ex);
            }
            finally
            {
                date = null;
            }
            return result;

        }
        /// <summary>
        /// Joins device ID, level, all hubs and then all ports with underscores, e.g. DeviceID 5,
        /// Level 2, hubs [1,3], ports [2,4] give "5_2_1_3_2_4".
        /// </summary>
        public string GetAddress()
        {
            string address = "";

            address = address + DeviceID + "_" + Level;
            foreach (byte n in HubList)
            {
                address = address + "_" + n;
            }
            foreach (byte n in PortList)
            {
                address = address + "_" + n;
            }
            return address;
        }
        public int Level { set; get; }
        public int ClassID { set; get; }
        public int DeviceID { set; get; }
        public byte Cmd { set; get; }
        public byte SubCmd { set; get; }
        public byte Leght { set; get; }
        public List<byte> Data { set; get; }
        public List<byte> PortList { set; get; }
        public List<byte> HubList { set; get; }
        public string ErrorMessage { set; get; }

    }

    public class RS232Command
    {
        //用來拆除device發一次訊號後，會取回裝置每個區塊段所執行結果的回傳值
        //涉兩種情境，一為此指令無法有回傳值，如after live：裝置是發送人裝置自己也無法接收得到
        //A發給B，當A執行命令，B無傳值回來給A，A送出命令給A後結束
        //另一情境為送要求A裝置索取資訊後，要等到A裝置傳完值還
        //的拆除動作，在data

        public bool RS232Return { get; set; }
        /// <summary>
        /// PassMode and ControlDoor read Device in Excute, so it must be set before Excute is
        /// called on them.
        /// </summary>
        public Device Device { get; set; }
        /// <summary>
        /// The base command does no I/O and reports success.
        /// </summary>
        public virtual bool Excute(ref SerialPort rs232)
        {
            return true;
        }
    }

    public class RS232Command_Live : RS232Command
    {
        /// <summary>
        /// By default this command only sends and does not wait for a reply.
        /// </summary>
        public RS232Command_Live(bool rs232return = false)
            : base()
        {
            m_Receive = new RS232Receive();
            m_Send = new RS232Send();
            RS232Return = rs232return;
        }
        public override bool Excute(ref SerialPort rs232)
        {

            // 15 is the frame with no hub/port pairs and no data; the level, class, device,
            // command and subcommand are left at their defaults of zero.
            m_Send.Lenght = 15;

            if (!m_Send.SetDataToRS232(rs232))
                return false;
            // When waiting, frames other than command 0x01 with subcommand 0x06 are dropped; the
            // loop ends only on that reply or on an exception from the read.
            while (RS232Return)//執行拆除動作
            {
                m_Receive.GetDataFromRS232(rs232);
                if (m_Receive.Cmd == 0x01 && m_Receive.SubCmd == 0x06)
                    return true;
            }
            return true;
        }
        RS232Send m_Send;
        RS232Receive m_Receive;
    }

    public class RS232Command_PassMode : RS232Command
    {
        public enum Mode
        {
            Open = 0x01,
            OKOpen = 0x02,
            NoOpen = 0x03
        }
        /// <summary>
        /// By default this command waits for a reply, and the mode starts as NoOpen.
        /// </summary>
        public RS232Command_PassMode(bool rs232return = true):base()
        {
            m_Receive = new RS232Receive();
            m_Send = new RS232Send();
            RS232Return = rs232return;
            PassMode = Mode.NoOpen;
        }
        public override bool Excute(ref SerialPort rs232)
        {
            m_Send.Cmd = 0x03;
            m_Send.SubCmd = 0x0d;

            // 16 is the 15-byte base plus one data byte, and each hub and each port adds one byte.
            m_Send.Lenght = 16 + Device.HubList.Count + Device.PortList.Count;
            m_Send.ClassID = 1;
            m_Send.Level = Device.Level;
            // int.Parse throws on a non-numeric DeviceID, and nothing here catches it.
            m_Send.DeviceID = int.Parse(Device.DeviceID);
            // The device's own list objects are assigned, not copies.
            m_Send.HubList = Device.HubList;
            m_Send.PortList = Device.PortList;

            // Cleared first so repeated Excute calls on the same object still send exactly one
            // data byte, the mode.
            m_Send.Data.Clear();
            m_Send.Data.Add((byte)PassMode);

            m_Send.SetDataToRS232(rs232);
            while (RS232Return)//執行拆除動作
            {
                m_Receive.GetDataFromRS232(rs232);
                // Reading continues until a reply with command 0x01 and subcommand 0x0F arrives.
                if (m_Receive.Cmd == 0x01 && m_Receive.SubCmd == 0x0f)
                    return true;
            }
            return true;
        }
        public Mode PassMode { set; get; }
        RS232Send m_Send;
        RS232Receive m_Receive;
    }

    public class RS232Command_ControlDoor : RS232Command
    {
        public enum Action
        {
            Open = 0x01,
            Close = 0x02,
            AlwaysOpen = 0x03
        }
        public RS232Command_ControlDoor(bool rs232return = true)
            : base()
        {
            // The door action starts as Close until the caller sets DoorAction.
            this.DoorAction = Action.Close;
            m_Receive = new RS232Receive();
            m_Send = new RS232Send();
            RS232Return = rs232return;
        }
        public override bool Excute(ref SerialPort rs232)
        {

            m_Send.Cmd = 0x03;
            m_Send.SubCmd = 0x04;

            m_Send.Lenght = 16 + Device.HubList.Count + Device.PortList.Count;
            m_Send.ClassID = 1;
            m_Send.Level = Device.Level;
            m_Send.DeviceID = int.Parse(Device.DeviceID);
            m_Send.HubList = Device.HubList;
            m_Send.PortList = Device.PortList;

            m_Send.Data.Clear();
            m_Send.Data.Add((byte)DoorAction);

            m_Send.SetDataToRS232(rs232);
            while (RS232Return)//執行拆除動作
            {
                m_Receive.GetDataFromRS232(rs232);
                // A 0x01/0x04 reply means success; 0x05/0x01 frames are skipped and reading goes
                // on; any other frame ends with false.
                if (m_Receive.Cmd == 0x01 && m_Receive.SubCmd == 0x04)
                    return true;
                else if (m_Receive.Cmd != 0x05 || m_Receive.SubCmd != 0x01)
                    return false;
            }
            return true;
        }
        public Action DoorAction { set; get; }
        RS232Send m_Send;
        RS232Receive m_Receive;
    }

}
