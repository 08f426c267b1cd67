/*
 * Prompt window with one line of text and a Back button; it is hidden rather than closed, so the
 * same instance can be shown again.
 */
using System.Windows;

namespace OnlineVideo
{
    /// <summary>
    /// wndTimelimit.xaml 的交互逻辑
    /// </summary>
    public partial class wndTimelimit : Window
    {
        public wndTimelimit()
        {
            InitializeComponent();
        }

        public void MyShow(string strPrompt)
        {
            // The prompt text is set before the window is shown.
            txtPrompt.Text = strPrompt;
            Show();
        }

        /// <summary>
        /// 点击 返回 键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btBack_Click(object sender, RoutedEventArgs e)
        {
            // Hide keeps the window reusable, because a closed WPF window cannot be shown again.
            Hide();
        }

        private void Window_Closed(object sender, System.EventArgs e)
        {

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
