namespace SealCreatePassword.Model
{
    /// <summary>
    /// 印章账号信息（SealAcount表）
    /// </summary>
    public class ModelSealAccount
    {
        /// <summary>
        /// 机构ID
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 机构名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 统一社会信用代码
        /// </summary>
        public string USCC { get; set; }
        /// <summary>
        /// 登录密码
        /// </summary>
        public string Password { get; set; }
        /// <summary>
        /// 原始密码
        /// </summary>
        public string OldPassword { get; set; }
    }
}
