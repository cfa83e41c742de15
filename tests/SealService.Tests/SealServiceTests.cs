/*
 * Drives account login and data import against a SealServiceHost that each test starts on a free
 * loopback port and disposes afterwards. Login posts the AES-encrypted organization name, a SHA1
 * of the password salted with a timestamp, that timestamp and an MD5 value to the
 * OrganizationLogin action. GetOrganization fetches an organization's seals by its code. The
 * import test keeps only seals in the two accepted states and stores them, with the account taken
 * from the login reply, in a fresh ProgramDatabase so that a later login can work offline.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Net;
using System.Net.Sockets;
using SealCreatePassword.Helper;
using SealCreatePassword.Model;
using SealCreatePassword.Server;
using SealService;
using SealCreatePassword.Tests;
using Xunit;

// 导入时程序经 dynamic 读取本程序集的匿名类型
[assembly: InternalsVisibleTo("SealCreatePassword")]

namespace SealService.Tests
{
    /// <summary>
    /// 账号登录（P3）与导入数据源（P5）：请求按 Login.btnLogin_Click、MainWindow.rbImportData_Click 的方式发往印章服务替身。
    /// </summary>
    public class SealServiceTests : IDisposable
    {
        /// <summary>
        /// host owns the running service. Dispose stops it, so each test gets its own instance and
        /// port.
        /// </summary>
        private readonly SealServiceHost host;
        private readonly string address;

        public SealServiceTests()
        {
            // Port 0 lets the operating system pick a free port. The listener is stopped straight
            // away so that SealServiceHost can bind that port.
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            host = new SealServiceHost(port, "Organizations.xml");
            address = "http://127.0.0.1:" + port;
        }

        public void Dispose()
        {
            host.Dispose();
        }

        private OrganizationLoginResult Login(string userName, string password)
        {
            string responseUrl = $@"{address}/Service/Api.aspx?Action=OrganizationLogin";
            // The same 14-digit yyyyMMddHHmmss value is sent as ProduceDate and used as the SHA1
            // salt. The two must come from one value for the password hash to match.
            string timeStamp = DateTime.Now.ToString("yyyyMMddHHmmss");
            string result = System.HttpHelper.Post(responseUrl, new
            {
                OrganizationName = EncryptionHelper.EncroptionAES(userName.Trim()),
                OrganizationPassword = EncryptionHelper.EncryptoSHA1(password.Trim(), timeStamp),
                ProduceDate = timeStamp,
                SalecontractNo = EncryptionHelper.EncryptoMD5()
            }, 300);
            return System.SerializeHelper.JsonDesrialize<OrganizationLoginResult>(result);
        }

        private ApiResult GetOrganization(string organizationCode)
        {
            string url = address + "/ApiGetOrganization";
            return System.SerializeHelper.JsonDesrialize<ApiResult>(System.HttpHelper.Get(url, new { organizationCode }, 300, null, null));
        }

        [Fact]
        public void AccountLoginReturnsTheOrganization()
        {
            var res = Login("某某科技有限公司", "123456");
            Assert.True(res.Success);
            // 与 btnLogin_Click 相同；主窗口、改密与一次性密码窗口把这些成员当作字符串读取
            dynamic organization = System.SerializeHelper.JsonDesrialize<ExpandoObject>(System.SerializeHelper.JsonSerialize(res.Organization));
            organization.OldPassword = organization.OrganizationPassword;
            string organizationCode = organization.OrganizationId;
            string unitName = organization.OrganizationName;
            Assert.Equal("1001", organizationCode);
            Assert.Equal("某某科技有限公司", unitName);
            Assert.Equal("91110000MA0000001X", organization.OrganizationUSCC);
            Assert.True("123456".Equals(organization.OldPassword));

            // A wrong password and an unknown organization both return Success false, each with
            // its own message.
            res = Login("某某科技有限公司", "654321");
            Assert.False(res.Success);
            Assert.Equal("密码错误！", res.Message);
            res = Login("无此单位", "123456");
            Assert.False(res.Success);
            Assert.Equal("单位不存在！", res.Message);
        }

        [Fact]
        public void ImportDataGetsTheOrganizationSeals()
        {
            // Here Organization is used directly as dynamic, without the ExpandoObject round trip.
            dynamic organization = Login("某某科技有限公司", "123456").Organization;
            string organizationCode = organization.OrganizationId;
            ApiResult entity = GetOrganization(organizationCode);
            Assert.True(entity.Success);

            // 与导入时相同：只取“已交付”“已备案”的印章
            List<ModelSealInfo> listSealInfo = new List<ModelSealInfo>();
            foreach (dynamic item in entity.Seals)
            {
                // The items are dynamic JSON values, so each one is turned into a string before it
                // is compared or copied. Of the three seals returned, two pass the status filter.
                if (item.SealStatus.ToString().Equals("已交付") || item.SealStatus.ToString().Equals("已备案"))
                    listSealInfo.Add(new ModelSealInfo { SealId = item.SealId.ToString(), SealContent = item.SealContent.ToString(), SealTypeName = item.SealType.ToString() });
            }
            Assert.Equal(3, entity.Seals.Count);
            Assert.Equal(new[] { "1101000000001", "1101000000002" }, listSealInfo.ConvertAll(x => x.SealId));
            Assert.Equal("财务专用章", listSealInfo[1].SealTypeName);

            // 存入本地库：账号取自服务返回的单位对象，之后可离线登录
            using (ProgramDatabase db = new ProgramDatabase())
            {
                // AddAcountInfo receives an anonymous object built here and reads it through
                // dynamic. Anonymous types are internal, which is why this assembly grants
                // InternalsVisibleTo to SealCreatePassword.
                ServerSealInfo.serverSealInfo.AddAcountInfo(db.ConnectionString, () => new { Id = organization.OrganizationId, Name = organization.OrganizationName, USCC = organization.OrganizationUSCC, Password = organization.OrganizationPassword });
                Assert.True(ServerSealInfo.serverSealInfo.AddListSealInfo(db.ConnectionString, listSealInfo));
                ModelSealAccount account = ServerSealInfo.serverSealInfo.GetSealAccount(db.ConnectionString).Single();
                Assert.Equal("1001", account.Id);
                // The stored password is the one the service returned, so it matches the login
                // password.
                Assert.Equal("123456", account.Password);
                Assert.Equal(2, ServerSealInfo.serverSealInfo.GetSealInfo(db.ConnectionString).Count);
            }

            // An unknown organization code comes back as Success false rather than as an
            // exception.
            Assert.False(GetOrganization("9999").Success);
        }
    }
}
