using System.Windows;

namespace SealCreatePassword.UI
{
    /// <summary>
    /// MessageBoxX.xaml 的交互逻辑（占位窗口，待补全）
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
    }
}
