/*
 * Draws a horizontal connection line that turns green when OK and red with two cross marks when
 * not. The bindable OKStatus property calls SetOK from its change callback, and SetOK can also be
 * called directly without changing OKStatus.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AVM600UserControl
{
    /// <summary>
    /// DeviceStatusMap_LineH.xaml 的交互逻辑
    /// </summary>
    public partial class DeviceStatusMap_LineH : UserControl
    {
        /// <summary>
        /// Registered without a default, so the value starts false. Setting false on a fresh
        /// control is no change, so the callback does not run and the XAML look stays.
        /// </summary>
        private static readonly DependencyProperty OKStatusProperty;
        public bool OKStatus
        {
            get { return (bool)GetValue(OKStatusProperty); }
            set { SetValue(OKStatusProperty, value); }
        }

        static DeviceStatusMap_LineH()
        {
            OKStatusProperty = DependencyProperty.Register("OKStatus", typeof(bool), typeof(DeviceStatusMap_LineH),
                new FrameworkPropertyMetadata
                {
                    PropertyChangedCallback = new PropertyChangedCallback(OKStatusPropertyChange)
                });
        }

        private static void OKStatusPropertyChange(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            DeviceStatusMap_LineH o = (DeviceStatusMap_LineH)obj;
            bool s = (bool)args.NewValue;
            o.SetOK(s); 
         }


        public DeviceStatusMap_LineH()
        {
            InitializeComponent();
        }
       
        /// <summary>
        /// True gives a green stroke with both crosses hidden; false gives a red stroke with both
        /// crosses shown.
        /// </summary>
        public void SetOK(bool ok)
        {
            if (ok)
            {
                path_line.Stroke = Brushes.Green;
                line_cross1.Visibility = System.Windows.Visibility.Hidden;
                line_cross2.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                path_line.Stroke = Brushes.Red;
                line_cross1.Visibility = System.Windows.Visibility.Visible;
                line_cross2.Visibility = System.Windows.Visibility.Visible;
            }
        }
    }
}
