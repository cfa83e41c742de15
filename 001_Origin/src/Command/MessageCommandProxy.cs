/*
 * Command service that does not run a command's handler. It validates the command locally and
 * posts it to an MSMQ queue as a MessageData body for a queue receiver to execute. It claims only
 * commands that implement IMessageCommand, so a route must list it before any catch-all service.
 * The result it returns only means the message was queued, not that the command itself succeeded.
 */
using System;
using System.Messaging;

namespace Origin.Command
{
    /// <summary>
    /// 表示一个通过消息队列方式发送命令的消息发送代理对象
    /// </summary>
    public class MessageCommandProxy : CommandServiceBase
    {
        /// <summary>
        /// 初始化一个通过消息队列方式发送命令的消息发送代理对象的新实例
        /// </summary>
        /// <param name="path">指定的消息队列路径</param>
        public MessageCommandProxy(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }
            // The XML formatter is told about MessageData so that the queue can serialize and
            // deserialize that body type; the receiving side has to use the same formatter to read
            // it back.
            this.Queue = new MessageQueue(path);
            this.Queue.Formatter = new XmlMessageFormatter(new Type[] { typeof(MessageData) });
        }

        /// <summary>
        /// 获取采用消息队列方式发送消息的消息队列对象
        /// </summary>
        protected MessageQueue Queue
        {
            get;
            set;
        }

        /// <summary>
        /// 当在派生类中重写时，执行以判断当前命令服务提供程序是否适合响应指定的命令
        /// </summary>
        /// <param name="command">需要响应的命令</param>
        /// <returns>适合返回True，否则返回False</returns>
        public override bool IsMatch<T>(T command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            if (command is Origin.Command.IMessageCommand)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 发送一个用于执行的命令
        /// </summary>
        /// <param name="command">执行的命令实例</param>
        /// <returns>指定命令的执行结果</returns>
        public override ICommandResult Send<TCommand>(TCommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            Type commandType = typeof(TCommand);
            // Lookup uses the static type argument TCommand, not the runtime type, so a command
            // passed through a base-typed variable needs a descriptor registered for that base
            // type.
            if (!this.Descriptors.ContainsKey(commandType))
            {
                throw new InvalidOperationException(String.Format("找不到与类型{0}对应的命令处理提供程序。", commandType.FullName));
            }
            ICommandDescriptor descriptor = this.Descriptors[commandType];
            ICommandContext<TCommand> context = this.BuildContext<TCommand>(descriptor, command);
            // A new handler is created for each send and disposed when the using block ends; here
            // it is used only for OnValidation.
            using (ICommandHandler<TCommand> handler = (ICommandHandler<TCommand>)Activator.CreateInstance(descriptor.CommandHandlerType))
            {
                try
                {
                    //命令验证
                    handler.OnValidation(context);
                    //发送消息MessageCommand消息
                    System.Messaging.Message message = new System.Messaging.Message()
                    {
                        Label = command.GetType().Name,
                        Body  = new MessageData()
                        {
                             Type = typeof(TCommand).AssemblyQualifiedName,
                             Data = SerializeHelper.JsonSerialize(command),
                             Time = DateTime.Now
                        }
                    };
                    // Reached only if OnValidation did not throw, so a validation failure posts
                    // nothing and comes back as a failed result. The body carries TCommand's
                    // assembly-qualified name, which the receiver resolves with Type.GetType, and
                    // the command as JSON.
                    this.Queue.Send(message);
                    // The success result is returned directly and is not stored in
                    // context.CommandResult.
                    return new CommandResult()
                    {
                        Success = true,
                        Time    = System.DateTime.Now
                    };
                }
                catch (Exception exception)
                {
                    try
                    {
                        // Any exception from validation, serialization or the queue becomes a
                        // failed result that carries the exception's message.
                        context.CommandResult = new CommandResult()
                        {
                            Success = false,
                            Message = exception.Message,
                            Time = System.DateTime.Now
                        };
                    }
                    catch
                    {
                    }
                    return context.CommandResult;
                }
            }
        }
    }
}
