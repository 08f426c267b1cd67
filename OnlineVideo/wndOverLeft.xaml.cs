/*
 * Covers the primary screen's full height from its left edge up to App._rcCenter.X, converted to
 * device-independent units.
 */
using System.Windows;
using System.Windows.Controls;

namespace OnlineVideo
{
    public partial class wndOverLeft : Window
    {
        public wndOverLeft()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
            this.Left = 0;
            this.Top = 0;
            this.Height = SystemParameters.PrimaryScreenHeight ;
            // Dividing by the DPI factor MainWindow stored turns the pixel value into units, e.g.
            // 1536 at factor 1.5 gives a width of 1024.
            this.Width = (Application.Current as App)._rcCenter.X / (Application.Current as App)._thisDpiWidthFactor;
        }
    }
}
