namespace Origin.Command
{
    /// <summary>
    /// 声明一个命令处理器服务。
    /// </summary>
    public interface ICommandService
    {
        /// <summary>
        /// 返回是否是匹配的命令对象。
        /// </summary>
        /// <typeparam name="TCommand">命令对象类型。</typeparam>
        /// <param name="command">命令对象。</param>
        /// <returns></returns>
        bool IsMatch<TCommand>(TCommand command) where TCommand : ICommand;

        /// <summary>
        /// 执行命令。
        /// </summary>
        /// <typeparam name="TCommand">命令对象类型。</typeparam>
        /// <param name="command">命令对象。</param>
        /// <returns></returns>
        ICommandResult Send<TCommand>(TCommand command) where TCommand : ICommand;
    }


}
