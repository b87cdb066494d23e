/*
 * Holds one device's identity, addressing, classification and its port and hub byte lists as
 * settable properties, with no behaviour beyond default initialisation.
 */
using System;
using System.Collections.Generic;

namespace AVM600.Equipment
{
    public class Device
    {
        public enum Class_ID 
        {
            RFID = 0x01,
            FloorControl = 0x02,
            CurrentDetect = 0x03,
            SwitchSever = 0x04,
            HUB = 0xEF,
            None = 0XF0
        };

        /// <summary>
        /// Not linked to the Type property, whose auto-backing field is separate, so setting one
        /// leaves the other unchanged.
        /// </summary>
        protected string m_Type;

        /// <summary>
        /// Lists and Name start non-empty-safe, but Type, DeviceID, Address and Map stay null, and
        /// ClassID starts at 0, which is no named Class_ID member.
        /// </summary>
        public Device()
        {
            PortList = new List<byte>();
            HubList = new List<byte>();
            Name = "";
        }

        public string Type 
        {
            get;
            set;
        }
        public string DeviceID
        {
            get;
            set;
        }
        public string Address 
        {
            get;
            set;
        }
        public string Map
        {
            get;
            set;
        }
        public string Name
        {
            get;
            set;
        }
        public Class_ID ClassID
        {
            get;
            set;
        }
        public List<byte> PortList
        {
            get;
            set;
        }
        public List<byte> HubList
        {
            get;
            set;
        }
        public byte Level 
        { 
            get; 
            set;
        }
        /// <summary>
        /// Has no link to the string DeviceID, so the two can disagree.
        /// </summary>
        public int device_id
        {
            get;
            set;
        }
    }
}
