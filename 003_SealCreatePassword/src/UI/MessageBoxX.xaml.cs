/*
 * Modal message dialog whose text, Cancel-button visibility and result pass through static fields
 * shared by every instance. The caller creates the window, sets Message and IsCancel, calls
 * ShowDialog, then reads selectBtn. selectBtn holds "OK" only when the OK button closed the
 * window.
 */
using System.Windows;
using System.Windows.Input;

namespace SealCreatePassword.UI
{
    /// <summary>
    /// MessageBoxX.xaml 的交互逻辑
    /// </summary>
    public partial class MessageBoxX : Window
    {
        /// <summary>
        /// 提示内容
        /// </summary>
        public static string Message;
        /// <summary>
        /// 是否显示取消按钮
        /// </summary>
        public static bool IsCancel;
        /// <summary>
        /// 选择的按钮（OK、Cancel）
        /// </summary>
        public static string selectBtn = string.Empty;

        public MessageBoxX()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Resetting selectBtn to Cancel on load means that closing the window any other way
        /// reports Cancel.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //Message与IsCancel在new之后、ShowDialog之前设置，打开时读取
            selectBtn = "Cancel";
            this.tbMessage.Text = Message;
            this.btnCancel.Visibility = IsCancel ? Visibility.Visible : Visibility.Collapsed;
            this.btnOK.Focus();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            selectBtn = "OK";
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            selectBtn = "Cancel";
            this.Close();
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A left-button press starts DragMove, so the dialog can be dragged from anywhere on
            // it.
            if (e.ButtonState == MouseButtonState.Pressed && e.ChangedButton == MouseButton.Left)
            {
                this.DragMove();
            }
        }
    }
}
