/*
 * Asks for the current password and records in the static confirmed flag whether it matched the
 * softdog's fixed or variable password, so a caller can read the result after the window closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace SealCreatePassword.UI
{
    public partial class WinPrimitivePassword : Window
    {
        /// <summary>
        /// Because the field is static, its value outlives the window and carries across instances;
        /// OK sets it true and the close button sets it false.
        /// </summary>
        public static bool confirmed = false;
        public WinPrimitivePassword()
        {
            InitializeComponent();

            this.pswPrimitivePassword.Focus();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(this.pswPrimitivePassword.Password))
            {
                MessageBoxX winMessageBox = new MessageBoxX();
                MessageBoxX.Message = "密码不能为空！";
                MessageBoxX.IsCancel = false;
                winMessageBox.ShowDialog();
                this.pswPrimitivePassword.Focus();
                return;
            }
            if ((this.pswPrimitivePassword.Password.Equals(Login.softdogData.FixedPassword) || this.pswPrimitivePassword.Password.Equals(Login.softdogData.VariablePassword)))
            {
                confirmed = true;
                Close();
            }
            else
            {
                MessageBoxX winMessageBox = new MessageBoxX();
                MessageBoxX.Message = "密码不正确，请核查！";
                MessageBoxX.IsCancel = false;
                winMessageBox.ShowDialog();
                // A wrong entry is cleared and the box refocused, so the user can retype without
                // the window closing.
                this.pswPrimitivePassword.Password = "";
                this.pswPrimitivePassword.Focus();
                return;
            }
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            confirmed = false;
            Close();
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Shows the corporation name held in Login.softdogData once the window has loaded.
            this.tbUnitName.Text = Login.softdogData.CorpName;
        }
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // Enter runs the same check as the OK button, and passing null works because
                // btnOK_Click uses neither argument.
                case Key.Return:
                    btnOK_Click(null, null);
                    break;
            }
        }
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ButtonState == MouseButtonState.Pressed && e.ChangedButton == MouseButton.Left)
                this.DragMove();
        }
    }
}
