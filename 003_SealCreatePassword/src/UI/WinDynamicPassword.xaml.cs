using System.Windows;

namespace SealCreatePassword.UI
{
    /// <summary>
    /// WinDynamicPassword.xaml 的交互逻辑（占位窗口，待补全）
    /// </summary>
    public partial class WinDynamicPassword : Window
    {
        public WinDynamicPassword()
        {
            InitializeComponent();
        }
    }
}
