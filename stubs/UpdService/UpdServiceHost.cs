// 代替：升级检测 WebService（UpdCommon.UpdCheckService.UpdCheckService 所调用的服务端，命名空间 http://tempuri.org/）。
// 只实现客户端调用的 SOAP 1.1 方法 GetSoftVersion(updateName, ref flag)：
// 每次请求读取 UpdCommon.ServerConfig 文件，返回其中的 ServerVersion，并把 flag 置为其中的 UpdateFlag。
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using UpdCommon;

namespace UpdService
{
    /// <summary>
    /// 升级服务（HttpListener 上的 SOAP 1.1）
    /// </summary>
    public class UpdServiceHost : IDisposable
    {
        private const string Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private const string Tempuri = "http://tempuri.org/";

        private readonly HttpListener listener = new HttpListener();
        private readonly string configPath;

        /// <summary>
        /// 在 127.0.0.1 的指定端口上开始服务
        /// </summary>
        /// <param name="port">端口</param>
        /// <param name="serverConfigPath">ServerConfig 文件路径</param>
        public UpdServiceHost(int port, string serverConfigPath)
        {
            configPath = Path.GetFullPath(serverConfigPath);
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
            string body;
            try
            {
                XmlDocument request = new XmlDocument();
                request.Load(context.Request.InputStream);
                XmlNamespaceManager ns = new XmlNamespaceManager(request.NameTable);
                ns.AddNamespace("soap", Soap);
                ns.AddNamespace("t", Tempuri);
                XmlNode call = request.SelectSingleNode("/soap:Envelope/soap:Body/t:GetSoftVersion", ns);
                if (call == null)
                    throw new InvalidOperationException("服务器无法识别此请求。");
                XmlNode updateName = call.SelectSingleNode("t:updateName", ns);
                Console.WriteLine("GetSoftVersion({0})", updateName == null ? "" : updateName.InnerText);

                ServerConfig config;
                using (FileStream fs = new FileStream(configPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    config = (ServerConfig)new XmlSerializer(typeof(ServerConfig)).Deserialize(fs);

                body = Envelope(w =>
                {
                    w.WriteStartElement("GetSoftVersionResponse", Tempuri);
                    w.WriteElementString("GetSoftVersionResult", Tempuri, config.ServerVersion);
                    w.WriteElementString("flag", Tempuri, config.UpdateFlag);
                    w.WriteEndElement();
                });
            }
            catch (Exception ex)
            {
                status = 500;
                body = Envelope(w =>
                {
                    w.WriteStartElement("soap", "Fault", Soap);
                    w.WriteElementString("faultcode", "soap:Server");
                    w.WriteElementString("faultstring", ex.Message);
                    w.WriteEndElement();
                });
            }

            byte[] bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private static string Envelope(Action<XmlWriter> writeBody)
        {
            StringBuilder sb = new StringBuilder();
            using (XmlWriter w = XmlWriter.Create(sb, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                w.WriteStartElement("soap", "Envelope", Soap);
                w.WriteStartElement("soap", "Body", Soap);
                writeBody(w);
                w.WriteEndElement();
                w.WriteEndElement();
            }
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + sb;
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
