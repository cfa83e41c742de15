using System;

namespace Origin.Command
{
    /// <summary>
    /// 定义一个命令处理程序。
    /// </summary>
    public interface ICommandHandler<TCommand> : IDisposable where TCommand : ICommand
    {

        /// <summary>
        /// 初始化处理程序上下文。
        /// </summary>
        /// <param name="context">上下文实例。</param>
        void Initialize(ICommandContext<TCommand> context);

        /// <summary>
        /// 执行验证。
        /// </summary>
        /// <param name="context">上下文实例。</param>
        void OnValidation(ICommandContext<TCommand> context);

        /// <summary>
        /// 处理命令。
        /// </summary>
        /// <param name="command">命令实例。</param>
        /// <returns></returns>
        ICommandResult Handle(TCommand command);

        /// <summary>
        /// 执行完毕时被调用。
        /// </summary>
        /// <param name="context">上下文实例。</param>
        void OnComplate(ICommandContext<TCommand> context);

        /// <summary>
        /// 执行异常时被调用。
        /// </summary>
        /// <param name="context">上下文实例。</param>
        void OnException(ICommandContext<TCommand> context);
    }
}
