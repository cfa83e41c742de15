namespace SealCreatePassword.Model
{
    /// <summary>
    /// 密码管家
    /// </summary>
    public class ModelSoftDogModel
    {
        /// <summary>
        /// 企业ID
        /// </summary>
        public string CorpId { get; set; }
        /// <summary>
        /// 企业名称
        /// </summary>
        public string CorpName { get; set; }
        /// <summary>
        /// 固定密码
        /// </summary>
        public string FixedPassword { get; set; }
        /// <summary>
        /// 变量密码
        /// </summary>
        public string VariablePassword { get; set; }
    }
}
