/*
 * Shows a full-screen advertisement page in a browser control and closes itself after a countdown.
 * Window_Loaded starts the navigation and a one-second timer, and each tick lowers and shows the
 * remaining seconds.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Interop;
using PDSA.Common; // PDSA

namespace KidsSong
{
    /// <summary>
    /// wndFullScreenADV.xaml 的交互逻辑
    /// </summary>
    public partial class wndFullScreenADV : Window
    {
        string _strFullScreenAdvURL = "http://www.kidssong.example/KidsSong/fulladv.htm";
        DispatcherTimer _TimerCountDown = new DispatcherTimer();
        /// <summary>
        /// Ten ticks one second apart, so the window closes about 10 seconds after loading.
        /// </summary>
        int _nCountDown = 10;

        public wndFullScreenADV()
        {
            InitializeComponent();  
        }

        private void _TimerCountDown_Tick(object sender, EventArgs e)
        {
            _nCountDown--;
            txtCountDown.Text = _nCountDown.ToString();
            if (_nCountDown == 0)
            {
                // Stops the timer before closing so no further ticks run against the closed
                // window.
                _TimerCountDown.Stop();
                this.Close();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            myBrowserADV.Navigate(new Uri(_strFullScreenAdvURL));

            _TimerCountDown.Tick += new EventHandler(_TimerCountDown_Tick);
            _TimerCountDown.Interval = TimeSpan.FromSeconds(1);
            _TimerCountDown.Start();

            // Shows the starting 10 at once, since the first tick only comes one second later.
            txtCountDown.Text = _nCountDown.ToString();
        }

        
    }
}
