/*
 * Public entry point for mapping between types. For each pair of runtime types it asks its
 * factories, in order, for the first one whose IsMatch is true. It caches the mapper that factory
 * creates under a key built from both full type names, then delegates the Map call to it. The
 * default order is DataTable, DataRow, Dictionary, then Class. The cache check and the insert
 * happen within one upgradeable read section of Synchro, and a write lock is taken only around the
 * insert.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Origin.Threading;
namespace Origin.Mapper
{
    public class Mapping : IMapping
    {
        public Mapping()
            : this(new IMapperFactory[] { new DataTableMapperFactory(), new DataRowMapperFactory(), new DictionaryMapperFactory(), new ClassMapperFactory() })
        {
        
        }

        /// <summary>
        /// The array is stored as given, and its order is the priority order. An empty array makes
        /// every Map call throw, because no factory can match.
        /// </summary>
        public Mapping(params IMapperFactory[] factories)
        {
            if (factories == null)
            {
                throw new ArgumentNullException("factories");
            }
            Synchro = new ReaderWriterLockSafe();
            Factories = factories;
            Mappers = new Dictionary<string, IMapper>();
        }

        protected ReaderWriterLockSafe Synchro
        {
            get;
            set;
        }

        protected IMapperFactory[] Factories
        {
            get;
            set;
        }

        /// <summary>
        /// Cache of mappers by key; it is only read or written while Synchro is held.
        /// </summary>
        protected IDictionary<string, IMapper> Mappers
        {
            get; 
            set;
        }

        protected virtual IMapper Create(Type fromType, Type toType)
        {
            if (fromType == null)
            {
                throw new ArgumentNullException("fromType");
            }
            if (toType == null)
            {
                throw new ArgumentNullException("toType");
            }
            // Example key: "[System.Data.DataTable,Demo.Order[]]". Types with the same full name
            // share one cache entry.
            string key = string.Format("[{0},{1}]", fromType.FullName, toType.FullName);
            Synchro.EnterUpgradeableReadLock();
            try
            {
                if (Mappers.ContainsKey(key))
                {
                    return Mappers[key];
                }
                IMapper mapper = null; 
                // The first matching factory wins, and the break leaves the loop right after the
                // insert, so later factories are not asked. The finally block still releases the
                // write lock before the loop exits.
                foreach (IMapperFactory factory in Factories)
                {
                    if (factory.IsMatch(fromType, toType))
                    {
                        mapper = factory.Create(fromType, toType);
                        Synchro.EnterWriteLock();
                        try
                        {
                            Mappers.Add(key, mapper);
                            break;
                        }
                        finally
                        {
                            Synchro.ExitWriteLock();
                        }
                    }
                }
                // If no factory matched, nothing is cached, so the next call for the same pair
                // asks all factories again and throws again.
                if (mapper != null)
                {
                    return mapper;
                }
                throw new InvalidOperationException(string.Format("无法将类型{0}映射至目标类型{1}，找不到支持该映射的模型映射工厂。", fromType.FullName, toType.FullName));
            }
            finally
            {
                Synchro.ExitUpgradeableReadLock();
            }
        }

        public virtual object Map(object from, object to)
        {
            if (from == null)
            {
                throw new ArgumentNullException("from");
            }
            if (to == null)
            {
                throw new ArgumentNullException("to");
            }
            // Both the source and target types are taken from the runtime objects, so declared
            // variable types play no part in choosing the mapper.
            return Create(from.GetType(), to.GetType()).Map(from, to);
        }

        public virtual object Map(object from, Type toType)
        {
            if (from == null)
            {
                throw new ArgumentNullException("from");
            }
            if (toType == null)
            {
                throw new ArgumentNullException("toType");
            }
            // The target is created by the chosen mapper; for example, Map(table, typeof(Order[]))
            // yields an Order array with one element per row.
            return Create(from.GetType(), toType).Map(from, toType);
        }

        public virtual T Map<T>(object from, T to)
        {
            if (from == null)
            {
                throw new ArgumentNullException("from");
            }
            if (to == null)
            {
                throw new ArgumentNullException("to");
            }
            // The mapper is chosen by the runtime type of the argument. If a derived instance is
            // passed for T, the mapper for the derived type is used, and the result is cast back
            // to T.
            return (T)Create(from.GetType(), to.GetType()).Map(from, to);
        }

        public virtual T Map<T>(object from)
        {
            if (from == null)
            {
                throw new ArgumentNullException("from");
            }
            Type toType = typeof(T);
            // The target type here is typeof(T) itself, for example Map<List<Order>>(table).
            return (T)Create(from.GetType(), toType).Map(from, toType);
        }
    }
}
