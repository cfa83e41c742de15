/*
 * Decides whether a DataRow can be mapped to a given type, and builds a DataRowMapper for it. A
 * pair matches only when the source type is exactly DataRow and the target is a concrete,
 * non-generic entity type. Simple types, enumerables, DataTable and DataRow itself are refused as
 * targets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace Origin.Mapper
{
    public class DataRowMapperFactory : IMapperFactory
    {
        public DataRowMapperFactory()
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
            // Only the exact DataRow type is matched; subclasses of DataRow are not accepted as
            // sources.
            if (fromType != typeof(DataRow))
            {
                return false;
            }
            if (IsIgnoreType(toType))
            {
                return false;
            }
            return true;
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
            // Create checks IsMatch again, so a direct call with an unsupported pair throws here
            // instead of building a mapper that cannot work.
            if (!IsMatch(fromType, toType))
            {
                throw new InvalidOperationException(string.Format("当前模型映射提供程序ClassMapperFactory无法将类型{0}映射至类型{1}。", fromType.FullName, toType.FullName));
            }
            return new DataRowMapper(toType);
        }

        /// <summary>
        /// Returns true for target types this factory refuses; the checks run in order, and the
        /// first one that hits decides.
        /// </summary>
        protected virtual bool IsIgnoreType(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            // A type that is neither a class nor a value type, for example an interface, is
            // refused at this first test.
            if (!type.IsClass && !type.IsValueType)
            {
                return true;
            }
            if (type.IsInterface || type.IsAbstract)
            {
                return true;
            }
            if (type.IsGenericType)
            {
                return true;
            }
            if (TypeHelper.IsSimpleType(type))
            {
                return true;
            }
            // Anything enumerable is refused, which covers arrays, collections and string;
            // DataTableMapperFactory handles arrays and collections as DataTable targets.
            if (typeof(IEnumerable).IsAssignableFrom(type))
            {
                return true;
            }
            if (typeof(DataTable).IsAssignableFrom(type))
            {
                return true;
            }
            if (typeof(DataRow).IsAssignableFrom(type))
            {
                return true;
            }
            return false;
        }
    }
}
