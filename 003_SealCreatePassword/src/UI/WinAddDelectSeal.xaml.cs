/*
 * Window for adding and deleting seal records. On load it fills the seal-type box from the
 * seal-type table and binds the grid to the current seals. The add and delete buttons validate
 * input, ask for confirmation and a password where needed, call ServerSealInfo, refresh the grid
 * and report the outcome through MessageBoxX. Every database call uses Login.connectionString, and
 * each caught failure is shown as the exception's message rather than passed on.
 */
using SealCreatePassword.Model;
using SealCreatePassword.Server;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Input;

namespace SealCreatePassword.UI
{
    /// <summary>
    /// WinAddDelectSeal.xaml 的交互逻辑
    /// </summary>
    public partial class WinAddDelectSeal : Window
    {
        public WinAddDelectSeal()
        {
            InitializeComponent();

            // Focus is requested in the constructor so the seal-number box is ready for typing.
            this.tbSealId.Focus();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // A failure while loading the types or the seals is caught below and shown in a
                // dialog. The window stays open with whatever was bound before the error.
                DataTable dt = ServerCodeSealType.serverSealType.GetSealType(Login.connectionString);
                if (dt != null)
                {
                    List<string> list = new List<string>();
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Only the SealTypeName column is kept, so the combo box items are plain
                        // strings and SelectedValue later yields the name itself.
                        list.Add(dt.Rows[i]["SealTypeName"].ToString());
                    }
                    this.cbSealType.ItemsSource = list;
                    this.cbSealType.SelectedIndex = 0;
                }
                this.BindSeals();
            }
            catch (Exception ex)
            {
                MessageBoxX msg = new MessageBoxX();
                MessageBoxX.Message = ex.Message;
                MessageBoxX.IsCancel = false;
                msg.ShowDialog();
            }
        }

        /// <summary>
        /// 刷新印章列表
        /// </summary>
        private void BindSeals()
        {
            // Clearing ItemsSource first makes the grid drop its old rows before the newly queried
            // list is bound.
            this.dgSeals.ItemsSource = null;
            this.dgSeals.ItemsSource = ServerSealInfo.serverSealInfo.GetSealInfo(Login.connectionString);
        }

        /// <summary>
        /// 密码管家登录时先验证密码
        /// </summary>
        /// <returns>验证通过返回true</returns>
        private bool ConfirmPassword()
        {
            // When the client is configured for password login, the extra prompt is skipped and
            // the action is allowed.
            if (Login.clientConfig.IsPassWordLogin)
            {
                return true;
            }
            // The static flag is reset before the dialog is shown, so a true left over from an
            // earlier confirmation cannot approve this action.
            WinPrimitivePassword.confirmed = false;
            WinPrimitivePassword win = new WinPrimitivePassword();
            win.ShowDialog();
            return WinPrimitivePassword.confirmed;
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // Checks run in this order: number, content, type, then password. The first failure
            // stops the click with a message and, for a text box, refocuses the empty field.
            if (string.IsNullOrEmpty(this.tbSealId.Text.Trim()))
            {
                MessageBoxX msg = new MessageBoxX();
                MessageBoxX.Message = "印章编号不能为空！";
                MessageBoxX.IsCancel = false;
                msg.ShowDialog();
                this.tbSealId.Focus();
                return;
            }
            if (string.IsNullOrEmpty(this.tbSealContent.Text.Trim()))
            {
                MessageBoxX msg = new MessageBoxX();
                MessageBoxX.Message = "印章内容不能为空！";
                MessageBoxX.IsCancel = false;
                msg.ShowDialog();
                this.tbSealContent.Focus();
                return;
            }
            if (this.cbSealType.SelectedValue == null)
            {
                MessageBoxX msg = new MessageBoxX();
                MessageBoxX.Message = "请选择印章类型！";
                MessageBoxX.IsCancel = false;
                msg.ShowDialog();
                return;
            }
            if (!this.ConfirmPassword())
            {
                return;
            }
            try
            {
                ModelSealInfo sealInfo = new ModelSealInfo();
                // The trimmed values are saved, the same ones that passed validation.
                sealInfo.SealId = this.tbSealId.Text.Trim();
                sealInfo.SealContent = this.tbSealContent.Text.Trim();
                sealInfo.SealTypeName = this.cbSealType.SelectedValue.ToString();
                ServerSealInfo.serverSealInfo.AddSealInfo(Login.connectionString, sealInfo);
                this.BindSeals();
                // The inputs are cleared only after the insert succeeded. On an exception they
                // keep their text so the user can correct it.
                this.tbSealId.Text = "";
                this.tbSealContent.Text = "";

                MessageBoxX msg = new MessageBoxX();
                MessageBoxX.Message = "印章添加成功！";
                MessageBoxX.IsCancel = false;
                msg.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBoxX msg = new MessageBoxX();
                MessageBoxX.Message = ex.Message;
                MessageBoxX.IsCancel = false;
                msg.ShowDialog();
            }
        }

        private void btnDelect_Click(object sender, RoutedEventArgs e)
        {
            ModelSealInfo sealInfo = this.dgSeals.SelectedItem as ModelSealInfo;
            if (sealInfo == null)
            {
                MessageBoxX msg = new MessageBoxX();
                MessageBoxX.Message = "请选择要删除的印章！";
                MessageBoxX.IsCancel = false;
                msg.ShowDialog();
                return;
            }
            MessageBoxX confirm = new MessageBoxX();
            MessageBoxX.Message = string.Format("是否删除印章“{0}”？", sealInfo.SealContent);
            MessageBoxX.IsCancel = true;
            confirm.ShowDialog();
            // The password prompt appears only after the user chose OK, because || stops at the
            // first true test.
            if (!MessageBoxX.selectBtn.Equals("OK") || !this.ConfirmPassword())
            {
                return;
            }
            try
            {
                // Deletion is keyed by the SealId of the row selected in the grid.
                ServerSealInfo.serverSealInfo.DelectSealInfo(Login.connectionString, sealInfo.SealId);
                this.BindSeals();

                MessageBoxX msg = new MessageBoxX();
                MessageBoxX.Message = "印章删除成功！";
                MessageBoxX.IsCancel = false;
                msg.ShowDialog();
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
            // A left-button press starts DragMove, so the window can be dragged.
            if (e.ButtonState == MouseButtonState.Pressed && e.ChangedButton == MouseButton.Left)
            {
                this.DragMove();
            }
        }
    }
}
