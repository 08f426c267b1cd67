/*
 * Places a window over the full primary-screen height, from the App's _rcCenter right edge divided
 * by _thisDpiWidthFactor across to the screen's right side.
 */
using System.Windows;

namespace OnlineVideo
{
    /// <summary>
    /// wndOverRight.xaml 的交互逻辑
    /// </summary>
    public partial class wndOverRight : Window
    {
        public wndOverRight()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WindowStartupLocation = WindowStartupLocation.Manual;

            Left = (Application.Current as App)._rcCenter.Right / (Application.Current as App)._thisDpiWidthFactor;
            Top = 0;
            Height = SystemParameters.PrimaryScreenHeight;
            Width = SystemParameters.PrimaryScreenWidth - Left;
        }
    }
}
