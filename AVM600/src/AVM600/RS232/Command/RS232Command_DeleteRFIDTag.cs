/*
 * Sends one frame, command 0x03 and subcommand 0x02, carrying TagID as its data to the inherited
 * Device's hub and port path. It then reads replies until one is 0x01/0x02 or 0x01/0x09. TagID
 * must be set before Excute. The wait loop ignores RS232Return and any other reply, so the call
 * either returns true after a matching reply or leaves through an exception from a read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Ports;
using AVM600.DeivceRelationship;

namespace AVM600.RS232.Command
{
    /// <summary>
    /// 刪除一筆Tag
    /// </summary>
    public class RS232Command_DeleteRFIDTag: RS232Command
    {
        RS232Send m_Send;
        RS232Receive m_Receive;

        /// <summary>
        /// constructor
        /// </summary>
        public RS232Command_DeleteRFIDTag(bool rs232return = true)
        {
            m_Receive = new RS232Receive();
            m_Send = new RS232Send();
            this.RS232Return = rs232return;
        }

        public override bool Excute(ref SerialPort rs232)
        {
            m_Send.Cmd = 0x03;
            m_Send.SubCmd = 0x02;
            // Hubs and ports are each counted once on top of 0x13. With 2 hubs and 2 ports the
            // length is 19 + 2 + 2 = 23.
            m_Send.Lenght = (byte)(0x13 + Device.HubList.Count + Device.PortList.Count);
            m_Send.ClassID = 0x01;
            m_Send.Level = (byte)Device.Level;
            // A non-numeric DeviceID makes int.Parse throw before the frame is sent.
            m_Send.DeviceID = int.Parse( Device.DeviceID);
            m_Send.HubList = Device.HubList;
            m_Send.PortList = Device.PortList; 
            m_Send.Data = TagID;
            m_Send.SetDataToRS232(rs232);
            
            while (true)
            {
                m_Receive.GetDataFromRS232(rs232);
                if (m_Receive.Cmd == 0x01 && m_Receive.SubCmd == 0x02) // 回應相同cmd and subcmd
                {
                    break;
                }
                else if (m_Receive.Cmd == 0x01 && m_Receive.SubCmd == 0x09) // 回應相同cmd and subcmd
                {
                    break;
                }
            }

            // Both ending replies give the same true result.
            return true;
        }


        /// <summary>
        /// ID
        /// </summary>
        public List<byte> TagID { get; set; }
    }
}
