/*
 * Catch-all command service that claims every non-null command and leaves execution to the Send it
 * inherits from CommandServiceBase.
 */
using System;

namespace Origin.Command
{
    /// <summary>
    /// 一个用于提供处理所有命令的命令服务提供程序
    /// </summary>
    public class CommandService : CommandServiceBase
    {
        /// <summary>
        /// 初始化用于提供处理所有命令的命令服务提供程序的新实例
        /// </summary>
        public CommandService()
        {
        }

        /// <summary>
        /// 当在派生类中重写时，执行以判断当前命令服务提供程序是否适合响应指定的命令
        /// </summary>
        /// <param name="command">需要响应的命令</param>
        /// <returns>适合返回True，否则返回False</returns>
        public override bool IsMatch<T>(T command)
        {
            // Null is rejected with ArgumentNullException; any other command, whatever its type,
            // is reported as a match.
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            if (command != null)
            {
                return true;
            }
            return false;
        }
    }
}
