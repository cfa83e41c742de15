/*
 * Decides whether a mapping can be served by DictionaryMapper and creates one. A pair matches when
 * both types pass IsIgnoreType and the source can be assigned to IDictionary<string, string> or
 * IDictionary<string, object>. The target can be any concrete type that is neither simple nor a
 * DataTable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace Origin.Mapper
{
    public class DictionaryMapperFactory : IMapperFactory
    {
        public DictionaryMapperFactory()
            : base()
        {
        }

        public virtual bool IsMatch(Type fromType, Type toType)
        {
            if (fromType == null)
            {
                throw new ArgumentNullException("fromType");
            }
            if (toType == null)
            {
                throw new ArgumentNullException("toType");
            }
            // Mapping passes the runtime type of the source object, so a concrete type such as
            // Dictionary<string, object> arrives here and passes; the bare IDictionary interface
            // would be refused as a source.
            if (IsIgnoreType(fromType))
            {
                return false;
            }
            if (IsIgnoreType(toType))
            {
                return false;
            }
            // Generic interfaces are invariant here, so Dictionary<string, int> does not match,
            // while Dictionary<string, string> and Dictionary<string, object> do.
            if(typeof(IDictionary<string, string>).IsAssignableFrom(fromType) 
                || typeof(IDictionary<string, object>).IsAssignableFrom(fromType))
            {
                return true;
            }
            return false;

        }

        public virtual IMapper Create(Type fromType, Type toType)
        {
            if (fromType == null)
            {
                throw new ArgumentNullException("fromType");
            }
            if (toType == null)
            {
                throw new ArgumentNullException("toType");
            }
            if (!IsMatch(fromType, toType))
            {
                throw new InvalidOperationException(string.Format("当前模型映射提供程序DictionaryMapperFactory无法将类型{0}映射至类型{1}。", fromType.FullName, toType.FullName));
            }
            return new DictionaryMapper(fromType, toType);
        }

        /// <summary>
        /// Unlike the DataRow and DataTable factories, this filter does not refuse generic or
        /// enumerable types; that is what lets dictionaries through as sources or targets.
        /// </summary>
        protected virtual bool IsIgnoreType(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            if (!type.IsClass && !type.IsValueType)
            {
                return true;
            }
            if (type.IsInterface || type.IsAbstract)
            {
                return true;
            }
            if (TypeHelper.IsSimpleType(type))
            {
                return true;
            }
            if (typeof(DataTable).IsAssignableFrom(type))
            {
                return true;
            }
            return false;
        }
    }
}
