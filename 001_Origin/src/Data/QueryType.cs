namespace Origin.Data
{
    /// <summary>
    /// 定义一个查询类型枚举。
    /// </summary>
    public enum QueryType
    {
        /// <summary>
        /// 等于。
        /// </summary>
        Equal,

        /// <summary>
        /// 不等于。
        /// </summary>
        NotEqual,

        /// <summary>
        /// 大于。
        /// </summary>
        Greater,

        /// <summary>
        /// 大于等于。
        /// </summary>
        GreaterOrEqual,

        /// <summary>
        /// 小于。
        /// </summary>
        Less,

        /// <summary>
        /// 小于等于。
        /// </summary>
        LessOrEqual,

        /// <summary>
        /// 包含。
        /// </summary>
        Like,

        /// <summary>
        /// 全包含。
        /// </summary>
        FullLike,

        /// <summary>
        /// 包含左边。
        /// </summary>
        LeftLike,

        /// <summary>
        /// 包含右边。
        /// </summary>
        RightLike,

        /// <summary>
        /// 不包含。
        /// </summary>
        NotLike,

        /// <summary>
        /// 不全包含。
        /// </summary>
        NotFullLike,

        /// <summary>
        /// 不包含左边。
        /// </summary>
        NotLeftLike,

        /// <summary>
        /// 不包含右边。
        /// </summary>
        NotRightLike
    }
}
