/*
 * Draws a line for the device status map that SetErr switches between two looks: red with two
 * cross marks for an error, green with the marks hidden otherwise.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AVM600UserControl
{
    public partial class DeviceStatusMap_LineV : UserControl
    {
        public DeviceStatusMap_LineV()
        {
            this.InitializeComponent();
        }

        public void SetErr(bool err)
        {
            if (err)
            {
                path_line.Stroke = Brushes.Red;
                line_cross1.Visibility = Visibility.Visible;
                line_cross2.Visibility = Visibility.Visible;
            }
            else
            {
                path_line.Stroke = Brushes.Green;
                // Collapsed, so the cross marks take no layout space when there is no error.
                line_cross1.Visibility = Visibility.Collapsed;
                line_cross2.Visibility = Visibility.Collapsed;
            }
        }
    }
}
