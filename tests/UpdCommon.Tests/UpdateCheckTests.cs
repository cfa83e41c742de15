using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UpdService;
using Xunit;

namespace UpdCommon.Tests
{
    public class UpdateCheckTests
    {
        public static int FreePort()
        {
            // Port 0 lets the system choose a free loopback port. The listener is stopped at once
            // so the caller can bind that number.
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>
        /// 升级服务替身，程序随附的 ElmeViaUpd.cfg 指向它（本地版本 1.0.0.1，标记 1305）。
        /// </summary>
        private class Service : IDisposable
        {
            private readonly string serverConfig = Path.GetTempFileName();
            private readonly UpdServiceHost host;

            public Service()
            {
                int port = FreePort();
                host = new UpdServiceHost(port, serverConfig);
                UpdConfig config = UpdConfig.ReadConfig();
                config.Enabled = true;
                config.Server = string.Format("http://127.0.0.1:{0}/UpdCheckService.asmx", port);
                config.SoftVersion = "1.0.0.1";
                config.UpdateFlag = "1305";
                config.WriteConfig();
            }

            /// <summary>
            /// Each call overwrites the file the host answers from, so the next check sees the new
            /// version and flag.
            /// </summary>
            public void Serve(string version, string flag)
            {
                File.WriteAllText(serverConfig, string.Format(
                    "<ServerConfig><UpdateType>Test</UpdateType><ServerVersion>{0}</ServerVersion><UpdateFlag>{1}</UpdateFlag></ServerConfig>",
                    version, flag));
            }

            public void Dispose()
            {
                host.Dispose();
                File.Delete(serverConfig);
            }
        }

        [Fact]
        public void CheckUpdateFormServerAsksTheService()
        {
            ProgramFolder.Run(AsksTheService);
        }

        private static void AsksTheService()
        {
            using (Service service = new Service())
            {
                service.Serve("1.0.0.2", "99|13");
                Assert.True(UpdateCheck.CheckUpdateFormServer());
                service.Serve("1.0.0.1", "*");
                Assert.False(UpdateCheck.CheckUpdateFormServer());

                // 调用方的标记写入配置文件，并用于本次比较。
                service.Serve("1.0.0.2", "13");
                // The passed flag 4401 replaces 1305 in the config before comparing, so the server
                // flag 13 no longer matches. The later call without an argument uses the saved
                // 4401, which starts with 44.
                Assert.False(UpdateCheck.CheckUpdateFormServer("4401"));
                Assert.Equal("4401", UpdConfig.ReadConfig().UpdateFlag);
                service.Serve("1.0.0.2", "44");
                Assert.True(UpdateCheck.CheckUpdateFormServer());
            }
        }

        [Fact]
        public void DisabledConfigReturnsBeforeAnyCall()
        {
            ProgramFolder.Run(Disabled);
        }

        private static void Disabled()
        {
            using (Service service = new Service())
            {
                UpdConfig config = UpdConfig.ReadConfig();
                config.Enabled = false;
                config.WriteConfig();
                service.Serve("9.0.0.0", "*");
                Assert.False(UpdateCheck.CheckUpdateFormServer("4401"));
                Assert.Equal("1305", UpdConfig.ReadConfig().UpdateFlag);
            }
        }

        [Fact]
        public void CheckNeedUpdateMatchesFlags()
        {
            // A * on either side matches any flag. Equal versions give false even with *, and an
            // empty flag list does not match A.
            Assert.True(UpdateCheck.CheckNeedUpdate("1.0.2", "*", "1.0.1", "B2"));
            Assert.True(UpdateCheck.CheckNeedUpdate("1.0.2", "A", "1.0.1", "*"));
            Assert.False(UpdateCheck.CheckNeedUpdate("1.0.1", "*", "1.0.1", "*"));
            Assert.False(UpdateCheck.CheckNeedUpdate("1.0.2", "", "1.0.1", "A"));

            // Flags split on |, and a part matches when the other flag starts with it. B matches
            // B7, neither A nor B matches C, and the empty part after A| matches C.
            Assert.True(UpdateCheck.CheckNeedUpdate("1.0.2", "A|B", "1.0.1", "B7"));
            Assert.False(UpdateCheck.CheckNeedUpdate("1.0.2", "A|B", "1.0.1", "C"));
            Assert.True(UpdateCheck.CheckNeedUpdate("1.0.2", "A|", "1.0.1", "C"));

            Assert.True(UpdateCheck.CheckNeedUpdate("1.0.2", "A", "1.0.1", "A1"));
            Assert.False(UpdateCheck.CheckNeedUpdate("1.0.2", "A", "1.0.1", "B"));
        }

        [Fact]
        public void CheckNeedUpdateComparesVersionPartsAsNumbers()
        {
            // Compared as text, 10 would sort before 9. The expected true shows each dotted part
            // is compared as a number.
            Assert.True(UpdateCheck.CheckNeedUpdate("1.0.0.10", "*", "1.0.0.9", "A"));
        }
    }
}
