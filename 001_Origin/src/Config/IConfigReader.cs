namespace Origin.Config
{
    /// <summary>
    /// 定义一个配置文件的读取器。
    /// </summary>
    public interface IConfigReader
    {
        /// <summary>
        /// 读取指定文件的配置项信息。
        /// </summary>
        /// <returns></returns>
        string[] Read();
    }
}
