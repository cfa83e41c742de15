/*
 * Stores export descriptors in two levels, first by contract type and then by contract name, and
 * answers lookups for one name or for all names under a type. It takes no lock itself;
 * ReverseProvider wraps every call in its own reader-writer lock. A descriptor with the same type
 * and name replaces the earlier one, and a type entry is dropped once its last name is removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Origin.Reverse
{
    /// <summary>
    /// 导出容器
    /// </summary>
    public class ExportContainer : IExportContainer
    {
        /// <summary>
        /// 初始化Origin.Reverse.ExportContainer
        /// </summary>
        public ExportContainer()
        {
            // Inner dictionaries are created per contract type in Add, not here.
            Container = new Dictionary<System.Type, IDictionary<string, IExportDescriptor>>();
        }


        /// <summary>
        /// 导出容器
        /// </summary>
        protected virtual IDictionary<System.Type, IDictionary<string, IExportDescriptor>> Container { get; set; }
        /// <summary>
        /// 添加描述符
        /// </summary>
        /// <param name="exports">描述符</param>
        public virtual void Add(params IExportDescriptor[] exports)
        {
            // An empty array is rejected the same way as null.
            if (exports == null || exports.Length == 0)
            {
                throw new ArgumentNullException("exports");
            }

            foreach (var export in exports)
            {
                IDictionary<string, IExportDescriptor> descriptors = null;
                if (Container.ContainsKey(export.ContractType))
                {
                    descriptors = Container[export.ContractType];
                }
                else
                {
                    // Names compare ordinally and ignore case, so "Sql" and "sql" share one slot.
                    descriptors = new Dictionary<string, IExportDescriptor>(StringComparer.OrdinalIgnoreCase);
                    Container.Add(export.ContractType, descriptors);
                }

                // The last registration wins: adding a second descriptor named "Sql" for the same
                // contract type replaces the first, instead of throwing as Dictionary.Add would on
                // a duplicate key.
                if (descriptors.ContainsKey(export.ContractName))
                {
                    descriptors.Remove(export.ContractName);
                }
                descriptors.Add(export.ContractName, export);
            }
        }

        /// <summary>
        /// 获取描述符数组
        /// </summary>
        /// <param name="contractType">合约类型</param>
        public virtual IExportDescriptor[] GetValue(Type contractType)
        {
            if (contractType == null)
            {
                throw new ArgumentNullException("contractType");
            }

            if (Container.ContainsKey(contractType))
            {
                // The values are copied into a new array, so the caller can keep using it after
                // the lock is released.
                return Container[contractType].Values.ToArray();
            }
            // Null, not an empty array, signals an unknown type, and ReverseProvider checks for
            // null.
            return null;
        }

        /// <summary>
        /// 获取描述符
        /// </summary>
        /// <param name="contractName">合约名称</param>
        /// <param name="contractType">合约类型</param>
        public virtual IExportDescriptor GetValue(string contractName, Type contractType)
        {
            // Blank names are refused here, so the empty-name default applied at registration must
            // be passed explicitly, for example the contract type's FullName.
            if (string.IsNullOrWhiteSpace(contractName))
            {
                throw new ArgumentNullException("contractName");
            }

            if (contractType == null)
            {
                throw new ArgumentNullException("contractType");
            }

            if (Container.ContainsKey(contractType))
            {
                if (Container[contractType].ContainsKey(contractName))
                {
                    return Container[contractType][contractName];
                }
            }

            return null;
        }

        /// <summary>
        /// 返回指定描述符是否存在
        /// </summary>
        /// <param name="type">类型</param>
        public virtual bool Contains(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            return Container.ContainsKey(type);
        }

        /// <summary>
        /// 移除类型
        /// </summary>
        /// <param name="contractType">合约类型</param>
        public virtual void Remove(Type contractType)
        {
            if (contractType == null)
            {
                throw new ArgumentNullException("contractType");
            }
            // Drops every name under the type; an unknown type is a no-op.
            Container.Remove(contractType);
        }

        /// <summary>
        /// 移除
        /// </summary>
        /// <param name="contractName">合约名称</param>
        /// <param name="contractType">合约类型</param>
        public virtual void Remove(string contractName, Type contractType)
        {
            if (string.IsNullOrWhiteSpace(contractName))
            {
                throw new ArgumentNullException("contractName");
            }

            if (contractType == null)
            {
                throw new ArgumentNullException("contractType");
            }

            if (Container.ContainsKey(contractType))
            {
                if (Container[contractType].ContainsKey(contractName))
                {
                    Container[contractType].Remove(contractName);
                    // Pruning the empty entry keeps the rule that a stored type always has at
                    // least one descriptor, which Contains(Type) and GetValue(Type) rely on.
                    if (Container[contractType].Count == 0)
                    {
                        Container.Remove(contractType);
                    }
                }
            }
        }

        /// <summary>
        /// 清空
        /// </summary>
        public virtual void Clear()
        {
            Container.Clear();
        }

        /// <summary>
        /// 获取元素个数
        /// </summary>
        public virtual int Count
        {
            // Counts contract types, not descriptors: two names under one type give 1.
            get { return Container.Count; }
        }
    }
}
