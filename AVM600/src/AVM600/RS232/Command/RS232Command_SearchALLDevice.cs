/*
 * Enumerates devices over the serial port in two phases. First it sends a 0x01/0x00 frame with
 * zero level, class and device ID, and waits for 0x05/0x01 and then 0x01/0x8A. Then it sends one
 * 0x02/0x06 request per index, starting at 0, appending each 0x03/0x01 reply to the caller's list
 * until a 0x03/0x07 reply ends the search. Excute does no I/O and returns true, so the search only
 * happens when Search is called directly.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;

namespace AVM600.RS232.Command
{
    /// <summary>
    /// search all device command
    /// </summary>
    public class RS232Command_SearchALLDevice : RS232Command
    {

        public RS232Command_SearchALLDevice(bool rs232return = true)
        {
            this.RS232Return = rs232return;
        }

        /// <summary>
        /// 搜尋
        /// </summary>
        /// <param name="rs232"></param>
        /// <returns></returns>
        public bool Search(SerialPort rs232, ref List<RS232Receive> list)
        {
            // bflag is never cleared, so a completed search returns true. Failures reach the
            // caller as the rethrown exception instead.
            bool bflag = true;

            try
            {
                //取得Setup List
                RS232Send send = new RS232Send();
                send.Lenght = 0x0F;
                send.Level = 0x00;
                send.ClassID = 0x00;
                send.DeviceID = 0x00;
                send.Cmd = 0x01;
                send.SubCmd = 0x00;
                send.SetDataToRS232(rs232);

                RS232Receive receive = new RS232Receive();
                // Replies are discarded until one has both Cmd 0x05 and SubCmd 0x01.
                while (!(receive.Cmd == 0x05) || !(receive.SubCmd == 0x01))
                {
                    receive.GetDataFromRS232(rs232);
                }


                // The index loop starts only after 0x01/0x8A arrives. Any replies in between are
                // discarded.
                while (!((receive.Cmd == 0x01) && (receive.SubCmd == 0x8A)))
                {
                    receive.GetDataFromRS232(rs232);
                }


                receive.Cmd = receive.SubCmd = 0x00;
                int vIndex = 0;
                while (true)
                {
                    // A new RS232Receive is made for each index because list keeps a reference to
                    // every 0x03/0x01 reply. Reusing one object would make all entries the same.
                    receive = new RS232Receive();
                    send.Data.Clear();
                    // 0x11 is the 0x0F base length plus the two index bytes.
                    send.Lenght = 0x11;
                    send.Level = 0x00;
                    send.ClassID = 0x00;
                    send.DeviceID = 0x00;
                    send.Cmd = 0x02;
                    send.SubCmd = 0x06;
                    // The index is sent high byte first: 300 becomes 0x01 (300 / 256) followed by
                    // 0x2C (300 % 256).
                    send.Data.Add((byte)(vIndex / 256));
                    send.Data.Add((byte)(vIndex % 256));
                    send.SetDataToRS232(rs232);
                    receive.GetDataFromRS232(rs232);
                    if (receive.Cmd == 0x03 && receive.SubCmd == 0x01)
                    {
                        list.Add(receive);
                    }
                    else if (receive.Cmd == 0x03 && receive.SubCmd == 0x07)
                    {
                        //finish
                        break;
                    }
                    // The index advances after any reply other than 0x03/0x07, so an unrecognised
                    // reply skips that index without adding anything to the list.
                    vIndex++;
                }
            }
            catch (Exception ex)
            {
                // The error is logged and rethrown, so the caller sees the failure while list
                // keeps whatever was added before it.
                ErrorLog.WriteErrorLog(ex);
                throw ex;
            }
            return bflag;
        }
        
        public override bool Excute(ref SerialPort rs232)
        {
            return true;
        }
    }
}
