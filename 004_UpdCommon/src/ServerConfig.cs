using System.Xml;
using System.Xml.Serialization;

namespace UpdCommon
{
    public class ServerConfig
    {
        /// <summary>
        /// These defaults give a test channel whose "*" flag matches every local flag in
        /// CheckNeedUpdate.
        /// </summary>
        public ServerConfig()
        {
            this.UpdateType = "Test";
            this.ServerVersion = "1.0.0.1";
            this.UpdateFlag = "*";
        }

        [XmlElement]
        public string UpdateType { get; set; }

        [XmlElement]
        public string ServerVersion { get; set; }

        [XmlElement]
        public string UpdateFlag { get; set; }

    }
}
