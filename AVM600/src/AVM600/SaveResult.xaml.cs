/*
 * Shows a save outcome: a fixed OK or NG banner or a caller's message, and for errors a collapsed
 * expander holding the exception's message and stack trace. Setting a result makes the control
 * visible; its button hides it again and raises the direct routed event OKResult. In between,
 * m_OnlyOne makes later results ignored, so the first one shown stays on screen.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AVM600
{
	/// <summary>
	/// SaveResult.xaml の相互作用ロジック
	/// </summary>
	public partial class SaveResult : UserControl
	{
        /// <summary>
        /// Set by either SetMode call and cleared only by Button_Click.
        /// </summary>
        private bool m_OnlyOne = false;

        public SaveResult()
		{
			this.InitializeComponent();
		}

        public event RoutedEventHandler OKResult
        {
            add
            {
                this.AddHandler(OKResultEvent, value);
            }
            remove
            {
                this.RemoveHandler(OKResultEvent, value);
            }
        }

        /// <summary>
        /// Direct routing raises OKResult only on this control, so handlers must be attached to it
        /// rather than to a parent.
        /// </summary>
        private static readonly RoutedEvent OKResultEvent =
            EventManager.RegisterRoutedEvent(
            "OKResult", RoutingStrategy.Direct, typeof(RoutedEventHandler),
            typeof(SaveResult));

        // ハンドラを呼び出すだけのメソッド
        private void RaiseOKResult()
        {
            // ルーティングイベントを作成して発生させます
            RoutedEventArgs newEventArgs =
                new RoutedEventArgs(SaveResult.OKResultEvent, this);
            this.RaiseEvent(newEventArgs);
        }
        public void SetMode_OK(string msg = "")
        {
            if (m_OnlyOne == false)
            {
                if (string.IsNullOrEmpty(msg))
                {
                    textblock_result.Text = "     Save OK     ";
                }
                else
                {
                    textblock_result.Text = msg;
                }
                expander_errmsg.Visibility = Visibility.Collapsed;
                this.Visibility = Visibility.Visible;
            }
            // Set even when nothing changed, so an OK arriving after an error leaves the error
            // showing.
            m_OnlyOne = true;
        }
        public void SetMode_Error(Exception ee, string msg = "")
        {
            // A null exception returns before m_OnlyOne is set, so it neither shows nor blocks a
            // later result.
            if (ee == null) return;
            textbox_errmsg.ScrollToHome();
            //２回続けてショーさせない
            if (m_OnlyOne == false)
            {
                if (string.IsNullOrEmpty(msg))
                {
                    textblock_result.Text = "     Save NG     ";
                }
                else
                {
                    textblock_result.Text = msg;
                }
                expander_errmsg.IsExpanded = false;
                expander_errmsg.Visibility = Visibility.Visible;
                textbox_errmsg.Text = "Message : " + ee.Message + "\r\nContent : \r\n" + ee.StackTrace;
                this.Visibility = Visibility.Visible;
            }
            m_OnlyOne = true;
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            m_OnlyOne = false;
            // ハンドラを呼び出します
            this.Visibility = Visibility.Collapsed;
            RaiseOKResult();
        }

        private void textbox_errmsg_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only the arrow keys reach the text box; every other key is marked handled, so the
            // error text can be scrolled but not edited.
            switch (e.Key)
            {
                case Key.Left:
                    break;
                case Key.Up:
                    break;
                case Key.Right:
                    break;
                case Key.Down:
                    break;

                default:
                    e.Handled = true;
                    break;
            }
        }

        private void textbox_errmsg_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }
    }
}
