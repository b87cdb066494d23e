/*
 * Sends one frame with command 0x04 and subcommand 0x01 to the hub and port path of the inherited
 * Device, carrying ReturnCommand and ReturnSubCommand as its two data bytes. When RS232Return is
 * set, it then reads replies until one settles the result. Both return properties must be set
 * before Excute, because they are written into the frame.
 */
using System;
using System.Linq;
using System.IO.Ports;

namespace AVM600.RS232.Command
{
    /// <summary>
    /// ack command
    /// </summary>
    public class RS232Command_Ack : RS232Command
    {
        RS232Send m_Send;
        RS232Receive m_Receive;

        /// <summary>
        /// constructor 
        /// </summary>
        public RS232Command_Ack(bool rs232return = true)
        {
            m_Receive = new RS232Receive();
            m_Send = new RS232Send();
            this.RS232Return = rs232return;
        }

        /// <summary>
        /// command exceute
        /// </summary>
        /// <param name="rs232"></param>
        /// <returns></returns>
        public override bool Excute(ref SerialPort rs232)
        {

            m_Send.Cmd = 0x04;
            m_Send.SubCmd = 0x01;
            // The length is 0x0F plus the two data bytes plus the hub count, added twice. With 3
            // hubs that gives 15 + 2 + 3 + 3 = 23.
            m_Send.Lenght = (byte)(0x0F + 2 + Device.HubList.Count + Device.HubList.Count);
            m_Send.ClassID = 0x01;
            m_Send.Level = Device.Level;
            // DeviceID is held as text and must parse as an integer. Otherwise int.Parse throws
            // before anything is sent.
            m_Send.DeviceID = int.Parse( Device.DeviceID);
            m_Send.HubList = Device.HubList;
            m_Send.PortList = Device.PortList; 
            // Data is cleared first because m_Send is reused across calls and would otherwise
            // still hold the previous two bytes.
            m_Send.Data.Clear();
            m_Send.Data.Add(this.ReturnCommand);
            m_Send.Data.Add(this.ReturnSubCommand);
            m_Send.SetDataToRS232(rs232);            
            // Replies 0x01/0x07 and 0x01/0x09 return true, 0x05/0x01 keeps waiting for another
            // reply, and any other reply returns false.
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
                else if (m_Receive.Cmd == 0x05 && m_Receive.SubCmd==0x01) // 回應伺服器下載中
                {
                }
                else 
                {
                    return false;
                }
            }
            // Reached when RS232Return is false, because every exit from the loop is a return.
            // Only this path sets the read timeout to 500.
            rs232.ReadTimeout = 500;
            return true;
        }

        /// <summary>
        /// 需清楚哪一個命令 
        /// </summary>
        public byte ReturnCommand { get; set; }

        /// <summary>
        /// 需清楚哪一個子命令 
        /// </summary>
        public byte ReturnSubCommand { get; set; }
    }



}
