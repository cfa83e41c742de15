/*
 * Lets the user replace a password, checking the entered old password against one of two stores
 * chosen by Login.clientConfig.IsPassWordLogin. When that flag is false, the old password must
 * equal the softdog's fixed or variable password, and the change goes through
 * SoftDog.ChangePassword. When it is true, the old password must equal the organization password,
 * and the change goes through ServerSealInfo using Login.connectionString. After a successful
 * change, the matching in-memory copy on Login is updated and the window closes; the rejections
 * shown here display a MessageBoxX dialog and keep the window open.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using DotNet = System.Windows.Forms;

namespace SealCreatePassword.UI
{
    public partial class WinModifyPassword : Window
    {
        public WinModifyPassword()
        {
            InitializeComponent();

            // Focus starts on the old password box, which is the first field the OK handler
            // validates.
            this.tbOldPassword.Focus();
        }
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // The three empty checks run in field order and stop at the first empty field, so only
            // one message appears per click.
            if (string.IsNullOrEmpty(this.tbOldPassword.Text))
            {
                // Message and IsCancel are set on the MessageBoxX type rather than on
                // winMessageBox, and IsCancel is false for every notice in this handler.
                MessageBoxX winMessageBox = new MessageBoxX();
                MessageBoxX.Message = "旧密码不能为空！";
                MessageBoxX.IsCancel = false;
                winMessageBox.ShowDialog();
                return;
            }
            if (string.IsNullOrEmpty(this.pswNewPassword.Password))
            {
                MessageBoxX winMessageBox = new MessageBoxX();
                MessageBoxX.Message = "新密码不能为空！";
                MessageBoxX.IsCancel = false;
                winMessageBox.ShowDialog();
                return;
            }
            if (string.IsNullOrEmpty(this.pswPassword.Password))
            {
                MessageBoxX winMessageBox = new MessageBoxX();
                MessageBoxX.Message = "确认密码不能为空！";
                MessageBoxX.IsCancel = false;
                winMessageBox.ShowDialog();
                return;
            }
            // For example, with IsPassWordLogin false and the old password equal to FixedPassword,
            // this branch runs. With the flag false and a non-matching password, the else-if below
            // also fails because it needs the flag true, so the final error is shown.
            if (!Login.clientConfig.IsPassWordLogin && (this.tbOldPassword.Text.Equals(Login.softdogData.FixedPassword) || this.tbOldPassword.Text.Equals(Login.softdogData.VariablePassword)))
            {
                if (this.pswNewPassword.Password.Equals(this.pswPassword.Password))
                {
                    SealCreatePassword.Server.SoftDog softDog = new SealCreatePassword.Server.SoftDog();
                    // This default text is shown unless ChangePassword throws, in which case the
                    // exception's message replaces it.
                    string error = "密码修改失败！";
                    bool changed = false;
                    try
                    {
                        changed = softDog.ChangePassword(this.tbOldPassword.Text, this.pswNewPassword.Password);
                    }
                    catch (Exception ex)
                    {
                        error = ex.Message;
                    }
                    if (changed)
                    {
                        // Updating the cached VariablePassword lets later checks against
                        // Login.softdogData, such as the one in WinPrimitivePassword, accept the
                        // new password; pswPassword equals pswNewPassword here because of the
                        // check above.
                        Login.softdogData.VariablePassword = this.pswPassword.Password;
                        MessageBoxX winMessageBox = new MessageBoxX();
                        MessageBoxX.Message = "密码修改成功！";
                        MessageBoxX.IsCancel = false;
                        winMessageBox.ShowDialog();
                        Close();
                    }
                    else
                    {
                        MessageBoxX winMessageBox = new MessageBoxX();
                        MessageBoxX.Message = error;
                        MessageBoxX.IsCancel = false;
                        winMessageBox.ShowDialog();
                        return;
                    }
                }
                else
                {
                    MessageBoxX winMessageBox = new MessageBoxX();
                    MessageBoxX.Message = "新密码与确认密码不相同，请核查！";
                    MessageBoxX.IsCancel = false;
                    winMessageBox.ShowDialog();
                    return;
                }
            }
            else if ((Login.clientConfig.IsPassWordLogin && this.tbOldPassword.Text.Equals(Login.organization.OrganizationPassword)))
            {
                if (this.pswNewPassword.Password.Equals(this.pswPassword.Password))
                {
                    // When this returns false, the handler returns without showing a message and
                    // the window stays open.
                    if (SealCreatePassword.Server.ServerSealInfo.serverSealInfo.ChangeAccountPassWord(Login.connectionString, this.pswPassword.Password))
                    {
                        Login.organization.OrganizationPassword = this.pswPassword.Password;
                        MessageBoxX winMessageBox = new MessageBoxX();
                        MessageBoxX.Message = "密码修改成功！";
                        MessageBoxX.IsCancel = false;
                        winMessageBox.ShowDialog();
                        Close();
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    MessageBoxX winMessageBox = new MessageBoxX();
                    MessageBoxX.Message = "新密码与确认密码不相同，请核查！";
                    MessageBoxX.IsCancel = false;
                    winMessageBox.ShowDialog();
                    return;
                }
            }
            else
            {
                MessageBoxX winMessageBox = new MessageBoxX();
                MessageBoxX.Message = "旧密码与原密码不相同，请核查！";
                MessageBoxX.IsCancel = false;
                winMessageBox.ShowDialog();
                return;
            }
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        private void btnClosed_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove raises an exception unless the left button is down, so this guard limits
            // dragging to a left-button press.
            if (e.ButtonState == MouseButtonState.Pressed && e.ChangedButton == MouseButton.Left)
                this.DragMove();
        }
    }
}
