// 代替：印章 Web 服务（SealAddress/ServiceAddress 所指的服务端）的宿主程序。用法：SealService.exe 端口 [Organizations文件]
using System;
using System.IO;
using System.Threading;

namespace SealService
{
    internal class Program
    {
        private static void Main(string[] args)
        {
            int port = int.Parse(args[0]);
            string data = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Organizations.xml");
            new SealServiceHost(port, data);
            Console.WriteLine("SealService: http://127.0.0.1:{0}/ ({1})", port, data);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
