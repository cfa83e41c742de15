using System;

namespace Seal.SoftDog.Model
{
    /// <summary>
    /// 印章使用记录的附件信息
    /// </summary>
    public class ModelAnnex
    {
        /// <summary>
        /// 使用记录编号
        /// </summary>
        public string UsedId { get; set; }

        /// <summary>
        /// 文件名
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// 扩展名
        /// </summary>
        public string Extension { get; set; }

        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// 文件大小
        /// </summary>
        public string Size { get; set; }
    }
}
