using System.Windows;

namespace SealCreatePassword.UI
{
    /// <summary>
    /// WinHelp.xaml 的交互逻辑（占位窗口，待补全）
    /// </summary>
    public partial class WinHelp : Window
    {
        public WinHelp()
        {
            InitializeComponent();
        }
    }
}
