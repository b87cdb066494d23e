/*
 * Sends a frame with no data, command 0x03 and subcommand 0x07, to the inherited Device's hub and
 * port path. When RS232Return is set, it waits for a reply that ends the exchange. An unexpected
 * reply never causes a false result: the loop keeps reading, so the call returns true either on a
 * matching reply or at once when RS232Return is false.
 */
using System;
using System.Linq;
using System.IO.Ports;

namespace AVM600.RS232.Command
{
    /// <summary>
    /// 清除一個Sensor下所有Tag
    /// </summary>
    public class RS232Command_ClearAllTag : RS232Command
    {
        RS232Send m_Send;
        RS232Receive m_Receive;

        /// <summary>
        /// constructor
        /// </summary>
        public RS232Command_ClearAllTag(bool rs232return = true)
        {
            m_Receive = new RS232Receive();
            m_Send = new RS232Send();
            this.RS232Return = rs232return;
        }

        public override bool Excute(ref SerialPort rs232)
        {
            m_Send.Cmd = 0x03;
            m_Send.SubCmd = 0x07;
            // With no data bytes, the length is 0x0F plus the hub count twice. With 2 hubs that
            // gives 15 + 2 + 2 = 19.
            m_Send.Lenght = (byte)(0x0F + Device.HubList.Count + Device.HubList.Count);
            m_Send.ClassID = 0x01;
            m_Send.Level = Device.Level;
            m_Send.DeviceID = int.Parse( Device.DeviceID);
            m_Send.HubList = Device.HubList;
            m_Send.PortList = Device.PortList;
            m_Send.SetDataToRS232(rs232);

            try
            {
                // Replies other than the three handled below are ignored, and reading simply
                // continues.
                while (RS232Return)
                {
                    m_Receive.GetDataFromRS232(rs232);
                    if (m_Receive.Cmd == 0x01 && m_Receive.SubCmd == 0x07) // 回應相同cmd and subcmd
                    {
                        return true;
                    }
                    else if (m_Receive.Cmd == 0x01 && m_Receive.SubCmd == 0x09) // 回應相同cmd and subcmd
                    {
                        return true;
                    }
                    else if (m_Receive.Cmd == 0x05 && m_Receive.SubCmd == 0x01) // 回應伺服器下載中請稍後
                    {
                        // A 0x05/0x01 reply raises the read timeout to 10 seconds for the reads
                        // that follow.
                        rs232.ReadTimeout = 10000;
                    }
                }
            }
            finally
            {
                // Runs on every exit, including a return from inside the loop or an exception from
                // a read, so the port always goes back to a 500 ms timeout.
                rs232.ReadTimeout = 500;
            }
                return true;

        }


    }
}
