namespace Seal.SoftDog.Model
{
    /// <summary>
    /// 一次性密码实体
    /// </summary>
    public class DisposableLHistoryModel
    {
        /// <summary>
        /// Gets or sets 印章ID
        /// </summary>
        public string SignetId { get; set; }

        /// <summary>
        /// Gets or sets 印章规格
        /// </summary>
        public string SignetSpecification { get; set; }
        
        /// <summary>
        /// Gets or sets 印章类型名称
        /// </summary>
        public string SignetTypeName { get; set; }

        /// <summary>
        /// Gets or sets 印章归属部门名称
        /// </summary>
        public string DepartmentName { get; set; }

        /// <summary>
        /// Gets or sets 单据类型名称
        /// </summary>
        public string BillTypeName { get; set; }

        /// <summary>
        /// 记录创建时间
        /// </summary>
        public string CreateTime { get; set; }

        /// <summary>
        /// Gets or sets 印章内容
        /// </summary>
        public string SignetContent { get; set; }

        /// <summary>
        /// Gets or sets 使用期限类型
        /// </summary>
        public string DueTime { get; set; }

        /// <summary>
        /// Gets or sets 备注
        /// </summary>
        public string Comment { get; set; }
    }
}
