using System;

namespace Origin.Reverse
{
    /// <summary>
    /// 导出存储器。
    /// </summary>
    public interface IExportContainer
    {
        /// <summary>
        /// 添加导出对象组。
        /// </summary>
        /// <param name="exports">导出对象组。</param>
        void Add(params IExportDescriptor[] exports);

        /// <summary>
        /// 查找指定类型的导出对象组。
        /// </summary>
        /// <param name="contractType">契约类型。</param>
        /// <returns></returns>
        IExportDescriptor[] GetValue(Type contractType);

        /// <summary>
        /// 查找指定名称和类型的导出对象。
        /// </summary>
        /// <param name="contractName">契约名称。</param>
        /// <param name="contractType">契约类型。</param>
        /// <returns></returns>
        IExportDescriptor GetValue(string contractName, Type contractType);

        /// <summary>
        /// 判断指定类型的导出对象是否存在。
        /// </summary>
        /// <param name="type">类型。</param>
        /// <returns></returns>
        bool Contains(Type type);

        /// <summary>
        /// 移除指定契约类型的导出对象组。
        /// </summary>
        /// <param name="contractType">契约类型。</param>
        void Remove(Type contractType);

        /// <summary>
        /// 移除指定契约名称和契约类型的导出对象。
        /// </summary>
        /// <param name="contractName">契约名称。</param>
        /// <param name="contractType">契约类型。</param>
        void Remove(string contractName, Type contractType);

        /// <summary>
        /// 清空所有导出对象。
        /// </summary>
        void Clear();

        /// <summary>
        /// 获取数量。
        /// </summary>
        int Count { get; }
    }
}
