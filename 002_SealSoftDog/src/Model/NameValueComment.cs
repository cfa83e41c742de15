using System;

namespace Seal.SoftDog.Model
{
    /// <summary>
    /// 字典项（编号、内容、说明）
    /// </summary>
    [Serializable]
    public class NameValueComment
    {
        /// <summary>
        /// 内容
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 编号
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// 说明
        /// </summary>
        public string Comment { get; set; }
    }
}
