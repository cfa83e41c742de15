/*
 * Helpers for the main window's clock text and for XML configuration files. ReadXmlFile
 * deserializes a file into the requested type. UpdateUpdConfig builds on it to read the update
 * configuration, change two settings and write it back to the same path.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml.Serialization;
using UpdCommon;

namespace SealCreatePassword.Server
{
    /// <summary>
    /// 工具类
    /// </summary>
    public class Utils
    {
        /// <summary>
        /// 获取本机时间（主窗口时钟显示）
        /// </summary>
        /// <returns>日期、时间与星期</returns>
        public static string GetComputerTime()
        {
            DateTime now = DateTime.Now;
            // Produces the "yyyy-MM-dd HH:mm:ss" text followed by the weekday name in the current
            // culture's language.
            return string.Format("{0} {1}", now.ToString("yyyy-MM-dd HH:mm:ss"), CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(now.DayOfWeek));
        }

        /// <summary>
        /// 读取XML文件为对象
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <param name="type">对象类型</param>
        /// <returns>对象</returns>
        public static object ReadXmlFile(string path, Type type)
        {
            // FileShare.ReadWrite lets the file be read while another process has it open for
            // writing.
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                return new XmlSerializer(type).Deserialize(fs);
            }
        }

        /// <summary>
        /// 修改升级配置文件
        /// </summary>
        /// <param name="path">升级配置文件路径</param>
        /// <param name="updateName">升级名称</param>
        /// <param name="enabled">是否启用升级检测</param>
        public static void UpdateUpdConfig(string path, string updateName, bool enabled)
        {
            UpdConfig config = (UpdConfig)ReadXmlFile(path, typeof(UpdConfig));
            config.UpdateName = updateName;
            config.Enabled = enabled;
            // The read has already closed its stream. FileMode.Create needs that, because it
            // truncates this same file before writing.
            using (FileStream fs = new FileStream(path, FileMode.Create))
            {
                new XmlSerializer(typeof(UpdConfig)).Serialize(fs, config);
            }
        }
    }
}
