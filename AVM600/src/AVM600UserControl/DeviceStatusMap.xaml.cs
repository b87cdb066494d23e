using System.Collections.Generic;
using System.Windows.Controls;

namespace AVM600UserControl
{
    /// <summary>
    /// The status map: PC, line, AVH100 RS232 adapter, line, then one DeviceStatusMap_Hub per hub
    /// number, each with eight reader ports.
    /// </summary>
    public partial class DeviceStatusMap : UserControl
    {
        private Dictionary<string, DeviceStatusMap_Hub> m_Hubs = new Dictionary<string, DeviceStatusMap_Hub>();

        public DeviceStatusMap()
        {
            InitializeComponent();
        }

        /// <summary>
        /// address is "DeviceID_Level_Hub_Port"; the reader takes port slot 1 to 8 of its hub.
        /// </summary>
        public void SetAVM600(string address, bool exist, bool online, string name)
        {
            string[] part = address.Split('_');
            DeviceStatusMap_Hub hub;
            if (!m_Hubs.TryGetValue(part[2], out hub))
            {
                hub = new DeviceStatusMap_Hub();
                m_Hubs.Add(part[2], hub);
                panel_hub.Children.Add(hub);
            }
            int port = int.Parse(part[3]);
            if (port < 1 || port > 8)
                return;
            AVM600Dtatus slot = hub.AVM600Data[port - 1];
            slot.Name = name;
            slot.Exist = exist;
            slot.Online = online;
            ((DeviceStatusMap_LineH)hub.FindName("connect_" + port)).SetOK(online || !exist);
        }

        public void SetAVH100(bool err, string msg)
        {
            line_avh100.SetErr(err);
            textblock_avh100.Text = err ? "AVH100 " + msg : "AVH100";
        }

        public void SetAdapter(bool err)
        {
            line_adapter.SetErr(err);
        }
    }
}
