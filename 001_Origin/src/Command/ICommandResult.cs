using System;

namespace Origin.Command
{
    /// <summary>
    /// 声明一个对命令执行的结果。
    /// </summary>
    public interface ICommandResult
    {
        /// <summary>
        /// 获取或设置对命令处理是否成功。
        /// </summary>
        bool Success { get; set; }

        /// <summary>
        /// 获取或设置执行过程中返回的消息。
        /// </summary>
        string Message { get; set; }

        /// <summary>
        /// 获取或设置处理时间。
        /// </summary>
        DateTime Time { get; set; }

        /// <summary>
        /// 获取或设置返回码。
        /// </summary>
        string Code { get; set; }
    }
}
