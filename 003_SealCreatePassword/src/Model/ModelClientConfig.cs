namespace SealCreatePassword.Model
{
    /// <summary>
    /// 客户端配置类
    /// </summary>
    public class ModelClientConfig
    {
        /// <summary>
        /// 服务地址
        /// </summary>
        public string ServiceAddress { get; set; }
        /// <summary>
        /// 印控地址
        /// </summary>
        public string SealAddress { get; set; }
        /// <summary>
        /// 是否启用SLS加密
        /// </summary>
        public bool EnableSSL { get; set; }
        /// <summary>
        /// 系统名称
        /// </summary>
        public string SystemName { get; set; }
        /// <summary>
        /// 是否用户密码登录
        /// </summary>
        public bool IsPassWordLogin { get; set; }
    }
}
