/*
 * Covers the centre rectangle with an ad countdown. StartShow sets the seconds, mutes volume and
 * starts a one-second timer. Each tick counts down, and VolumeMute is repeated every fifth tick.
 * At zero the timer stops, the browser window is asked to scroll, the overlay hides and
 * VolumeEnableAll is called. OnNavigateFailed replaces the countdown with a network error prompt.
 */
namespace OnlineVideo
{
    using System;
    using System.Windows;
    using System.Windows.Threading;

	public partial class wndOverlayCenter : Window
	{
        DispatcherTimer _myTimer = new DispatcherTimer();
        /// <summary>
        /// Replaced by App's ad seconds when the window loads, and again by StartShow.
        /// </summary>
        private int _nWaitSeconds = 50;
        private int _nTickCount = 0;

        public wndOverlayCenter()
		{
			// Required to initialize variables
			InitializeComponent();
		}

        private void _myTimer_Tick(object sender, EventArgs e)
        {
            _nWaitSeconds--;
            tbWaitSeconds.Text = _nWaitSeconds.ToString();
            // Zero or below stops the timer, so a countdown started at 0 or below ends at once.
            if (_nWaitSeconds <= 0)
            {
                _myTimer.Stop();
                ((App)Application.Current)._wndBrowser.MaybeScroll();
                Hide();
                ((App)Application.Current).VolumeEnableAll();
            }
            else
            {
                _nTickCount++;
                // Example: StartShow(12) counts 11 down to 1 over eleven ticks, muting again on
                // ticks 5 and 10. The twelfth tick reaches 0 and ends the countdown.
                if (_nTickCount % 5 == 0)
                {
                    ((App)Application.Current).VolumeMute();
                }
            }
        }

        public void OnNavigateFailed()
        {
            txtPrompt.Text = "网络错误，请确认能上网！";
            bdCenter.Visibility = Visibility.Hidden;
            txtPrompt.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Resets the tick count. Stopping first makes the one-second interval restart from this
        /// call.
        /// </summary>
        public void StartShow(int nADVSeconds)
        {
            _nTickCount = 0;
            _nWaitSeconds = nADVSeconds;
            _myTimer.Stop();
            _myTimer.Start();
            tbWaitSeconds.Text = _nWaitSeconds.ToString();
            ((App)Application.Current).VolumeMute();
            bdCenter.Visibility = Visibility.Visible;
            txtPrompt.Visibility = Visibility.Hidden;
            Show();
        }
		/// <summary>
		/// Places the window over _rcCenter in window units and wires the tick handler once. Until
		/// StartShow runs, the connecting prompt shows instead of the countdown.
		/// </summary>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
            _nWaitSeconds = ((App)Application.Current)._nADVSeconds;
            WindowStartupLocation = WindowStartupLocation.Manual;
            Left = ((App)Application.Current)._rcCenter.X / ((App)Application.Current)._thisDpiWidthFactor;
            Top = ((App)Application.Current)._rcCenter.Y / ((App)Application.Current)._thisDpiHeightFactor;
            Height = ((App)Application.Current)._rcCenter.Height / ((App)Application.Current)._thisDpiHeightFactor;
            Width = ((App)Application.Current)._rcCenter.Width / ((App)Application.Current)._thisDpiWidthFactor;
            _myTimer.Interval = TimeSpan.FromSeconds(1);
            _myTimer.Tick += new EventHandler(_myTimer_Tick);
            tbWaitSeconds.Text = _nWaitSeconds.ToString();
            bdCenter.Visibility = Visibility.Hidden;
            txtPrompt.Visibility = Visibility.Visible;
            txtPrompt.Text = "正在连接视频源.....";
		}

        /// <summary>
        /// Stops the countdown so no tick runs for a closed window.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            _myTimer.Stop();
        }
	}
}
