/*
 * Replays the program's start-up. It reads ClientConfig.xml, confirms that the login and main
 * window pages are compiled into the program's resources, and runs the update check against a
 * local UpdServiceHost on a free port, restoring ElmeViaUpd.cfg afterwards. A separate test checks
 * that ThreadTimer calls a registered handler about once per interval.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Resources;
using System.Threading;
using SealCreatePassword.Model;
using SealCreatePassword.Server;
using UpdCommon;
using UpdCommon.Tests;
using UpdService;
using Xunit;

namespace SealCreatePassword.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartReadsConfigAndChecksForUpdates()
        {
            // Login.Window_Loaded: ClientConfig.xml beside the program.
            string startupPath = Path.GetDirectoryName(typeof(StartTests).Assembly.Location);
            // The copy of ClientConfig.xml beside the test assembly is read, and both service
            // addresses must point at loopback.
            ModelClientConfig config = ClientConfig.ReadFile(startupPath + "\\ClientConfig.xml");
            Assert.Equal("印章密码生成系统", config.SystemName);
            Assert.False(config.IsPassWordLogin);
            Assert.False(config.EnableSSL);
            Assert.StartsWith("http://127.0.0.1:", config.ServiceAddress);
            Assert.StartsWith("http://127.0.0.1:", config.SealAddress);
            // A comment under the root is no setting.
            string commented = Path.GetTempFileName();
            File.WriteAllText(commented, "<ClientConfig><!-- 账号登录 --><IsPassWordLogin>true</IsPassWordLogin></ClientConfig>");
            Assert.True(ClientConfig.ReadFile(commented).IsPassWordLogin);
            File.Delete(commented);

            // App.xaml's StartupUri="Login.xaml" and Login's "new MainWindow()" load these compiled pages.
            List<string> pages = new List<string>();
            // WPF compiles each XAML page into the assembly's g.resources as a lower-case .baml
            // entry. Enumerating the keys shows whether Login and MainWindow were built in.
            using (ResourceReader reader = new ResourceReader(typeof(ClientConfig).Assembly.GetManifestResourceStream("SealCreatePassword.g.resources")))
            {
                IDictionaryEnumerator entry = reader.GetEnumerator();
                while (entry.MoveNext())
                {
                    pages.Add((string)entry.Key);
                }
            }
            Assert.Contains("login.baml", pages);
            Assert.Contains("mainwindow.baml", pages);

            ProgramFolder.Run(UpdateCheck);
        }

        /// <summary>SoftUpdateCheck.UpdateCheck, run with the program folder as base directory.</summary>
        private static void UpdateCheck()
        {
            string cfg = AppDomain.CurrentDomain.BaseDirectory + "ElmeViaUpd.cfg";
            // Without these two files the program exits.
            Assert.True(File.Exists(cfg));
            Assert.True(File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ElmeViaUpd.exe")));

            // The cfg text is saved here and written back in finally, because the check below
            // rewrites the Server and UpdateName entries in the program folder's copy.
            string saved = File.ReadAllText(cfg);
            string serverConfig = Path.GetTempFileName();
            // Binding port 0 lets the OS pick a free port. The listener is stopped at once so
            // UpdServiceHost can bind that port.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            try
            {
                using (new UpdServiceHost(port, serverConfig))
                {
                    // The server config is written after the host starts, since the host was only
                    // given the file's path. It must be in place before CheckUpdateFormServer
                    // queries the service.
                    File.WriteAllText(serverConfig, "<ServerConfig><UpdateType>Test</UpdateType><ServerVersion>9.0.0.0</ServerVersion><UpdateFlag>*</UpdateFlag></ServerConfig>");
                    UpdConfig local = UpdConfig.ReadConfig();
                    local.Server = string.Format("http://127.0.0.1:{0}/UpdCheckService.asmx", port);
                    local.WriteConfig();
                    Assert.True(UpdCommon.UpdateCheck.CheckUpdateFormServer("440100000001"));

                    // A key of 1305 renames the update and turns the check off.
                    Utils.UpdateUpdConfig(AppDomain.CurrentDomain.BaseDirectory + @"ElmeViaUpd.cfg", "dorlerio", false);
                    // Reading the file back shows that UpdateUpdConfig changed UpdateName but kept
                    // the Server written above.
                    UpdConfig changed = (UpdConfig)Utils.ReadXmlFile(cfg, typeof(UpdConfig));
                    Assert.Equal("dorlerio", changed.UpdateName);
                    Assert.Equal(local.Server, changed.Server);
                    Assert.False(UpdCommon.UpdateCheck.CheckUpdateFormServer("130500000001"));
                }
            }
            finally
            {
                File.WriteAllText(cfg, saved);
                File.Delete(serverConfig);
            }
        }

        [Fact]
        public void ThreadTimerCallsItsHandlerOnItsInterval()
        {
            List<DateTime> calls = new List<DateTime>();
            // The handler sets the event on the second call, so WaitOne returning true within 5000
            // ms means two ticks happened.
            ManualResetEvent twice = new ManualResetEvent(false);
            // With Interval 1, the test expects at least 0.9 s between the first two calls, so the
            // interval is taken as seconds with 0.1 s slack.
            ThreadTimer.Add(new TimerArgument
            {
                Id = "TimeShow",
                Interval = 1,
                IsRunning = false,
                Handler = new EventHandler((object sender, EventArgs args) =>
                {
                    calls.Add(DateTime.Now);
                    if (calls.Count == 2)
                    {
                        twice.Set();
                    }
                })
            });
            ThreadTimer.Start();

            Assert.True(twice.WaitOne(5000));
            Assert.True(calls[1] - calls[0] >= TimeSpan.FromSeconds(0.9));
        }
    }
}
