/*
 * Places a window at the screen's top-left corner, spanning the primary screen's width.
 */
using System.Windows;
using System.Windows.Controls;

namespace OnlineVideo
{
    /// <summary>
    /// Interaction logic for wndOverTop.xaml
    /// </summary>
    public partial class wndOverTop : Window
    {
        public wndOverTop()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WindowStartupLocation = WindowStartupLocation.Manual;
            this.Left = 0;
            this.Top = 0;
 
            // Height is the App's _rcCenter.Y divided by _thisDpiHeightFactor, for example 600 /
            // 1.5 = 400.
            this.Height = (System.Windows.Application.Current as App)._rcCenter.Y / (System.Windows.Application.Current as App)._thisDpiHeightFactor;
            this.Width = SystemParameters.PrimaryScreenWidth; 
        }

    }
}
