namespace UpdCommon
{
    /// <summary>
    /// 文件碎片读取位置标志
    /// </summary>
    public class FileCutFlag
    {
        /// <summary>
        /// 开始位置
        /// </summary>
        public int Start { get; set; }

        /// <summary>
        /// 结束位置（含）
        /// </summary>
        public int End { get; set; }
    }
}
