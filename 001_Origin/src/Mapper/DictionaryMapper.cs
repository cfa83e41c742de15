/*
 * Maps between string-keyed dictionaries and classes, treating each dictionary key as a member
 * name. Keys differ from one dictionary to the next, so GetSource builds the source members on
 * every call. When the target is itself a dictionary, the destination members are rebuilt from
 * those keys as well. Otherwise the target class's members, read once in the constructor, are
 * used.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Origin.Mapper
{
    public class DictionaryMapper : ClassMapper
    {
        /// <summary>
        /// Skips ClassMapper's reflection over fromType. FromType must still be the concrete
        /// dictionary type, because the inherited Map compares it exactly.
        /// </summary>
        public DictionaryMapper(Type fromType, Type toType)
            : base()
        {
            if (fromType == null)
            {
                throw new ArgumentNullException("fromType");
            }
            if (toType == null)
            {
                throw new ArgumentNullException("toType");
            }
            FromType = fromType;
            ToType = toType;
            Destination = GetMembers(toType);
        }

        protected override IDictionary<string, IMember> GetSource(object dictionary)
        {
            IDictionary<string, IMember> retval = new Dictionary<string, IMember>(StringComparer.OrdinalIgnoreCase);
            if (dictionary is IDictionary<string, string>)
            {
                foreach (string key in ((IDictionary<string, string>)dictionary).Keys)
                {
                    retval[key] = new DictionaryMember(key, typeof(string));
                }
            }
            else
            {
                // Any other source is cast to IDictionary<string, object>, which throws
                // InvalidCastException for other dictionary types. A null value is typed as
                // object.
                foreach (KeyValuePair<string, object> item in (IDictionary<string, object>)dictionary)
                {
                    retval[item.Key] = new DictionaryMember(item.Key, item.Value == null ? typeof(object) : item.Value.GetType());
                }
            }
            return retval;
        }

        /// <summary>
        /// 目标为字典时，其成员即来源的键。
        /// </summary>
        protected override object Map(object from, object to, IDictionary<string, IMember> source, IDictionary<string, IMember> destination)
        {
            if (to is IDictionary<string, string> || to is IDictionary<string, object>)
            {
                Type valueType = to is IDictionary<string, string> ? typeof(string) : typeof(object);
                // Every source key becomes a destination entry, so all keys are copied. Values are
                // typed string or object to match the target dictionary.
                destination = source.Keys.ToDictionary(key => key, key => (IMember)new DictionaryMember(key, valueType), StringComparer.OrdinalIgnoreCase);
            }
            return base.Map(from, to, source, destination);
        }
    }
}
