using System;
using System.Data;

namespace Origin.Command
{
    /// <summary>
    /// 提供有关正在处理的命令的环境信息并提供对其的访问。
    /// </summary>
    public interface ICommandContext<TCommand> where TCommand : ICommand
    {
        /// <summary>
        /// 获取命令标识。
        /// </summary>
        string CommandId { get; }

        /// <summary>
        /// 获取命令名称。
        /// </summary>
        string CommandName { get; }

        /// <summary>
        /// 获取命令标题。
        /// </summary>
        string CommandCaption { get; }

        /// <summary>
        /// 获取命令类型。
        /// </summary>
        Type CommandType { get; }

        /// <summary>
        /// 获取命令处理器类型。
        /// </summary>
        Type CommandHandler { get; }

        /// <summary>
        /// 获取命令实例。
        /// </summary>
        TCommand Command { get; }
        
        /// <summary>
        /// 获取或设置处理开始时间。
        /// </summary>
        DateTime StartTime { get; set; }

        /// <summary>
        /// 获取或设置处理结束时间。
        /// </summary>
        DateTime EndTime { get; set; }

        /// <summary>
        /// 获取或设置命令处理结果。
        /// </summary>
        ICommandResult CommandResult { get; set; }

        /// <summary>
        /// 获取处理过程中传递数据的容器。
        /// </summary>
        ICommandDictionary Data { get; }

        /// <summary>
        /// 获取或设置异常信息。只有当处理过程中产生异常时，才会被设置值。
        /// </summary>
        Exception Exception { get; set; }
    }

}
