namespace Origin.Command
{
    /// <summary>
    /// 声明一个通过消息队列发送的命令。
    /// </summary>
    public interface IMessageCommand : ICommand
    {
    }
}
