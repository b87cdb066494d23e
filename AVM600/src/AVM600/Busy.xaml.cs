/*
 * Shows a "please wait" indicator. Begin sets the message, starts the storyboard taken from the
 * control's resources and shows the control. End stops the storyboard and collapses the control.
 */
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace AVM600
{
    /// <summary>
    /// Interaction logic for Busy.xaml
    /// </summary>
    public partial class Busy : System.Windows.Controls.UserControl
    {
        Storyboard m_Story;
        public Busy()
        {
            this.InitializeComponent();
            // FindResource throws if no resource keyed "SB" is found, so construction fails
            // without it.
            m_Story = (Storyboard)this.FindResource("SB");
        }

        public void Begin(string name = "")
        {
            // With the default empty name this reads "Please Wait ...".
            textblock_message.Text = "Please Wait " + name + "...";
            m_Story.Begin();
            this.Visibility = System.Windows.Visibility.Visible;
        }
        public void End()
        {
            m_Story.Stop();
            this.Visibility = System.Windows.Visibility.Collapsed;
        }
    }
}
