// 代替：WPF 控件库 Util.Controls 中的 FButton（003 的 XAML 以 assembly=Util.Controls 引用），
// 只用到 Button 自带的 Content、Click 与布局属性。
using System.Windows.Controls;

namespace Util.Controls
{
    /// <summary>
    /// 按钮
    /// </summary>
    public class FButton : Button
    {
    }
}
