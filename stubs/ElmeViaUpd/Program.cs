// 代替：升级程序 ElmeViaUpd.exe（SoftUpdateCheck 在程序目录下找到它，检测到新版本时以 "-s -企业ID" 启动它）。
// 不做升级，只把启动时间与参数追加到自身目录下的 ElmeViaUpd.log。
using System;
using System.IO;

namespace ElmeViaUpd
{
    internal class Program
    {
        private static void Main(string[] args)
        {
            string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ElmeViaUpd.log");
            File.AppendAllText(log, string.Format("{0:yyyy-MM-dd HH:mm:ss} {1}{2}", DateTime.Now, string.Join(" ", args), Environment.NewLine));
        }
    }
}
