/*
 * Holds update settings as XML in ElmeViaUpd.cfg under the application's base directory.
 * ReadConfig deserializes that file into a new UpdConfig, and WriteConfig serializes the current
 * instance back over it. Both use XmlSerializer, so each public read-write property is stored as
 * an element under its own name, while the private static ConfigPath is not stored.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace UpdCommon
{
    /// <summary>
    /// 升级配置（程序目录下的 ElmeViaUpd.cfg）
    /// </summary>
    public class UpdConfig
    {
        /// <summary>
        /// 是否启用升级检测
        /// </summary>
        [XmlElement]
        public bool Enabled { get; set; }

        /// <summary>
        /// 升级服务地址
        /// </summary>
        [XmlElement]
        public string Server { get; set; }

        /// <summary>
        /// 升级名称
        /// </summary>
        [XmlElement]
        public string UpdateName { get; set; }

        /// <summary>
        /// 本地软件版本
        /// </summary>
        [XmlElement]
        public string SoftVersion { get; set; }

        /// <summary>
        /// 升级标记，用于分版本
        /// </summary>
        [XmlElement]
        public string UpdateFlag { get; set; }

        /// <summary>
        /// 下载缓冲区大小（字节）
        /// </summary>
        [XmlElement]
        public int BufferSize { get; set; }

        /// <summary>
        /// 配置文件路径
        /// </summary>
        private static string ConfigPath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ElmeViaUpd.cfg"); }
        }

        /// <summary>
        /// 读取配置文件
        /// </summary>
        /// <returns>升级配置</returns>
        public static UpdConfig ReadConfig()
        {
            // FileShare.ReadWrite lets the file be read while another process has it open for
            // writing. A missing file throws, and XML that does not match UpdConfig makes
            // Deserialize throw InvalidOperationException.
            using (FileStream fs = new FileStream(ConfigPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                return (UpdConfig)new XmlSerializer(typeof(UpdConfig)).Deserialize(fs);
            }
        }

        /// <summary>
        /// 保存配置文件
        /// </summary>
        public void WriteConfig()
        {
            // FileMode.Create empties an existing file first, so the file then holds only this
            // instance's values.
            using (FileStream fs = new FileStream(ConfigPath, FileMode.Create))
            {
                new XmlSerializer(typeof(UpdConfig)).Serialize(fs, this);
            }
        }
    }
}
