namespace Origin.Data
{
    /// <summary>
    /// 定义一个排序规则枚举。
    /// </summary>
    public enum OrderType
    {
        /// <summary>
        /// 升序。
        /// </summary>
        Asc = 0,

        /// <summary>
        /// 降序。
        /// </summary>
        Desc = 1
    }
}
