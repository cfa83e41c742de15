/*
 * Collects the raw text of every .config file in a Config folder next to the application's
 * configuration file; Configure's default constructor uses this reader.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Collections.Generic;

namespace Origin.Config
{
    /// <summary>
    /// 系统配置文件读取器
    /// </summary>
    public class ConfigReader : IConfigReader
    {
        /// <summary>
        /// 初始化系统配置文件读取器的新实例
        /// </summary>
        public ConfigReader()
        {
        }

        /// <summary>
        /// 从程序配置指定的配置路径下读取所有的XML格式的配置文件
        /// </summary>
        /// <returns>读取到的所有的配置文件内容</returns>
        public string[] Read()
        {
            if (String.IsNullOrWhiteSpace(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile))
            {
                throw new InvalidOperationException("找不到应用程序配置信息路径。");
            }
            // The folder path is made by cutting the configuration file path at its last slash or
            // backslash, so C:\App\web.config gives C:\App\Config. A path with no separator makes
            // Remove throw ArgumentOutOfRangeException.
            string pathname = String.Format("{0}\\Config", AppDomain.CurrentDomain.SetupInformation.ConfigurationFile.Remove(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile.LastIndexOfAny(new char[] { '\\', '/' })));
            if (Directory.Exists(pathname))
            {
                // The extension match ignores case, so .CONFIG files are read too; subfolders are
                // not searched.
                IEnumerable<string> filenames = Directory.GetFiles(pathname).Where(key => Path.GetExtension(key).Equals(".config", StringComparison.OrdinalIgnoreCase)).ToArray();
                List<string> configs = new List<string>();
                foreach (string filename in filenames)
                {
                    configs.Add(File.ReadAllText(filename, Encoding.UTF8));
                }
                return configs.ToArray();
            }
            // A missing folder yields null while an empty folder yields an empty array, and
            // Configure.Load treats both as having no configuration.
            return null;
        }
    }
}
