/*
 * Queue consumer that executes commands posted as MessageData bodies. Receive runs a background
 * loop that takes each body off an MSMQ queue, resolves its type name, deserializes the JSON
 * command and invokes this service's own generic Send for that type. Send then runs the handler
 * pipeline of validation, initialization and handling, followed by the exception and completion
 * hooks. IsMatch always returns false, so a CommandRoute never selects this service and commands
 * arrive only through the queue. The closed Send method for each command type is cached in a
 * static dictionary shared by all instances.
 */
using System;
using System.Messaging;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Services;
using Origin.Threading;

namespace Origin.Command
{
    /// <summary>
    /// 表示采用消息队列方式执行命令的命令服务对象
    /// </summary>
    public class MessageCommandService : CommandServiceBase
    {
        /// <summary>
        /// 获取提供程序方法调用缓冲字典
        /// </summary>
        static MessageCommandService()
        {
            dictionary = new Dictionary<Type, MethodInfo>();
            synchro = new ReaderWriterLockSafe();
        }

        /// <summary>
        /// 获取或设置提供程序方法调用缓冲字典
        /// </summary>
        static IDictionary<Type, MethodInfo> dictionary { get; set; }

        /// <summary>
        /// 获取或设置线程读写锁对象
        /// </summary>
        static ReaderWriterLockSafe synchro { get; set; }

        /// <summary>
        /// 初始化表示采用消息队列方式执行命令的命令服务对象的新实例
        /// </summary>
        public MessageCommandService(
            string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }
            // This is the same XmlMessageFormatter setup as the sending proxy, so bodies written
            // there read back here as MessageData.
            this.Queue = new MessageQueue(path);
            this.Queue.Formatter = new XmlMessageFormatter(new Type[] { typeof(MessageData) });
            // Picks the first public generic method named Send that takes one parameter assignable
            // to ICommand, or null if none matches; Receive closes it over each incoming command
            // type with MakeGenericMethod.
            this.Method = (from key in this.GetType().GetMethods()
                           where key.Name == "Send" &&
                                 key.IsGenericMethod && 
                                 key.GetParameters().Length == 1 && 
                                 typeof(ICommand).IsAssignableFrom(key.GetParameters()[0].ParameterType)
                           select key).FirstOrDefault();
        }

        /// <summary>
        /// 获取采用消息队列方式接收消息的消息队列对象
        /// </summary>
        protected MessageQueue Queue
        {
            get;
            set;
        }

        /// <summary>
        /// 获取指定的发送方法
        /// </summary>
        protected MethodInfo Method
        {
            get;
            set;
        }

        /// <summary>
        /// 开启接收
        /// </summary>
        public virtual void Receive()
        {
            // The loop has no exit condition, so it runs for the life of the process. Each loop
            // handles messages one at a time, and calling Receive twice starts two loops reading
            // the same queue.
            Task.Factory.StartNew(() => {
                while (true)
                {
                    try
                    {
                        // Receive blocks until a message arrives and removes it from the queue, so
                        // a message whose execution later fails is not read again.
                        MessageData data = (MessageData)this.Queue.Receive().Body;
                        // Lookup ignores case and returns null instead of throwing. A type name
                        // that does not resolve, or a type that does not implement
                        // IMessageCommand, causes the message to be dropped without a log entry.
                        Type type = Type.GetType(data.Type, false, true);
                        if (type != null && typeof(IMessageCommand).IsAssignableFrom(type))
                        {
                            MethodInfo method = null;
                            object command = SerializeHelper.JsonDesrialize(data.Data, type);
                            // The check and the add happen inside one upgradeable read section, so
                            // a second loop sharing the static cache cannot slip in between them
                            // and make dictionary.Add throw on a duplicate key.
                            synchro.EnterUpgradeableReadLock();
                            try
                            {
                                if (dictionary.ContainsKey(type))
                                {
                                    method = dictionary[type];
                                }
                                else
                                {
                                    // Closes the generic Send over the deserialized command's
                                    // runtime type, for example Send<MyCommand>, so the descriptor
                                    // lookup inside Send sees that concrete type.
                                    method = this.Method.MakeGenericMethod(command.GetType());
                                    synchro.EnterWriteLock();
                                    try{
                                        dictionary.Add(type, method);
                                    }
                                    finally{
                                        synchro.ExitWriteLock();
                                    }
                                }
                            }
                            finally{
                                synchro.ExitUpgradeableReadLock();
                            }
                            // Invoked after the lock is released, so a slow handler does not hold
                            // up other threads using the cache. Exceptions raised inside Send's
                            // own try become results there. Anything thrown before that try, such
                            // as a missing descriptor, reaches the catch below wrapped in
                            // TargetInvocationException.
                            method.Invoke(this, new object[] { command });
                        }
                    }
                    catch (Exception exception) when (!(exception is ThreadAbortException))
                    {
                        // Any failure other than a thread abort is logged, then the loop pauses
                        // for one second before the next Receive, so a lasting failure such as an
                        // unreachable queue does not spin the loop.
                        NoteHelper.AddNote("~/Note/Command", "接收或执行消息队列命令时产生的异常", exception, true);
                        Thread.Sleep(1000);
                    }
                }
            });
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
            // Keyed by the static type argument, which on the queue path is the command's runtime
            // type because Receive closes Send over it.
            if (!this.Descriptors.ContainsKey(commandType))
            {
                throw new InvalidOperationException(String.Format("找不到与类型{0}对应的命令处理提供程序。", commandType.FullName));
            }
            ICommandDescriptor descriptor = this.Descriptors[commandType];
            ICommandContext<TCommand> context = this.BuildContext<TCommand>(descriptor, command);
            // A new handler per command; it is disposed only after OnComplate has run, because the
            // finally block runs inside the using.
            using (ICommandHandler<TCommand> handler = (ICommandHandler<TCommand>)Activator.CreateInstance(descriptor.CommandHandlerType))
            {
                // Order matters here: OnValidation runs before Initialize, and Handle's result is
                // stored in the context before it is returned so that OnComplate can read it.
                try
                {
                    //命令验证
                    handler.OnValidation(context);
                    //执行初始化
                    handler.Initialize(context);
                    //执行命令
                    context.CommandResult = handler.Handle(command);
                    return context.CommandResult;
                }
                catch (Exception exception)
                {
                    try
                    {
                        // The failed result and the exception are put on the context before
                        // OnException runs, so the handler can inspect or replace CommandResult;
                        // whatever the context holds afterwards is returned. Exceptions from
                        // OnException itself are swallowed.
                        context.CommandResult = new CommandResult()
                        {
                            Success = false,
                            Message = exception.Message,
                            Time = System.DateTime.Now
                        };
                        context.Exception = exception;
                        handler.OnException(context);
                    }
                    catch
                    {
                    }
                    return context.CommandResult;
                }
                finally
                {
                    // OnComplate runs on both the success and the failure path, after the return
                    // value has been chosen; its own exceptions are swallowed so they cannot
                    // replace that value.
                    try
                    {
                        //对接指行之后
                        handler.OnComplate(context);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// 当在派生类中重写时，执行以判断当前命令服务提供程序是否适合响应指定的命令
        /// </summary>
        /// <param name="command">需要响应的命令</param>
        /// <returns>适合返回True，否则返回False</returns>
        public override bool IsMatch<T>(T command)
        {
            // Returning false keeps routes from sending commands here; this service is fed only by
            // Receive.
            return false;
        }
    }
}
