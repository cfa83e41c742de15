using System;
using System.Xml.Serialization;

namespace Origin.Config
{
    /// <summary>
    /// 表示一个名值配置对象
    /// </summary>
    [Serializable]
    public class NameValueConfig
    {
        /// <summary>
        /// 获取或设置配置的名称
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// 获取或设置配置的值
        /// </summary>
        public string Value
        {
            get;
            set;
        }
    }
}
