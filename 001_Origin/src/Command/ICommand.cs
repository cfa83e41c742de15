namespace Origin.Command
{
    /// <summary>
    /// 声明一个命令。
    /// </summary>
    public interface ICommand
    {
        /// <summary>
        /// 获取命令标识。
        /// </summary>
        string CommandId { get; }        
    }
}
