namespace Origin.Data
{
    /// <summary>
    /// 定义一个用于侦听操作上下文执行对监听过程。监听进程在操作事务执行之后被调用。
    /// </summary>
    public interface IDbListener
    {
        /// <summary>
        /// 执行监听。
        /// </summary>
        /// <param name="context">监听上下文。</param>
        /// <param name="package">卷宗。</param>
        void Handle(IDbContext context, DbRecordTransaction package);
    }
}
