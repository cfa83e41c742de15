/*
 * Outcome record that command handlers and services return: a success flag, a message, a code and
 * a timestamp.
 */
using System;

namespace Origin.Command
{
    public class CommandResult : ICommandResult
    {
        public CommandResult()
        {
            // A new result reports failure and is stamped with local time at creation, so a
            // handler has to set Success explicitly to report success.
            this.Success = false;
            this.Time    = System.DateTime.Now;
        }
         /// <summary>
        /// 获取或设置当前命令处理是否成功
        /// </summary>
        public bool Success
        {
            get;
            set;
        }

        /// <summary>
        /// 获取或设置当前命令处理过程中的反馈信息
        /// </summary>
        public string Message
        {
            get;
            set;
        }

        /// <summary>
        /// 获取或设置当前命令处理完成的时间
        /// </summary>
        public DateTime Time
        {
            get;
            set;
        }

        /// <summary>
        /// 获取或设置当前命令处理完成的编码
        /// </summary>
        public string Code
        {
            get;
            set;
        }
    }
}
