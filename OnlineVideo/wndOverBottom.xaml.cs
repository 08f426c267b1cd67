/*
 * Covers the full width of the primary screen from the bottom of App._rcCenter down to the
 * screen's bottom edge, placed when it loads.
 */
namespace OnlineVideo
{
    using System.Windows;
    using System.Windows.Threading;

	public partial class wndOverBottom : Window
	{
        public wndOverBottom()
		{
			// Required to initialize variables
			InitializeComponent();
		}

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WindowStartupLocation = WindowStartupLocation.Manual;
            Left = 0;
            // _rcCenter is divided by the DPI height factor to turn it into window units.
            Top = ((App)Application.Current)._rcCenter.Bottom / ((App)Application.Current)._thisDpiHeightFactor;
            Height = SystemParameters.PrimaryScreenHeight - Top;
            Width = SystemParameters.PrimaryScreenWidth;
        }
	}
}
