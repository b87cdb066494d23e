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
        /// The layout is an empty Grid, so this control draws nothing.
        /// </summary>
        public DeviceStatusMap_AVM600()
        {
            InitializeComponent();
        }
    }
}
