using System;
using System.Collections.Generic;
using System.Linq;

namespace Origin.Mapper
{
    public class DictionaryMapper : ClassMapper
    {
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
            Destination = base.GetMembers(toType);
        }

        protected IDictionary<string, IMember> GetMembers(object dictionary)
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
                foreach (KeyValuePair<string, object> item in (IDictionary<string, object>)dictionary)
                {
                    retval[item.Key] = new DictionaryMember(item.Key, item.Value == null ? typeof(object) : item.Value.GetType());
                }
            }
            return retval;
        }

        public override object Map(object from, object to)
        {
            if (from == null)
            {
                throw new ArgumentNullException("from");
            }
            if (to == null)
            {
                throw new ArgumentNullException("to");
            }
            if (from.GetType() != FromType)
            {
                throw new InvalidOperationException(string.Format("需要转换的原始类型{0}与当前模型映射提供程序原始类型{1}不符。", from.GetType().FullName, FromType.FullName));
            }
            if (to.GetType() != ToType)
            {
                throw new InvalidOperationException(string.Format("需要转换的目标类型{0}与当前模型映射提供程序目标类型{1}不符。", to.GetType().FullName, ToType.FullName));
            }
            return Map(from, to, GetMembers(from), Destination);
        }
    }
}
