// 代替：升级检测 WebService 的宿主程序。用法：UpdService.exe 端口 [ServerConfig文件]
using System;
using System.IO;
using System.Threading;

namespace UpdService
{
    internal class Program
    {
        private static void Main(string[] args)
        {
            int port = int.Parse(args[0]);
            string config = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServerConfig.xml");
            new UpdServiceHost(port, config);
            Console.WriteLine("UpdService: http://127.0.0.1:{0}/ ({1})", port, config);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
