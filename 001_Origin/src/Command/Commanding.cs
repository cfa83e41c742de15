/*
 * Static entry point for sending commands. It holds one process-wide route and forwards each
 * command to the service that route selects.
 */
using System;

namespace Origin.Command
{
    /// <summary>
    /// 表示一个命令的消息工具类
    /// </summary>
    public static class Commanding
    {
        /// <summary>
        /// 路由提供的单例对象
        /// </summary>
        private static ICommandRoute route;

        /// <summary>
        /// 获取一个单例命令服务路由对象
        /// </summary>
        public static ICommandRoute Route
        {
            get
            {
                // Built on first read with a single catch-all CommandService, unless SetInstance
                // installed another route beforehand.
                if (Commanding.route == null)
                {
                    Commanding.route = new CommandRoute(new ICommandService[] { new CommandService() });
                }
                return Commanding.route;
            }
        }

        /// <summary>
        /// 设置当前路由的单例对象
        /// </summary>
        /// <param name="instance">设置的路由单例对象</param>
        public static void SetInstance(ICommandRoute instance)
        {
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }
            // Replaces the route for every later call to Route and Send.
            Commanding.route = instance;
        }

        /// <summary>
        /// 发送一个用于执行的命令
        /// </summary>
        /// <param name="command">执行的命令实例</param>
        /// <returns>指定命令的执行结果</returns>
        public static ICommandResult Send<TCommand>(TCommand command) where TCommand : ICommand
        {
            // The route resolves a service on every call, so a route swapped in by SetInstance
            // takes effect at the next Send.
            return Commanding.Route.Route<TCommand>(command).Send<TCommand>(command);
        }
    }
}
