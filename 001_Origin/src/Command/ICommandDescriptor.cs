using System;

namespace Origin.Command
{
    /// <summary>
    /// 定义一个命令处理描述器。
    /// </summary>
    public interface ICommandDescriptor
    {
        /// <summary>
        /// 获取命令名称。
        /// </summary>
        string CommandName { get; set; }

        /// <summary>
        /// 获取命令标题。
        /// </summary>
        string CommandCaption { get; set; }

        /// <summary>
        /// 获取命令类型。
        /// </summary>
        Type CommandType { get; set; }

        /// <summary>
        /// 获取命令处理程序类型。
        /// </summary>
        Type CommandHandlerType { get; set; }

        /// <summary>
        /// 获取或设置命令处理程序。如果是单例，这里保存的命令处理程序的一个实例对象。
        /// </summary>
        object CommandHandler { get; set; }

        /// <summary>
        /// 获取处理程序是否是单例（对处理程序实例的自动管理）。
        /// </summary>
        bool Singleton { get; set; }

    }
}
