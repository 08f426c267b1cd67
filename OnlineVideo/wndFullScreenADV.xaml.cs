/*
 * Shows a web page in myBrowserADV in a maximized window and closes itself after a countdown given
 * in seconds, showing the remaining count in txtCountDown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace OnlineVideo
{
    /// <summary>
    /// wndFullScreenADV.xaml 的交互逻辑
    /// </summary>
    public partial class wndFullScreenADV : Window
    {
        string _strFullScreenAdvURL = "http://www.kidsvideo.example/free/KidsSong/fulladv.htm";
        DispatcherTimer _TimerCountDown = new DispatcherTimer();
        /// <summary>
        /// Overwritten by the constructor argument before use.
        /// </summary>
        int _nCountDown = 18;

        public wndFullScreenADV(int nCountDown)
        {
            _nCountDown = nCountDown;
            InitializeComponent();
        }

        /// <summary>
        /// 在窗口停顿1秒时
        /// 处理事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void _TimerCountDown_Tick(object sender, EventArgs e)
        {
            _nCountDown--;
            txtCountDown.Text = _nCountDown.ToString();

            // The window closes only when the count reaches exactly zero, so the constructor
            // expects a start value of at least 1.
            if (_nCountDown == 0)
            {
                _TimerCountDown.Stop();
                Close();
            }
        }

        /// <summary>
        /// 加载
        /// 初始化窗口大小位置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            myBrowserADV.Navigate(new Uri(_strFullScreenAdvURL));
            // The tick handler is attached here rather than in the constructor, so the countdown
            // begins once the window has loaded.
            _TimerCountDown.Tick += new EventHandler(_TimerCountDown_Tick);
            _TimerCountDown.Interval = TimeSpan.FromSeconds(1);
            _TimerCountDown.Start();
            txtCountDown.Text = _nCountDown.ToString();
            WindowState = WindowState.Maximized;
        }
    }
}
