namespace Seal.SoftDog.Model
{
    public class SoftDogData
    {
        /// <summary>
        /// 单位ID
        /// </summary>
        public string CorpId { get; set; }
        /// <summary>
        /// 单位名称
        /// </summary>
        public string CorpName { get; set; }
        /// <summary>
        /// 固定密码
        ///  </summary>
        public string FixedPassword { get; set; }
        /// <summary>
        /// 可变密码
        ///  </summary>
        public string VariablePassword { get; set; }
    }
}
