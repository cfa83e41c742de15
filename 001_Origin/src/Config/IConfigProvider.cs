using System;
using System.Xml.Linq;

namespace Origin.Config
{
    /// <summary>
    /// 定义一个配置项提供程序
    /// </summary>
    public interface IConfigProvider
    {
        /// <summary>
        /// 加载一个存储源中的元素项。
        /// </summary>
        void Reload();

        /// <summary>
        /// 获取指定名称的配置项是否存在。
        /// </summary>
        /// <param name="name">名称。</param>
        /// <returns></returns>
        bool Contains(string name);

        /// <summary>
        /// 获取指定名称的配置项组。
        /// </summary>
        /// <param name="name">指定的名称。</param>
        /// <returns></returns>
        XElement GetSection(string name);

        /// <summary>
        /// 获取指定名称的配置项的值。
        /// </summary>
        /// <param name="name">指定的名称。</param>
        /// <returns></returns>
        string GetValue(string name);

        /// <summary>
        /// 获取指定名称和类型的对象。
        /// </summary>
        /// <param name="name">指定的名称。</param>
        /// <param name="type">目标类型。</param>
        /// <returns></returns>
        object GetConfig(string name, Type type);

        /// <summary>
        /// 获取指定名称和类型的对象。
        /// </summary>
        /// <typeparam name="T">目标类型。</typeparam>
        /// <param name="name">指定的名称。</param>
        /// <returns></returns>
        T GetConfig<T>(string name);
    }
}
