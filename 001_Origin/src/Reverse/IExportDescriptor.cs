using System;
using System.Reflection;

namespace Origin.Reverse
{
    /// <summary>
    /// 定义一个导出对象描述器。
    /// </summary>
    public interface IExportDescriptor
    {
        /// <summary>
        /// 获取类型。
        /// </summary>
        Type Type { get; }

        /// <summary>
        /// 获取契约类型。
        /// </summary>
        Type ContractType { get; }

        /// <summary>
        /// 获取契约名称。
        /// </summary>
        string ContractName { get; }

        /// <summary>
        /// 获取是否是单例。
        /// </summary>
        bool Singleton { get; }

        /// <summary>
        /// 获取构造函数。
        /// </summary>
        ConstructorInfo[] Constructors { get;}

        /// <summary>
        /// 获取值。
        /// </summary>
        object Value { get; }

        /// <summary>
        /// 以指定的参数创建对象实例。
        /// </summary>
        /// <param name="input">输入参数。如果无需参数输入，这里应该指定为NULL。</param>
        /// <returns></returns>
        object Invoke(object[] input);
    }
}
