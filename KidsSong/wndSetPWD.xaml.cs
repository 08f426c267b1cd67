/*
 * Sets or changes the app's password. OK checks the old password (only when one exists), then that
 * the new password and its confirmation are non-empty and match. The first failed check shows a
 * message and keeps the window open. Success only changes App._strPassword in memory; saving it to
 * the settings file takes App.SaveData.
 */
using System.Windows;
using System.Windows.Controls;

namespace KidsSong
{
    /// <summary>
    /// Interaction logic for wndSetPWD.xaml
    /// </summary>
    public partial class wndSetPWD : Window
    {
        public bool _bOK = false;

        public wndSetPWD()
        {
            InitializeComponent();
        }

        private void btOK_Click(object sender, RoutedEventArgs e)
        {
            if (((App)Application.Current)._strPassword.Length > 0 && pbPasswordOld.Password != ((App)Application.Current)._strPassword)
            {   
                MessageBox.Show(this,"原密码输入错误", "设置密码");
            }
            else if(pbPassword.Password.Length<1)
            {
                MessageBox.Show(this, "密码不能为空", "设置密码");
                pbPassword.Focus();
            }
            else if (pbPasswordAck.Password.Length < 1)
            {
                MessageBox.Show(this, "确认密码不能为空", "设置密码");
                pbPasswordAck.Focus();
            }
            else if(pbPassword.Password!=pbPasswordAck.Password)
            {
                MessageBox.Show(this, "两次密码不一致，请重新输入", "设置密码");
                // On a mismatch both boxes are cleared, so the user types both again.
                pbPassword.Clear();
                pbPasswordAck.Clear();
                pbPassword.Focus();
            }
            else
            {
                ((App)Application.Current)._strPassword = pbPassword.Password;
                MessageBox.Show("密码设置成功");

                // Lets the caller tell a successful change apart from a cancel.
                _bOK = true;

                this.Close();
            }
        }

        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();

            _bOK = false;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // With no password yet there is nothing to check, so the old-password row is hidden
            // and the captions switch to first-time setup text.
            if (!(((App)Application.Current)._strPassword.Length > 0))
            {
                txtPWDTitle.Text = "";
                txtTitle.Text = "请设置密码";
                txtPwd1.Text = "请输入密码：";
                txtPwd2.Text = "请确认密码：";
                stackOldPWD.Visibility= Visibility.Hidden;
            }
        }
    }
}
