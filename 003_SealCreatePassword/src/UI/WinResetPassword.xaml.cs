/*
 * A dialog that changes the current login password after checking the old one, in one of two modes
 * chosen by Login.clientConfig.IsPassWordLogin. In one mode the old password is checked against
 * Login.softdogData.FixedPassword and the reset goes through SoftDog.ClearPassword; in the other
 * it is checked against Login.organization.OrganizationPassword and the reset goes through
 * ServerSealInfo. On success it updates the matching in-memory value on Login and closes; on a
 * validation or reset failure it stays open.
 */
using SealCreatePassword.Server;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SealCreatePassword.UI
{
    /// <summary>
    /// WinResetPassword.xaml 的交互逻辑
    /// </summary>
    public partial class WinResetPassword : Window
    {
        public WinResetPassword()
        {
            InitializeComponent();

            // Focus goes to the old-password box so typing can start at once.
            tbPassword.Focus();

        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // The old password is read from a text box's Text, while the new one comes from a
            // PasswordBox's Password.
            if (string.IsNullOrEmpty(tbPassword.Text))
            {
                MessageBoxX msg = new MessageBoxX();
                // MessageBoxX takes its text and cancel option through static members, so they are
                // set before each ShowDialog.
                MessageBoxX.Message = "原始密码不能为空！";
                MessageBoxX.IsCancel = false;
                msg.ShowDialog();
                tbPassword.Focus();
            }
            else if (string.IsNullOrEmpty(tbNewPassword.Password))
            {
                MessageBoxX msg = new MessageBoxX();
                MessageBoxX.Message = "新密码不能为空！";
                MessageBoxX.IsCancel = false;
                msg.ShowDialog();
                tbNewPassword.Focus();
            }
            else if (!Login.clientConfig.IsPassWordLogin && tbPassword.Text.Equals(Login.softdogData.FixedPassword))
            {
                //加密锁登录
                Server.SoftDog soft = new Server.SoftDog();
                // error keeps a generic message unless ClearPassword throws, in which case the
                // exception's message is shown instead.
                string error = "重置密码失败！";
                bool reset = false;
                try
                {
                    reset = soft.ClearPassword(tbNewPassword.Password);
                }
                catch (Exception ex)
                {
                    error = ex.Message;
                }
                if (reset == true)
                {
                    // The in-memory password is updated only after the reset reports success.
                    Login.softdogData.VariablePassword = tbNewPassword.Password;
                    MessageBoxX msg = new MessageBoxX();
                    MessageBoxX.Message = "重置密码成功！";
                    MessageBoxX.IsCancel = false;
                    msg.ShowDialog();
                    this.Close();
                }
                else
                {
                    MessageBoxX msg = new MessageBoxX();
                    MessageBoxX.Message = error;
                    MessageBoxX.IsCancel = false;
                    msg.ShowDialog();
                    return;
                }
            }
            else if (Login.clientConfig.IsPassWordLogin && tbPassword.Text.Equals(Login.organization.OrganizationPassword))
            {
                //机构密码登录
                bool reset = ServerSealInfo.serverSealInfo.ChangeAccountPassWord(Login.connectionString, tbNewPassword.Password);
                if (reset == true)
                {
                    Login.organization.OrganizationPassword = tbNewPassword.Password;
                    MessageBoxX msg = new MessageBoxX();
                    MessageBoxX.Message = "重置密码成功！";
                    MessageBoxX.IsCancel = false;
                    msg.ShowDialog();
                    this.Close();
                }
                else
                {
                    // On failure this handler returns with no message of its own and the window
                    // stays open.
                    return;
                }
            }
            else
            {
                // Reached when the old password matches neither mode's stored value, including a
                // match for the mode not selected by IsPassWordLogin.
                MessageBoxX msg = new MessageBoxX();
                MessageBoxX.Message = "输入的密码与原始密码不相同，请核查！";
                MessageBoxX.IsCancel = false;
                msg.ShowDialog();
                tbPassword.Focus();
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                if (e.ChangedButton == MouseButton.Left)
                {
                    // DragMove needs the left button held, which both checks confirm before
                    // calling it.
                    this.DragMove();
                }
            }
        }
    }
}
