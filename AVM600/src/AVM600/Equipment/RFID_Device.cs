/*
 * Converts byte frames exchanged with an RFID access-control device to and from application
 * objects, and exposes the device's link state for data binding. GetRecoder and GetIDFromAVM600
 * decode incoming bytes: a four-byte user ID rendered as a ten-digit decimal string, followed in a
 * record by six date and time bytes and a pass-status byte. BuildNewTag encodes a tag as the ID
 * bytes, seven daily hour masks produced by GetDayOK, zero padding, three flag bytes and the
 * password characters, while BuildDeleteTag emits only the ID bytes. The Status and RS232Err
 * properties raise PropertyChanged through Update whenever they are assigned.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Data.Odbc;
using AVM600.Commands;
using System.ComponentModel;
using AVM600.ConstantsAndTypes;
using System.IO.Ports;

namespace AVM600.Equipment
{
    public class RFID_Device : Device, INotifyPropertyChanged
    {
        public static AvAVM600Record GetRecoder(List<byte> data)
        {
            // Bytes are joined as hex with the most significant first, so 00 00 30 39 gives
            // "00003039", which becomes 12345 and then "0000012345".
            string userid = data[0].ToString("X2") + data[1].ToString("X2") + data[2].ToString("X2") + data[3].ToString("X2");
            userid = Convert.ToInt32(userid, 16).ToString("0000000000");

            // Each byte is printed as hex and then parsed as decimal, so 0x59 reads as 59; a byte
            // with a hex digit A–F throws FormatException.
            int year = Convert.ToInt32(data[4].ToString("X"),10) + 2000;
            int mouth = Convert.ToInt32(data[5].ToString("X"),10);
            int day = Convert.ToInt32(data[6].ToString("X"),10);
            int hour = Convert.ToInt32(data[7].ToString("X"),10);
            int minute = Convert.ToInt32(data[8].ToString("X"),10);
            int second = Convert.ToInt32(data[9].ToString("X"),10);

            // An impossible value such as month 0 or hour 25 makes this constructor throw
            // ArgumentOutOfRangeException.
            DateTime time = new DateTime(year, mouth, day, hour, minute, second);

            byte areaid = data[10];
            byte passstatus = data[11];

            AvAVM600Record record = new AvAVM600Record();
            record.UserID = userid;
            record.RecordTime = time;
            record.PassStatus = passstatus;

            return record;
        }
        public static string GetIDFromAVM600(List<byte> data)
        {
            string userid = data[0].ToString("X2") + data[1].ToString("X2") + data[2].ToString("X2") + data[3].ToString("X2");
            userid = Convert.ToInt32(userid, 16).ToString("0000000000");
            return userid;
        }

        /// <summary>
        /// With a six-character password the frame is 45 bytes: 4 ID bytes, 21 hour-mask bytes (3
        /// per day, Monday through Sunday), 11 zero bytes, 3 flag bytes and 6 password bytes.
        /// </summary>
        public static List<byte> BuildNewTag(AvRFIDTag tag)
        {
            List<byte> data = new List<byte>();
            // UserID is read as decimal, and its hex form is left-padded to eight digits and split
            // most significant first, so "12345" gives 00 00 30 39, matching the layout
            // GetIDFromAVM600 reads back.
            int id = Convert.ToInt32(tag.UserID);
            string uidstr = id.ToString("X");
            while (uidstr.Length < 8)
            {
                uidstr = uidstr.Insert(0, "0");
            }

            data.Add(Convert.ToByte(uidstr.Substring(0, 2), 16));
            data.Add(Convert.ToByte(uidstr.Substring(2, 2), 16));
            data.Add(Convert.ToByte(uidstr.Substring(4, 2), 16));
            data.Add(Convert.ToByte(uidstr.Substring(6, 2), 16));

            string authStr = "";

            // Each 24-character mask is cut into three 8-bit binary bytes, and hour 0 lands in the
            // top bit of the first byte, so "0~8" gives FF 00 00.
            authStr = GetDayOK(tag.MonAuthorityStr);
            data.Add(Convert.ToByte(authStr.Substring(0, 8), 2));
            data.Add(Convert.ToByte(authStr.Substring(8, 8), 2));
            data.Add(Convert.ToByte(authStr.Substring(16, 8), 2));

            authStr = GetDayOK(tag.TuesAuthorityStr);
            data.Add(Convert.ToByte(authStr.Substring(0, 8), 2));
            data.Add(Convert.ToByte(authStr.Substring(8, 8), 2));
            data.Add(Convert.ToByte(authStr.Substring(16, 8), 2));

            authStr = GetDayOK(tag.WedAuthorityStr);
            data.Add(Convert.ToByte(authStr.Substring(0, 8), 2));
            data.Add(Convert.ToByte(authStr.Substring(8, 8), 2));
            data.Add(Convert.ToByte(authStr.Substring(16, 8), 2));

            authStr = GetDayOK(tag.ThurAuthorityStr);
            data.Add(Convert.ToByte(authStr.Substring(0, 8), 2));
            data.Add(Convert.ToByte(authStr.Substring(8, 8), 2));
            data.Add(Convert.ToByte(authStr.Substring(16, 8), 2));

            authStr = GetDayOK(tag.FriAuthorityStr);
            data.Add(Convert.ToByte(authStr.Substring(0, 8), 2));
            data.Add(Convert.ToByte(authStr.Substring(8, 8), 2));
            data.Add(Convert.ToByte(authStr.Substring(16, 8), 2));

            authStr = GetDayOK(tag.SatAuthorityStr);
            data.Add(Convert.ToByte(authStr.Substring(0, 8), 2));
            data.Add(Convert.ToByte(authStr.Substring(8, 8), 2));
            data.Add(Convert.ToByte(authStr.Substring(16, 8), 2));

            authStr = GetDayOK(tag.SunAuthorityStr);
            data.Add(Convert.ToByte(authStr.Substring(0, 8), 2));
            data.Add(Convert.ToByte(authStr.Substring(8, 8), 2));
            data.Add(Convert.ToByte(authStr.Substring(16, 8), 2));

            // The two loops together add 11 zero bytes between the weekly masks and the flags.
            for (int i = 0; i < 8; i++)
            {
                data.Add(0x00);
            }
            for (int i = 0; i < 3; i++)
            {
                data.Add(0x00);
            }

            data.Add(tag.IsIronDoor ? (byte)0xFF : (byte)0x00);
            data.Add(tag.IsLight1 ? (byte)0xFF : (byte)0x00);
            data.Add(tag.IsLight2 ? (byte)0xFF : (byte)0x00);
            // Padding is written back into tag.Password, so the caller's tag changes; a password
            // longer than six characters is not cut and makes the frame longer.
            while (tag.Password.Length < 6)
            {
                tag.Password = tag.Password.Insert(0, "0");
            }

            char[] password = tag.Password.ToCharArray();

            for (int i = 0; i < password.Length; i++)
            {
                // Casting keeps only the low 8 bits of each character, so digit '1' is sent as
                // 0x31.
                data.Add((byte)password[i]);
            }

            return data;
        }

        /// <summary>
        /// Turns "begin~end" into 24 characters with '1' for hours begin through end-1, so "8~18"
        /// gives eight '0', ten '1' and six '0'. Text that does not split into exactly two parts
        /// yields all zeros, and begin &gt;= end also leaves every hour '0'. A non-numeric part
        /// throws FormatException, and a range reaching below 0 or past 24 throws
        /// ArgumentOutOfRangeException from the list indexer.
        /// </summary>
        public static string GetDayOK(string str)
        {
            //check if is valid
            string timestr = str;
            string[] time = timestr.Split('~');
            if (time.Length != 2)
            {
                return "000000000000000000000000";
            }

            List<string> list = new List<string>();

            for (int i = 0; i < 24; i++)
            {
                list.Add("0");
            }
            int begin = int.Parse(time[0]);
            int end = int.Parse(time[1]);
            for (int i = begin; i < end; i++)
            {
                list[i] = "1";
            }
            string temp = "";
            for (int i = 0; i < 24; i++)
            {
                temp += list[i];
            }
            return temp;
        }

        public static List<byte> BuildDeleteTag(string userid)
        {
            List<byte> data = new List<byte>();
            int id = Convert.ToInt32(userid);
            string uidstr = id.ToString("X");
            while (uidstr.Length < 8)
            {
                uidstr = uidstr.Insert(0, "0");
            }

            data.Add(Convert.ToByte(uidstr.Substring(0, 2), 16));
            data.Add(Convert.ToByte(uidstr.Substring(2, 2), 16));
            data.Add(Convert.ToByte(uidstr.Substring(4, 2), 16));
            data.Add(Convert.ToByte(uidstr.Substring(6, 2), 16));

            return data;
        }

        /// <summary>
        /// Assigning the field directly sets the error flag without raising PropertyChanged.
        /// </summary>
        public RFID_Device()
        {
            this.m_RS232Err = true;
        }

        private string m_Status;
        /// <summary>
        /// Every assignment raises the notification, even when the value is unchanged.
        /// </summary>
        public string Status
        {
            get
            {
                return m_Status;
            }
            set
            {
                m_Status = value;
                Update("Status");
            }
        }


        private bool m_RS232Err;
        public bool RS232Err
        {
            get { return m_RS232Err; }
            set { m_RS232Err = value; Update("RS232Err"); }
        }



        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The names passed in must match the property names exactly for bindings to refresh.
        /// </summary>
        private void Update(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
