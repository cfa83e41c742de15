/*
 * Lists the seals from the database in a grid and makes a one-off password for the selected seal
 * through ServerSealDisposableHistory, then saves a history row and shows the password and its
 * expiry time. It reads the static login state on Login (connection string, clientConfig,
 * softdogData or organization), so Login must have filled that state before this window loads.
 * Errors from loading or creating are shown in a MessageBoxX dialog and are not thrown on.
 */
using SealCreatePassword.Model;
using SealCreatePassword.Server;
using System;
using System.Windows;
using System.Windows.Input;

namespace SealCreatePassword.UI
{
    /// <summary>
    /// WinDynamicPassword.xaml 的交互逻辑
    /// </summary>
    public partial class WinDynamicPassword : Window
    {
        public WinDynamicPassword()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // If loading fails, ItemsSource stays unset, so the grid is empty and the error is
                // only reported.
                this.dgSeals.ItemsSource = ServerSealInfo.serverSealInfo.GetSealInfo(Login.connectionString);
            }
            catch (Exception ex)
            {
                // MessageBoxX takes its text and button choice from static properties, so they are
                // set before each ShowDialog.
                MessageBoxX msg = new MessageBoxX();
                MessageBoxX.Message = ex.Message;
                MessageBoxX.IsCancel = false;
                msg.ShowDialog();
            }
        }

        /// <summary>
        /// 密码管家登录时先验证密码
        /// </summary>
        /// <returns>验证通过返回true</returns>
        private bool ConfirmPassword()
        {
            // Account login (IsPassWordLogin true) needs no second check; only the other login
            // mode has to confirm here.
            if (Login.clientConfig.IsPassWordLogin)
            {
                return true;
            }
            // The static flag is cleared before the dialog opens, so a true left over from an
            // earlier confirmation is not reused.
            WinPrimitivePassword.confirmed = false;
            WinPrimitivePassword win = new WinPrimitivePassword();
            win.ShowDialog();
            return WinPrimitivePassword.confirmed;
        }

        private void btnCreate_Click(object sender, RoutedEventArgs e)
        {
            ModelSealInfo sealInfo = this.dgSeals.SelectedItem as ModelSealInfo;
            if (sealInfo == null)
            {
                MessageBoxX msg = new MessageBoxX();
                MessageBoxX.Message = "请选择印章！";
                MessageBoxX.IsCancel = false;
                msg.ShowDialog();
                return;
            }
            // A seal whose type name contains 财务 needs a bill number; because of Trim, input of
            // only spaces counts as empty.
            if (sealInfo.SealTypeName.Contains("财务") && string.IsNullOrEmpty(this.tbBillId.Text.Trim()))
            {
                MessageBoxX msg = new MessageBoxX();
                MessageBoxX.Message = "财务章需填写单据编号！";
                MessageBoxX.IsCancel = false;
                msg.ShowDialog();
                this.tbBillId.Focus();
                return;
            }
            // The confirmation comes after the input checks, so the dialog never opens for a
            // request that would be rejected anyway.
            if (!this.ConfirmPassword())
            {
                return;
            }
            try
            {
                //单位名称；密码管家登录用固定密码，账号登录用账号的原始密码
                string department;
                string password;
                if (!Login.clientConfig.IsPassWordLogin)
                {
                    department = Login.softdogData.CorpName;
                    password = Login.softdogData.FixedPassword;
                }
                else
                {
                    department = Login.organization.OrganizationName;
                    password = Login.organization.OldPassword;
                }
                DateTime dueTime;
                // dueTime comes back through the out parameter, and the same department text
                // becomes the operator name of the history row.
                string pass = ServerSealDisposableHistory.serverSealDisposableHistory.CreatePassword(sealInfo, department, this.tbBillId.Text.Trim(), password, out dueTime);

                ModelSealDisposableHistory history = new ModelSealDisposableHistory();
                history.SealId = sealInfo.SealId;
                history.SealContent = sealInfo.SealContent;
                history.SealTypeName = sealInfo.SealTypeName;
                history.OperatorName = department;
                history.DueTime = dueTime;
                history.Note = this.tbNote.Text;
                history.CreateTime = DateTime.Now;
                // The history row is saved before the password is shown; if saving throws, the
                // catch reports it and the password and expiry boxes keep their old text.
                ServerSealDisposableHistory.serverSealDisposableHistory.AddSealDisposableHistory(Login.connectionString, history);

                this.tbPassword.Text = pass;
                this.tbDueTime.Text = dueTime.ToString("yyyy-MM-dd HH:mm:ss");
            }
            catch (Exception ex)
            {
                MessageBoxX msg = new MessageBoxX();
                MessageBoxX.Message = ex.Message;
                MessageBoxX.IsCancel = false;
                msg.ShowDialog();
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, so the check keeps the drag to a
            // left-button press anywhere on the window.
            if (e.ButtonState == MouseButtonState.Pressed && e.ChangedButton == MouseButton.Left)
            {
                this.DragMove();
            }
        }
    }
}
