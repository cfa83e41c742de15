/*
 * Help window that shows Login.clientConfig.SystemName when it loads, closes on its button and can
 * be moved by dragging it with the left mouse button.
 */
using System.Windows;
using System.Windows.Input;

namespace SealCreatePassword.UI
{
    /// <summary>
    /// WinHelp.xaml 的交互逻辑
    /// </summary>
    public partial class WinHelp : Window
    {
        public WinHelp()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.tbSystemName.Text = Login.clientConfig.SystemName;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ButtonState == MouseButtonState.Pressed && e.ChangedButton == MouseButton.Left)
            {
                this.DragMove();
            }
        }
    }
}
