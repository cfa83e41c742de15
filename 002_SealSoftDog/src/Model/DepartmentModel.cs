namespace Seal.SoftDog.Model
{
    /// <summary>
    /// 部门信息
    /// </summary>
    public class DepartmentModel
    {
        /// <summary>
        /// 部门编号
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// 部门名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Memo { get; set; }
    }
}
