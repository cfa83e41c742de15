/*
 * Mapper member for one key of a string-keyed dictionary. It reads and writes values in either an
 * IDictionary<string, string> or an IDictionary<string, object>. The member's Type is whatever the
 * caller supplies, and MapperBase uses it to convert values written into other objects. A missing
 * key reads as null. A write replaces any existing entry, and string dictionaries store the
 * value's ToString.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Origin.Mapper
{
    public class DictionaryMember : MemberBase
    {
        public DictionaryMember(string name, Type type)
            : base()
        {
            // A blank key name is rejected, so every member has a usable key.
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentNullException("name");
            }
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            Name = name;
            Type = type;
        }

        public override object GetValue(object from)
        {
            if (from == null)
            {
                throw new ArgumentNullException("from");
            }
            // The string-valued form is tested first, so a type that implements both interfaces is
            // treated as a string dictionary.
            if (from is IDictionary<string, string>)
            {
                IDictionary<string, string> dictionary = from as IDictionary<string,string> ;
                // Whether "Name" and "name" count as the same key depends on the dictionary's own
                // key comparison.
                if (dictionary.ContainsKey(Name))
                {
                    return dictionary[Name];
                }
                // A missing key returns null, which MapperBase.Convent turns into null for
                // reference types or the default value, such as 0 for int, for value types.
                return null;
            }
            else if (from is IDictionary<string, object>)
            {
                IDictionary<string, object> dictionary = from as IDictionary<string ,object>;
                if (dictionary.ContainsKey(Name))
                {
                    return dictionary[Name];
                }
                return null;
            }
            // Sources of any other type throw InvalidProgramException rather than
            // ArgumentException.
            throw new InvalidProgramException(string.Format("无法将类型{0}转换为类型为System.Collections.Generic.IDictionary<string,string>或System.Collections.Generic.IDictionary<string,object>的泛型字典。", from.GetType().FullName));
        }

        public override void SetVaue(object to, object value)
        {
            if (to == null)
            {
                throw new ArgumentNullException("to");
            }
            if (to is IDictionary<string, string>)
            {
                IDictionary<string, string> dictionary = to as IDictionary<string, string>;
                // An existing key is removed and then added again, so the key ends up present once
                // with the new value and Add cannot throw a duplicate-key error.
                if (dictionary.ContainsKey(Name))
                {
                    dictionary.Remove(Name);
                }
                // Values are stored as text; for example, 42 becomes "42" and null stays null.
                // Numbers and dates are formatted with the current culture.
                dictionary.Add(Name, value == null ? null : value.ToString());
            }
            else if (to is IDictionary<string, object>)
            {
                IDictionary<string, object> dictionary = to as IDictionary<string, object>;
                if (dictionary.ContainsKey(Name))
                {
                    dictionary.Remove(Name);
                }
                dictionary.Add(Name, value);
            }
            else
            {
                throw new InvalidProgramException(string.Format("无法将类型{0}转换为类型为System.Collections.Generic.IDictionary<string,string>或System.Collections.Generic.IDictionary<string,object>的泛型字典。", to.GetType().FullName));
            }
        }
    }
}
