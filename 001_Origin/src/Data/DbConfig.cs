using Origin.Config;
using System;

namespace Origin.Data
{
    /// <summary>
    /// 数据框架配置信息类。
    /// </summary>
    [Serializable]
    public class DbConfig
    {
        /// <summary>
        /// 获取或设置数据库名称。
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 获取或设置数据库类型。
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// 获取或设置操作超时时间。
        /// </summary>
        public int CommandTimeout { get; set; }

        /// <summary>
        /// 获取或设置数据库请求监听器。
        /// </summary>
        public string Listeners { get; set; }

        /// <summary>
        /// 获取或设置数据库提供工厂类全名。
        /// </summary>
        public string Provider { get; set; }

        /// <summary>
        /// 获取或设置数据库连接字符串。
        /// </summary>
        public string ConnectionString { get; set; }
    }
}
