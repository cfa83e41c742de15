using System;

using System.Xml;

namespace SealCreatePassword.Server
{
    public class ClientConfig
    {
        public static SealCreatePassword.Model.ModelClientConfig ReadFile(string path)
        {
            SealCreatePassword.Model.ModelClientConfig clientConfig = new Model.ModelClientConfig();

            XmlDocument xmldoc = new XmlDocument();
            xmldoc.Load(path);
            XmlNode xn2 = xmldoc.SelectSingleNode("ClientConfig");
            if (xn2 != null)
            {
                XmlNodeList nodeList = xn2.ChildNodes;
                foreach (var item in nodeList)
                {
                    XmlNode element1 = (XmlNode)item;
                    if (element1.Name.Equals("ServiceAddress"))
                    {
                        clientConfig.ServiceAddress = element1.InnerText;
                    }
                    if (element1.Name.Equals("SealAddress"))
                    {
                        clientConfig.SealAddress = element1.InnerText;
                    }
                    if (element1.Name == "IsPassWordLogin")
                    {
                        clientConfig.IsPassWordLogin = XmlConvert.ToBoolean(element1.InnerText);
                    }
                    if (element1.Name.Equals("EnableSSL"))
                    {
                        if (element1.InnerText.Equals("False"))
                        {
                            clientConfig.EnableSSL = false;
                        }
                        if (element1.InnerText.Equals("True"))
                        {
                            clientConfig.EnableSSL = true;
                        }
                    }
                    if (element1.Name.Equals("SystemName"))
                    {
                        clientConfig.SystemName = element1.InnerText;
                    }
                }
            }
            return clientConfig;
        }
    }
}
