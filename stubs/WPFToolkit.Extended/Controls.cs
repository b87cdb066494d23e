// Stand-in for the Extended WPF Toolkit 1.x (WPFToolkit.Extended, not served), compile only:
// the ChildWindow and BusyIndicator that 023 (SetupWizard) places in its XAML.
using System.Windows;
using System.Windows.Controls;

namespace Microsoft.Windows.Controls
{
    public class ChildWindow : ContentControl
    {
        public ChildWindow()
        {
            Visibility = Visibility.Collapsed;
        }

        public string Caption { get; set; }

        public void Show()
        {
            Visibility = Visibility.Visible;
        }

        public void Close()
        {
            Visibility = Visibility.Collapsed;
        }
    }

    public class BusyIndicator : ContentControl
    {
    }
}
