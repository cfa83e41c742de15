/*
 * Reads a client settings XML file into a new ModelClientConfig, copying the text of known child
 * elements of the ClientConfig root onto matching properties; unrecognised elements are ignored
 * and absent ones leave the model's defaults.
 */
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
            // If the document root is not named ClientConfig, the loop is skipped and an unfilled
            // model is returned rather than an error.
            XmlNode root = xmldoc.SelectSingleNode("ClientConfig");
            if (root != null)
            {
                XmlNodeList nodeList = root.ChildNodes;
                foreach (var item in nodeList)
                {
                    XmlNode node = (XmlNode)item;
                    if (node.Name.Equals("ServiceAddress"))
                    {
                        clientConfig.ServiceAddress = node.InnerText;
                    }
                    if (node.Name.Equals("SealAddress"))
                    {
                        clientConfig.SealAddress = node.InnerText;
                    }
                    if (node.Name == "IsPassWordLogin")
                    {
                        // XmlConvert.ToBoolean accepts only true, false, 1 or 0, and throws a
                        // FormatException on any other text.
                        clientConfig.IsPassWordLogin = XmlConvert.ToBoolean(node.InnerText);
                    }
                    if (node.Name.Equals("EnableSSL"))
                    {
                        // Only the exact texts False and True change EnableSSL; any other value,
                        // such as lower-case true, leaves it as it was.
                        if (node.InnerText.Equals("False"))
                        {
                            clientConfig.EnableSSL = false;
                        }
                        if (node.InnerText.Equals("True"))
                        {
                            clientConfig.EnableSSL = true;
                        }
                    }
                    if (node.Name.Equals("SystemName"))
                    {
                        clientConfig.SystemName = node.InnerText;
                    }
                }
            }
            return clientConfig;
        }
    }
}
