/*
 * Runs a test body in a new application domain whose base folder is the test output folder, ending
 * in a separator, and then unloads that domain. The body is handed over with SetData and invoked
 * by DoCallBack. An exception comes back as its ToString text under the error key, and Run
 * rethrows it as an xunit failure.
 */
using System;
using System.IO;

namespace UpdCommon.Tests
{
    /// <summary>
    /// 程序在自己的目录（AppDomain.BaseDirectory）读取 ElmeViaUpd.cfg、模板，写 UpdateTemp、报表；xunit 以 -noappdomain 运行时
    /// 基目录是运行器的目录，所以这些测试在以测试输出目录为基目录的应用程序域中运行。
    /// </summary>
    internal static class ProgramFolder
    {
        public static void Run(CrossAppDomainDelegate body)
        {
            AppDomainSetup setup = new AppDomainSetup();
            // 与程序的基目录一样以分隔符结尾（SoftUpdateCheck 以 BaseDirectory + 文件名 拼路径）。
            setup.ApplicationBase = Path.GetDirectoryName(typeof(ProgramFolder).Assembly.Location) + Path.DirectorySeparatorChar;
            AppDomain domain = AppDomain.CreateDomain("ProgramFolder", null, setup);
            try
            {
                domain.SetData("body", body);
                domain.DoCallBack(Invoke);
                string error = (string)domain.GetData("error");
                if (error != null)
                    throw new Xunit.Sdk.XunitException(error);
            }
            finally
            {
                // Unloading in finally discards the domain even when the body failed, so each Run
                // starts from a new domain.
                AppDomain.Unload(domain);
            }
        }

        // 断言异常不能跨应用程序域序列化，以文本带回。
        private static void Invoke()
        {
            try
            {
                ((CrossAppDomainDelegate)AppDomain.CurrentDomain.GetData("body"))();
            }
            catch (Exception ex)
            {
                AppDomain.CurrentDomain.SetData("error", ex.ToString());
            }
        }
    }
}
