/*
 * Exercises the command bus. Commanding.Send finds the handler for a command's type. A handler
 * marked [Singleton] is reused, while an unmarked one is made fresh for each send. A validation
 * failure comes back as a failed result, and a command with no handler throws. A second test sends
 * a message command through a local message queue inside a separate application domain and waits
 * for its handler to run. Handlers report back through static fields and a static blocking
 * collection, because the test never holds the handler instances.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Messaging;
using System.Threading;
using System.Threading.Tasks;
using Origin.Command;
using Xunit;

namespace Origin.Tests
{
    public class CommandTests
    {
        /// <summary>
        /// The attribute's text is the caption the bus passes on; the test reads it back through
        /// CountHandler.Completed.
        /// </summary>
        [Command("计数")]
        public class CountCommand : ICommand
        {
            public string CommandId { get; set; }
            public bool Fail { get; set; }
        }

        [Singleton]
        public class CountHandler : CommandHandlerBase<CountCommand>
        {
            /// <summary>
            /// This instance counter keeps climbing across sends only because [Singleton] makes the
            /// bus reuse this one object.
            /// </summary>
            private int count;
            /// <summary>
            /// Static, so that after Send returns the test can inspect the last failed context and
            /// the last caption.
            /// </summary>
            public static ICommandContext<CountCommand> Failed;
            public static string Completed;

            public override void OnValidation(ICommandContext<CountCommand> context)
            {
                // Throws an outer exception around an ArgumentException. The test expects both the
                // failed result and OnException to report the inner one (message 计数失败), not the
                // wrapper.
                if (context.Command.Fail)
                    throw new InvalidOperationException("外层", new ArgumentException("计数失败"));
            }

            public override ICommandResult Handle(CountCommand command)
            {
                return new CommandResult() { Success = true, Code = (++count).ToString() };
            }

            public override void OnException(ICommandContext<CountCommand> context) { Failed = context; }

            public override void OnComplate(ICommandContext<CountCommand> context) { Completed = context.CommandCaption; }
        }

        public class EchoCommand : ICommand
        {
            public string CommandId { get; set; }
        }

        public class EchoHandler : CommandHandlerBase<EchoCommand>
        {
            /// <summary>
            /// Without [Singleton], a new handler is created for each send, so this counter is 1
            /// every time.
            /// </summary>
            private int count;
            public override ICommandResult Handle(EchoCommand command)
            {
                return new CommandResult() { Success = true, Code = (++count).ToString(), Message = command.CommandId };
            }
        }

        public class OrphanCommand : ICommand
        {
            /// <summary>
            /// The id is fixed and no handler for this type exists in the test, so sending it must
            /// throw.
            /// </summary>
            public string CommandId { get { return "orphan"; } }
        }

        [Fact]
        public void CommandingSendsToTheHandler()
        {
            ICommandResult first = Commanding.Send(new CountCommand() { CommandId = "1" });
            ICommandResult second = Commanding.Send(new CountCommand() { CommandId = "2" });
            Assert.True(second.Success);
            // Worked example: if the first send returns Code 5, the second returns 6, because both
            // went to the same counter.
            Assert.Equal(int.Parse(first.Code) + 1, int.Parse(second.Code));   // [Singleton]：同一处理程序
            Assert.Equal("计数", CountHandler.Completed);

            Assert.Equal("1", Commanding.Send(new EchoCommand() { CommandId = "a" }).Code);
            Assert.Equal("1", Commanding.Send(new EchoCommand() { CommandId = "b" }).Code);  // 每次新建

            // Fail = true makes OnValidation throw, but the send still returns a result, with
            // Success false.
            ICommandResult failed = Commanding.Send(new CountCommand() { CommandId = "3", Fail = true });
            Assert.False(failed.Success);
            Assert.Equal("计数失败", failed.Message);
            Assert.IsType<ArgumentException>(CountHandler.Failed.Exception);

            Assert.Throws<InvalidOperationException>(() => Commanding.Send(new OrphanCommand()));
        }

        public class NoteCommand : IMessageCommand
        {
            public string CommandId { get; set; }
            public string Text { get; set; }
        }

        public class NoteHandler : CommandHandlerBase<NoteCommand>
        {
            /// <summary>
            /// Static and blocking, so the test thread can wait for a handler that runs on another
            /// thread.
            /// </summary>
            public static readonly BlockingCollection<NoteCommand> Handled = new BlockingCollection<NoteCommand>();

            public override ICommandResult Handle(NoteCommand command)
            {
                Handled.Add(command);
                return new CommandResult() { Success = true };
            }
        }

        /// <summary>
        /// 每个任务一个后台线程，测试结束时中止接收循环所在的线程。
        /// </summary>
        class ThreadScheduler : TaskScheduler
        {
            /// <summary>
            /// Every thread this scheduler starts, kept so that Run's finally block can abort them.
            /// Access goes through a lock on the list.
            /// </summary>
            public readonly List<Thread> Threads = new List<Thread>();

            protected override void QueueTask(Task task)
            {
                // Background threads, so a thread left running does not keep the process alive.
                Thread thread = new Thread(() => TryExecuteTask(task)) { IsBackground = true };
                lock (Threads) Threads.Add(thread);
                thread.Start();
            }

            /// <summary>
            /// Refusing inline execution keeps every task on a recorded thread, even a task that
            /// someone is waiting on.
            /// </summary>
            protected override bool TryExecuteTaskInline(Task task, bool previouslyQueued) { return false; }

            /// <summary>
            /// Tasks are never held in a queue, so there are no pending tasks to report.
            /// </summary>
            protected override IEnumerable<Task> GetScheduledTasks() { return new Task[0]; }
        }

        /// <summary>
        /// 在独立应用程序域中收发：RabbitMQ 连接线程是前台线程，卸载该域才能结束它们。
        /// </summary>
        public class QueueSide : MarshalByRefObject
        {
            /// <summary>
            /// Runs entirely inside the queue domain: it starts receiving on path, checks routing,
            /// sends one note and returns plain strings as the outcome. Strings cross the domain
            /// boundary. On failure, a short phrase names the first step that went wrong.
            /// </summary>
            public string[] Run(string path)
            {
                MessageCommandService service = new MessageCommandService(path);
                ThreadScheduler scheduler = new ThreadScheduler();
                // Receive starts on the recording scheduler. Any task it starts through
                // Task.Factory without naming a scheduler also lands there, since such tasks use
                // the current scheduler. Wait returns once Receive itself returns.
                Task.Factory.StartNew(() => service.Receive(), CancellationToken.None, TaskCreationOptions.None, scheduler).Wait();
                try
                {
                    // 无法还原的消息不可悄然丢弃：记入 Note\Command。
                    MessageQueue queue = new MessageQueue(path) { Formatter = new XmlMessageFormatter(new[] { typeof(MessageData) }) };
                    // Data holds only an opening brace, so no NoteCommand can be rebuilt from this
                    // message.
                    queue.Send(new Message() { Body = new MessageData() { Type = typeof(NoteCommand).AssemblyQualifiedName, Data = "{", Time = DateTime.Now } });
                    MessageCommandProxy proxy = new MessageCommandProxy(path);
                    // The route is expected to send an IMessageCommand such as NoteCommand to the
                    // queue proxy, and an ordinary command such as EchoCommand to the in-process
                    // service.
                    CommandRoute route = new CommandRoute(proxy, new CommandService());
                    NoteCommand command = new NoteCommand() { CommandId = "n1", Text = "盖章" };
                    if (route.Route(command) != proxy || !(route.Route(new EchoCommand()) is CommandService))
                        return new[] { "wrong route" };
                    if (!route.Route(command).Send(command).Success)
                        return new[] { "not sent" };

                    NoteCommand handled;
                    // Waits up to 15 seconds for the receiver to take the note off the queue and
                    // run NoteHandler.
                    if (!NoteHandler.Handled.TryTake(out handled, 15000))
                        return new[] { "not handled" };
                    // The log file is named by today's date under the domain's base directory. The
                    // result "noted" means the message that could not be rebuilt was recorded.
                    string note = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Note", "Command", DateTime.Now.ToString("yyyy-MM-dd") + ".log");
                    return new[] { handled.CommandId, handled.Text, File.Exists(note) ? "noted" : "silent" };
                }
                finally
                {
                    // Aborts each recorded thread so that the receive loop stops before the domain
                    // is unloaded.
                    lock (scheduler.Threads)
                        foreach (Thread thread in scheduler.Threads)
                        {
                            thread.Abort();
                            while (!thread.Join(1000))   // Mono 偶尔错过等待中线程的中止请求：中断其等待，让中止发生
                                thread.Interrupt();
                        }
                }
            }
        }

        [Fact]
        public void MessageCommandTravelsThroughTheQueue()
        {
            // The trailing separator lets the path serve as the new domain's ApplicationBase.
            string directory = Path.GetDirectoryName(typeof(QueueSide).Assembly.Location) + Path.DirectorySeparatorChar;
            AppDomain domain = AppDomain.CreateDomain("queue", null, new AppDomainSetup() { ApplicationBase = directory });
            try
            {
                // QueueSide derives from MarshalByRefObject, so this is a proxy and Run executes
                // inside the queue domain.
                QueueSide side = (QueueSide)domain.CreateInstanceAndUnwrap(typeof(QueueSide).Assembly.FullName, typeof(QueueSide).FullName);
                // A fresh GUID gives each run its own private queue on the local machine.
                Assert.Equal(new[] { "n1", "盖章", "noted" }, side.Run(@".\private$\origin_tests_" + Guid.NewGuid().ToString("N")));
            }
            finally
            {
                // The Note\Command folder lies under this directory because it was the domain's
                // base, so the cleanup deletes what Run wrote.
                AppDomain.Unload(domain);
                if (Directory.Exists(Path.Combine(directory, "Note", "Command")))
                    Directory.Delete(Path.Combine(directory, "Note", "Command"), true);
            }
        }
    }
}
