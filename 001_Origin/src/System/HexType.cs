namespace System
{
    /// <summary>
    /// 进制类型
    /// </summary>
    public enum HexType
    {
        /// <summary>
        /// 二进制
        /// </summary>
        H2,

        /// <summary>
        /// 八进制
        /// </summary>
        H8,

        /// <summary>
        /// 十六进制
        /// </summary>
        H16,

        /// <summary>
        /// 十进制
        /// </summary>
        H10,

        /// <summary>
        /// 六十四进制
        /// </summary>
        H64
    }
}
