using System;

namespace Origin.Reverse
{
    /// <summary>
    /// 导出配置
    /// </summary>
    [Serializable]
    public class ExportConfig
    {
        /// <summary>
        /// 初始化Origin.Reverse.ExportConfig
        /// </summary>
        public ExportConfig()
        {
        }

        /// <summary>
        /// 获取或设置导出类型
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// 获取或设置导出契约名称
        /// </summary>
        public string ContractName { get; set; }

        /// <summary>
        /// 获取或设置导出契约类型
        /// </summary>
        public string ContractType { get; set; }

        /// <summary>
        /// 获取或设置单一模式
        /// </summary>
        public bool Singleton { get; set; }
    }
}
