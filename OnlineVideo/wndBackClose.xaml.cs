/*
 * A window whose back button ends the App's browser window, then shows the main window and brings
 * it to the foreground. For the Song_Free online type, it also moves the cursor near the top
 * centre of the primary screen and sends two mouse events. On load it places itself at the
 * screen's top-left corner.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using PDSA.Common;
using PDSA.WPF;

namespace OnlineVideo
{
    /// <summary>
    /// Interaction logic for wndBackClose.xaml
    /// </summary>
    public partial class wndBackClose : Window
    {
        public wndBackClose()
        {
            InitializeComponent();
        }

        private void btBack_Click(object sender, RoutedEventArgs e)
        {
            // Nothing happens if the App holds no browser window.
            if ((Application.Current as App)._wndBrowser != null)
            {
                (Application.Current as App)._wndBrowser.EndShow();
                Application.Current.MainWindow.Show();
                // The main window's native handle is taken so it can be passed to the foreground
                // call after Show.
                System.Windows.Interop.WindowInteropHelper helper = new System.Windows.Interop.WindowInteropHelper(Application.Current.MainWindow);
                Unmanaged.ApiSetForegroundWindow(helper.Handle);
                if ((Application.Current as App)._onlineType == App.EOnlineType.Song_Free)
                {
                    // On a 1920-pixel-wide screen, for example, the cursor goes to (960, 10).
                    PDSASystem.SetCursorPos((int)SystemParameters.PrimaryScreenWidth / 2, 10);
                    PDSASystem.mouse_event(2, 0, 0, 0, 0);
                    PDSASystem.mouse_event(4, 0, 0, 0, 0);
                }
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Manual placement lets the Left and Top values below decide the position.
            WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
            Left = 0;
            Top = 0;
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

        }

    }
}
