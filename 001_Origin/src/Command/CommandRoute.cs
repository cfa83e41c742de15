/*
 * Chooses the command service that should run a command by asking each registered service, in the
 * order given to the constructor, whether it matches.
 */
using System;
using System.Linq;

namespace Origin.Command
{
    /// <summary>
    /// 一个命令路由对象的默认实现，该对象作用是将命令路由到指定的命令服务对象中
    /// </summary>
    public class CommandRoute : ICommandRoute
    {
        /// <summary>
        /// 通过指定的命令服务程序列表初始化命令路由的实例
        /// </summary>
        /// <param name="services">指定的命令服务程序列表</param>
        public CommandRoute(params ICommandService[] services)
        {
            // A route with no services could never resolve anything, so an empty array is rejected
            // as well as null.
            if (services == null || services.Length == 0)
            {
                throw new ArgumentNullException("services");
            }
            this.Services = services;
        }

        /// <summary>
        /// 获取添加到命令路由对象中的命令服务程序列表
        /// </summary>
        protected ICommandService[] Services
        {
            get;
            set;
        }

        /// <summary>
        /// 当在派生类中重写时，将一个命令路由到指定的命令服务对象中执行
        /// </summary>
        /// <param name="command">需要路由的命令</param>
        /// <returns>用于执行指定命令的命令路由对象</returns>
        public virtual ICommandService Route<T>(T command) where T : ICommand
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            // The first matching service wins, so order matters: a catch-all service such as
            // CommandService placed first would shadow every service after it.
            ICommandService service = (from key in this.Services where key.IsMatch<T>(command) select key).FirstOrDefault();
            // Having no match is an error, not a null return, and the message names the static
            // type argument T.
            if (service == null)
            {
                throw new InvalidOperationException(String.Format("找不到命令为{0}的路由处理提供程序。", typeof(T).FullName));
            }
            return service;
        }
    }
}
