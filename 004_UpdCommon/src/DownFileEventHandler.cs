namespace UpdCommon
{
    /// <summary>
    /// 已下载大小
    /// </summary>
    /// <param name="fileName">文件名称</param>
    /// <param name="downLength">已下载的文件字节大小</param>
    /// <param name="totalLength">远程文件字节大小</param>
    public delegate void DownFileEventHandler(string fileName, long downLength, long totalLength);

    /// <summary>
    /// 原文件下载完成
    /// </summary>
    /// <param name="fileName">文件名称</param>
    public delegate void DownFileCompleteEventHandler(string fileName);
}
