// 代替：印章 Web 服务（登录窗口与主窗口“导入数据源”所调用的服务端）。
// 只实现客户端调用的两个接口，每次请求读取单位数据文件（Organizations.xml）：
//   POST .../Service/Api.aspx?Action=OrganizationLogin  表单字段 OrganizationName（AES 加密）、OrganizationPassword（SHA1）、ProduceDate、SalecontractNo
//        → OrganizationLoginResult 的 JSON（Success、Message、Organization）
//   GET  .../ApiGetOrganization?organizationCode=单位编号 → ApiResult 的 JSON（Success、Message、Seals）
// 加密常量与 SealCreatePassword.Helper.EncryptionHelper 相同（占位符保持为占位符）。
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace SealService
{
    /// <summary>
    /// 单位信息
    /// </summary>
    public class Organization
    {
        public string OrganizationId { get; set; }
        public string OrganizationName { get; set; }
        public string OrganizationUSCC { get; set; }
        public string OrganizationPassword { get; set; }
        public List<Seal> Seals { get; set; }
    }

    /// <summary>
    /// 印章信息
    /// </summary>
    public class Seal
    {
        public string SealId { get; set; }
        public string SealContent { get; set; }
        public string SealType { get; set; }
        public string SealStatus { get; set; }
    }

    /// <summary>
    /// 印章 Web 服务（HttpListener 上的 JSON 接口）
    /// </summary>
    public class SealServiceHost : IDisposable
    {
        #region 与 EncryptionHelper 相同的常量
        private const string shal = "<SHA1_SALT>";
        private const string key = "<AES_KEY>";
        private const string pass = "<AES_KEY_PREFIX>";
        #endregion

        private readonly HttpListener listener = new HttpListener();
        private readonly string dataPath;

        /// <summary>
        /// 在 127.0.0.1 的指定端口上开始服务
        /// </summary>
        /// <param name="port">端口</param>
        /// <param name="organizationsPath">单位数据文件路径</param>
        public SealServiceHost(int port, string organizationsPath)
        {
            dataPath = Path.GetFullPath(organizationsPath);
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            listener.Start();
            Thread thread = new Thread(Listen);
            thread.IsBackground = true;
            thread.Start();
        }

        private void Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch
                {
                    return;
                }
                Handle(context);
            }
        }

        private void Handle(HttpListenerContext context)
        {
            int status = 200;
            object result;
            string path = context.Request.Url.AbsolutePath;
            try
            {
                if (path.EndsWith("/Api.aspx", StringComparison.OrdinalIgnoreCase) && context.Request.QueryString["Action"] == "OrganizationLogin")
                {
                    string body;
                    using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                        body = reader.ReadToEnd();
                    result = Login(HttpUtility.ParseQueryString(body, Encoding.UTF8));
                }
                else if (path.EndsWith("/ApiGetOrganization", StringComparison.OrdinalIgnoreCase))
                {
                    result = GetOrganization(context.Request.QueryString["organizationCode"]);
                }
                else
                {
                    status = 404;
                    result = Fail("接口不存在：" + path);
                }
            }
            catch (Exception ex)
            {
                result = Fail(ex.Message);
            }
            string json = JsonConvert.SerializeObject(result);
            Console.WriteLine("{0} {1} → {2}", context.Request.HttpMethod, context.Request.Url.PathAndQuery, json);

            byte[] bytes = Encoding.UTF8.GetBytes(json);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        /// <summary>
        /// 单位登录：解密单位名称（或统一社会信用代码），按 ProduceDate 校验 SHA1 密码
        /// </summary>
        private object Login(NameValueCollection form)
        {
            string name = DecryptionAES(form["OrganizationName"]);
            Organization org = ReadOrganizations().FirstOrDefault(x => x.OrganizationName == name || x.OrganizationUSCC == name);
            if (org == null)
                return Fail("单位不存在！");
            if (!string.Equals(EncryptoSHA1(org.OrganizationPassword, form["ProduceDate"]), form["OrganizationPassword"], StringComparison.OrdinalIgnoreCase))
                return Fail("密码错误！");
            return new
            {
                Success = true,
                Message = "登录成功",
                Time = DateTime.Now,
                Organization = new { org.OrganizationId, org.OrganizationName, org.OrganizationUSCC, org.OrganizationPassword }
            };
        }

        /// <summary>
        /// 取单位的全部印章
        /// </summary>
        private object GetOrganization(string organizationCode)
        {
            Organization org = ReadOrganizations().FirstOrDefault(x => x.OrganizationId == organizationCode);
            if (org == null)
                return Fail("单位不存在！");
            return new { Success = true, Message = "", Time = DateTime.Now, Seals = org.Seals ?? new List<Seal>() };
        }

        private static object Fail(string message)
        {
            return new { Success = false, Message = message, Time = DateTime.Now };
        }

        private List<Organization> ReadOrganizations()
        {
            using (FileStream fs = new FileStream(dataPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                return (List<Organization>)new XmlSerializer(typeof(List<Organization>), new XmlRootAttribute("Organizations")).Deserialize(fs);
        }

        private static string DecryptionAES(string text)
        {
            using (Aes aes = new AesCryptoServiceProvider())
            {
                aes.Key = GetSymmetricVector(key);
                aes.IV = GetSymmetricVector(key);
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                byte[] bytes = Convert.FromBase64String(text);
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }

        private static string EncryptoSHA1(string passWord, string time)
        {
            using (SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider())
                return BitConverter.ToString(sha1.ComputeHash(Encoding.UTF8.GetBytes(passWord + shal + time))).Replace("-", "");
        }

        private static byte[] GetSymmetricVector(string password)
        {
            using (SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider())
            {
                byte[] desData = new byte[16];
                Buffer.BlockCopy(sha1.ComputeHash(Encoding.UTF8.GetBytes(pass + password)), 0, desData, 0, 16);
                return desData;
            }
        }

        /// <summary>
        /// 停止服务
        /// </summary>
        public void Dispose()
        {
            listener.Close();
        }
    }
}
