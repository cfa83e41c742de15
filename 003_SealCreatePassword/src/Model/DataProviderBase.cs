/*
 * Abstract base for data providers: a subclass is prepared through InitDataSource with loosely
 * typed arguments, then GetData returns one T.
 */
using SealCreatePassword.Server;

namespace SealCreatePassword.Model
{
    /// <summary>
    /// 数据提供器基类
    /// </summary>
    public abstract class DataProviderBase<T> where T:class
    {

        public abstract void InitDataSource(params object[] inputs);
        /// <summary>
        /// 获取数据
        /// </summary>
        /// <returns>数据提供者类型</returns>
        public abstract T GetData();
   
    }
}
