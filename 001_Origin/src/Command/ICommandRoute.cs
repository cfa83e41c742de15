namespace Origin.Command
{
    /// <summary>
    /// 定义一个命令路由器。
    /// </summary>
    public interface ICommandRoute
    {
        /// <summary>
        /// 获取能处理当前命令的处理器对象。
        /// </summary>
        /// <typeparam name="T">命令类型。</typeparam>
        /// <param name="command">命令对象。</param>
        /// <returns></returns>
        ICommandService Route<T>(T command) where T : ICommand;
    }
}
