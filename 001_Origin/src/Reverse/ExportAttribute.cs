/*
 * Marks a class for export under a contract type, with an optional name and a singleton flag.
 * ReverseProvider.Register(assemblies) reads it while scanning types and passes its values on to
 * registration.
 */
using System;

namespace Origin.Reverse
{
    /// <summary>
    /// 导出特性
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class ExportAttribute : Attribute
    {
        /// <summary>
        /// 初始化Origin.Reverse.ExportAttribute
        /// </summary>
        /// <param name="contractType">导出契约类型</param>
        public ExportAttribute(System.Type contractType)
            : this(null, contractType, false)
        {
        }

        /// <summary>
        /// 初始化Origin.Reverse.ExportAttribute
        /// </summary>
        /// <param name="contractType">导出契约类型</param>
        /// <param name="singleton">导出单例模式</param>
        public ExportAttribute(System.Type contractType, bool singleton)
            : this(null, contractType, singleton)
        {
        }

        /// <summary>
        /// 初始化Origin.Reverse.ExportAttribute
        /// </summary>
        /// <param name="contractName">导出契约名称</param>
        /// <param name="contractType">导出契约类型</param>
        /// <param name="singleton">导出单例模式</param>
        public ExportAttribute(string contractName, System.Type contractType, bool singleton)
        {
            // Only the contract type is required. The shorter constructors pass a null name, which
            // registration replaces with the contract type's full name, and they set Singleton to
            // false.
            if(contractType==null)
            {
                throw new ArgumentNullException("contractType");
            }

            // Nothing here checks that the marked class fits contractType;
            // ReverseProvider.GetExport does that at registration and throws if it does not.
            ContractName = contractName;
            ContractType = contractType;
            Singleton = singleton;
        }

        /// <summary>
        /// 获取或设置导出契约名称
        /// </summary>
        public string ContractName { get; set; }

        /// <summary>
        /// 获取导出契约类型
        /// </summary>
        public System.Type ContractType { get; set; }

        /// <summary>
        /// 获取或设置导出单例模式
        /// </summary>
        public bool Singleton { get; set; }
    }
}
