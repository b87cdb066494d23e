using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Ports;
using AVM600.DeivceRelationship;

namespace AVM600.RS232.Command
{
    /// <summary>
    /// 新增一筆Tag
    /// </summary>
    public class RS232Command_NewRFIDTag: RS232Command
    {
        RS232Send m_Send;
        RS232Receive m_Receive;

        /// <summary>
        /// constructor
        /// </summary>
        public RS232Command_NewRFIDTag(bool rs232return = true)
        {
            m_Receive = new RS232Receive();
            m_Send = new RS232Send();
            this.RS232Return = rs232return;
        }

        /// <summary>
        /// Adds one tag (0x03/0x01). TagData must be set first, because it becomes the payload.
        /// </summary>
        public override bool Excute(ref SerialPort rs232)
        {
            m_Send.Cmd = 0x03;
            m_Send.SubCmd = 0x01;
            // The fixed part, 0x3C, is larger than in the other commands, so it presumably covers
            // the tag payload. Here hub and port counts are added separately.
            m_Send.Lenght = (byte)(0x3C + Device.HubList.Count + Device.PortList.Count);
            m_Send.ClassID = 0x01;
            // Level comes from the hub count, not from Device.Level as in the other commands.
            m_Send.Level = (byte)Device.HubList.Count;
            m_Send.DeviceID = int.Parse( Device.DeviceID);
            m_Send.HubList = Device.HubList;
            m_Send.PortList = Device.PortList;
            m_Send.Data.Clear();
            // Data is replaced by a copy of TagData, so the Clear above and anything done
            // later to m_Send.Data leave the caller's list untouched.
            m_Send.Data = new List<byte>(this.TagData);
            m_Send.SetDataToRS232(rs232);

            // Replies other than 0x01/0x01 or 0x01/0x08 are read and ignored, and the loop keeps
            // waiting.
            while (RS232Return  )
            {                
                m_Receive.GetDataFromRS232(rs232);
                if (m_Receive.Cmd == 0x01 && m_Receive.SubCmd == 0x01) // 回應相同cmd and subcmd
                {
                    return true;
                }
                else if (m_Receive.Cmd == 0x01 && m_Receive.SubCmd == 0x08) // 回應相同cmd and subcmd
                {
                    return true;
                }
            }
            return true;
            
        }


        /// <summary>
        /// 記憶體資料
        /// </summary>
        public List<byte> TagData { get; set; }
    }
}
