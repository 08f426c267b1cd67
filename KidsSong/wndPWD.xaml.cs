/*
 * Password prompt whose OK succeeds when no password is set or the entry matches the app's stored
 * password. On success it sets _bOK for the caller to read after the dialog closes. A separate
 * button opens wndSetPWD to change the password.
 */
using System.Windows;
using System.Windows.Controls;

namespace KidsSong
{
    /// <summary>
    /// Interaction logic for wndPWD.xaml
    /// </summary>
    public partial class wndPWD : Window
    {
        public bool _bOK = false;

        public wndPWD()
        {
            InitializeComponent();
        }

        private void btOK_Click(object sender, RoutedEventArgs e)
        {
            // An empty stored password means any input, even a blank one, is accepted.
            if (((App)Application.Current)._strPassword.Length > 0 && pbPassword.Password != ((App)Application.Current)._strPassword)
            {   
                MessageBox.Show(this,"密码错误", "关闭儿歌播放器");
            }
            else
            {
                _bOK=true;

                this.Close();
            }
        }

        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();

            _bOK = false;
        }

        private void btChangePWD_Click(object sender, RoutedEventArgs e)
        {
            wndSetPWD wndChangePWD = new wndSetPWD();
            wndChangePWD.ShowDialog();
        }

        
    }
}
