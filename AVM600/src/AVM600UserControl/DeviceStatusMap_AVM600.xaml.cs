using System.Windows;
using System.Windows.Controls;

namespace AVM600UserControl
{
    /// <summary>
    /// DeviceStatusMap.xaml の相互作用ロジック
    /// </summary>
    public partial class DeviceStatusMap_AVM600 : UserControl
    {
        /// <summary>
        /// Shows the hub slot (AVM600Dtatus) that is its DataContext: the reader's name, and
        /// "Online" while it is online; nothing while no reader exists there.
        /// </summary>
        public DeviceStatusMap_AVM600()
        {
            InitializeComponent();
        }
    }
}
