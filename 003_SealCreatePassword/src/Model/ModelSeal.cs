namespace SealCreatePassword.Model
{
    /// <summary>
    /// 签注模版印章信息
    /// </summary>
    public class ModelSeal
    {
        /// <summary>
        /// 印章编号
        /// </summary>
        public string SealId { get; set; }

        /// <summary>
        /// 印章内容
        /// </summary>
        public string SealContent { get; set; }

        /// <summary>
        /// 印章类型
        /// </summary>
        public string SealType { get; set; }

        /// <summary>
        /// 印章材质
        /// </summary>
        public string SealMaterial { get; set; }

        /// <summary>
        /// 印章规格
        /// </summary>
        public string SealSpecificationName { get; set; }

    }
}
