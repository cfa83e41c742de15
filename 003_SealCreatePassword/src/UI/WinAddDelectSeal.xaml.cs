using System.Windows;

namespace SealCreatePassword.UI
{
    /// <summary>
    /// WinAddDelectSeal.xaml 的交互逻辑（占位窗口，待补全）
    /// </summary>
    public partial class WinAddDelectSeal : Window
    {
        public WinAddDelectSeal()
        {
            InitializeComponent();
        }
    }
}
