using System;

namespace Origin.Command
{
    /// <summary>
    /// 一个抽象的命令处理程序对象
    /// </summary>
    public abstract class CommandHandlerBase<TCommand> : ICommandHandler<TCommand> where TCommand : ICommand
    {
        /// <summary>
        /// 获取当前对象是否已经释放
        /// </summary>
        protected bool Disposed;

        /// <summary>
        /// 当在派生类中重写时，用于处理指定的命令
        /// </summary>
        /// <param name="command">需要处理的具体命令实例</param>
        /// <returns>指定命令的执行结果</returns>
        public abstract ICommandResult Handle(TCommand command);

        /// <summary>
        /// 当在发生类中重写时，Command服务程序将会在子程序调用之前初始化当前处理程序实例对象，子类可以通过重写此方法完成对当前对象的初始化工作
        /// </summary>
        /// <param name="context">当前命令的命令上下文对象</param>
        public virtual void Initialize(ICommandContext<TCommand> context)
        {
        }

        /// <summary>
        /// 当在派生类中重写时，命令服务程序将会在执行当前命令之前验证命令的有效性，子类可以通过重写此方法完成对命令的验证工作
        /// </summary>
        /// <param name="context">当前命令的命令上下文对象</param>
        public virtual void OnValidation(ICommandContext<TCommand> context)
        {
        }

        /// <summary>
        /// 当在发生类中重写时，命令服务对象将会在执行完当前命令之后调用此方法，子类可以通过重写此方法完成命令执行完成后需要进行的操作
        /// </summary>
        /// <param name="context">当前命令的命令上下文对象</param>
        public virtual void OnComplate(ICommandContext<TCommand> context)
        {
        }

        /// <summary>
        /// 当在派生类中重写时，命令服务对象在执行当前命令过程中发生任何异常时将会调用此方法，子类可以通过重写此方法完成对异常的处理
        /// </summary>
        /// <param name="context">当前命令的命令上下文对象</param>
        public virtual void OnException(ICommandContext<TCommand> context)
        {
        }

        /// <summary>
        /// 执行当前对象包括托管资源与非托管资源的释放
        /// </summary>
        public virtual void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 终结处理程序对象
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// 析构函数
        /// </summary>
        ~CommandHandlerBase()
        {
            this.Dispose(false);
        }
    }
}
