/*
 * Finds command handlers by reflection once, when the service is constructed, and dispatches
 * commands to them. GetDescriptors scans the loaded assemblies for concrete types implementing
 * ICommandHandler<T> and records one descriptor per command type, creating a shared instance for
 * handlers marked with SingletonAttribute. Send looks up the descriptor by the command's static
 * type, builds a context through BuildContext, and runs the handler's Initialize, OnValidation and
 * Handle in order. It turns any exception into a failed result, always calls OnComplate, and
 * disposes non-singleton handlers. Failures in the handler's own error and completion hooks go to
 * this class's OnException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Origin.Command
{
    /// <summary>
    /// 定义一个抽象命令处理服务。
    /// </summary>
    public abstract class CommandServiceBase : ICommandService
    {
        /// <summary>
        /// 初始化<see cref="CommandServiceBase"/>的新实例。
        /// </summary>
        public CommandServiceBase()
        {
            // GetDescriptors is virtual and runs here, so an override executes before a derived
            // constructor's body; assemblies loaded after construction are never scanned.
            Descriptors = GetDescriptors();
        }

        /// <summary>
        /// 返回对命令处理程序服务是否可以处理指定类型的命令。
        /// </summary>
        /// <typeparam name="TCommand">命令类型。</typeparam>
        /// <param name="command">命令实例。</param>
        /// <returns></returns>
        public abstract bool IsMatch<TCommand>(TCommand command) where TCommand : ICommand;

        /// <summary>
        /// 获取关联类型的命令处理程序描述器。
        /// </summary>
        protected virtual IDictionary<Type, ICommandDescriptor> Descriptors { get; set; }

        /// <summary>
        /// 获取命令描述器组。
        /// </summary>
        /// <returns></returns>
        protected virtual IDictionary<Type, ICommandDescriptor> GetDescriptors()
        {
            Dictionary<Type, ICommandDescriptor> cmds = new Dictionary<Type, ICommandDescriptor>();
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                // Assemblies and types are skipped by a fixed list of name prefixes, and
                // interfaces and abstract types are skipped because they cannot be instantiated.
                if (assembly.FullName.StartsWith("System") || assembly.FullName.StartsWith("Microsoft") || assembly.FullName.StartsWith("Oniros") || assembly.FullName.StartsWith("Hypnos") || assembly.FullName.StartsWith("mscorlib"))
                    continue;
                foreach (Type type in assembly.GetTypes())
                {
                    if (type.FullName.StartsWith("System") || type.FullName.StartsWith("Microsoft") || type.FullName.StartsWith("mscorlib") || type.IsInterface || type.IsAbstract)
                        continue;
                    Type[] handlerInterfaces = type.GetInterfaces().Where(key => key.IsGenericType && key.GetGenericTypeDefinition() == typeof(ICommandHandler<>)).ToArray();
                    if (handlerInterfaces.Length == 0)
                        continue;
                    // A handler must close ICommandHandler<> over exactly one command type; a type
                    // implementing it for two commands stops the whole scan with an exception.
                    if (handlerInterfaces.Length > 1)
                        throw new InvalidOperationException(string.Format("类型为{0}的命令处理提供程序继承自多个ICommandHandler接口。", type.FullName));
                    Type commandType = handlerInterfaces[0].GetGenericArguments()[0];
                    // The caption comes from a CommandAttribute on the command type when present;
                    // otherwise it falls back to the type name.
                    var commandAttr = (CommandAttribute)commandType.GetCustomAttributes(false).Where(key => typeof(CommandAttribute).IsAssignableFrom(key.GetType())).FirstOrDefault();
                    var singletonAttr = (SingletonAttribute)type.GetCustomAttributes(false).Where(key => typeof(SingletonAttribute).IsAssignableFrom(key.GetType())).FirstOrDefault();
                    ICommandDescriptor descriptor = new CommandDescriptor()
                    {
                        CommandName = commandType.Name,
                        CommandCaption = commandAttr == null ? commandType.Name : commandAttr.Caption,
                        CommandType = commandType,
                        CommandHandlerType = type,
                        Singleton = singletonAttr != null
                    };
                    // A singleton handler is created once, here, through its parameterless
                    // constructor, and that one instance serves every Send for its command type.
                    if (descriptor.Singleton)
                        descriptor.CommandHandler = Activator.CreateInstance(descriptor.CommandHandlerType);
                    // Each command type may map to only one handler; a second handler for the same
                    // command throws.
                    if (cmds.ContainsKey(commandType))
                        throw new InvalidOperationException(string.Format("类型为{0}的命令与多个命令处理提供程序关联。", commandType.FullName));
                    cmds.Add(commandType, descriptor);
                }
            }
            return cmds;
        }

        /// <summary>
        /// 执行特定命令。
        /// </summary>
        /// <typeparam name="TCommand"></typeparam>
        /// <param name="command"></param>
        /// <returns></returns>
        public virtual ICommandResult Send<TCommand>(TCommand command) where TCommand : ICommand
        {
            if (command == null)
                throw new ArgumentNullException("command");
            // The key is the compile-time TCommand, not command.GetType(), so sending a derived
            // command through a variable typed as its base looks up the base type's handler.
            Type commandType = typeof(TCommand);
            if (!Descriptors.ContainsKey(commandType))
                throw new InvalidOperationException(string.Format("找不到与类型{0}对应的命令处理提供程序。", commandType.FullName));
            ICommandDescriptor descriptor = Descriptors[commandType];
            var context = BuildContext(descriptor, command);
            ICommandHandler<TCommand> handler = null;
            if (descriptor.Singleton)
                handler = (ICommandHandler<TCommand>)descriptor.CommandHandler;
            else
                handler = (ICommandHandler<TCommand>)Activator.CreateInstance(descriptor.CommandHandlerType);

            try
            {
                context.StartTime = DateTime.Now;
                handler.Initialize(context);
                handler.OnValidation(context);
                context.CommandResult = handler.Handle(command);
                return context.CommandResult;
            }
            catch (Exception exception)
            {
                try
                {
                    // The exception chain is followed to its innermost exception, whose message
                    // becomes the failure result's Message.
                    for (; exception.InnerException != null; exception = exception.InnerException) ;
                    context.CommandResult = new CommandResult()
                    {
                        Success = false,
                        Message = exception.Message,
                        Time = DateTime.Now
                    };
                    context.Exception = exception;
                    // The handler's OnException runs after the failed result is stored, so it can
                    // inspect context.Exception or replace context.CommandResult, which is what
                    // Send returns.
                    handler.OnException(context);
                }
                catch (Exception internalException)
                {
                    try
                    {
                        // Errors from the handler's OnException go to the service's OnException,
                        // and anything thrown there is swallowed so Send still returns a result.
                        OnException(internalException);
                    }
                    catch{
                        
                    }
                }
                return context.CommandResult;
            }
            finally
            {
                try
                {
                    context.EndTime = DateTime.Now;
                    // OnComplate runs on success and failure alike, after EndTime is set.
                    handler.OnComplate(context);
                }
                catch (Exception internalException)
                {
                    try
                    {
                        OnException(internalException);
                    }
                    catch
                    {

                    }
                }
                // Only per-call handlers are disposed; a singleton instance stays alive inside its
                // descriptor for later calls.
                if (!descriptor.Singleton)
                    handler.Dispose();
            }
            
        }

        /// <summary>
        /// 获取命令上下文对象。
        /// </summary>
        /// <typeparam name="TCommand">命令类型。</typeparam>
        /// <param name="descriptor"></param>
        /// <param name="command">命令实例。</param>
        /// <returns></returns>
        protected virtual ICommandContext<TCommand> BuildContext<TCommand>(ICommandDescriptor descriptor, TCommand command) where TCommand : ICommand
        {
            if (descriptor == null)
                throw new ArgumentNullException("descriptor");
            if (command == null)
                throw new ArgumentNullException("command");
            // Derived services can override this method to supply their own context type; the
            // default wraps the descriptor and command in a CommandContext.
            return new CommandContext<TCommand>(descriptor, command);
        }

        /// <summary>
        /// 执行异常时引发。
        /// </summary>
        /// <param name="exception"></param>
        protected virtual void OnException(Exception exception)
        { 
            
        }
    }
}
