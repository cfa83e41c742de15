/*
 * Turns an object's public instance properties and fields into a name-keyed dictionary, either of
 * raw values or of their ToString text. It also makes deep copies through a binary
 * serialize/deserialize round trip in SerializeHelper. Both dictionary builders read properties
 * first and fields second into a case-insensitive dictionary, and can drop empty values.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace System
{
    /// <summary>
    /// 对象帮助类。
    /// </summary>
    public static class ObjectHelper
    {
        /// <summary>
        /// 获取对象中的公共成员作为字典。
        /// </summary>
        /// <param name="item">输入对象。</param>
        /// <returns>输入对象中的公共成员。</returns>
        public static IDictionary<string, object> AsDictionary(object item)
        {
            return AsDictionary(item, false);
        }

        /// <summary>
        /// 获取对象中的公共成员作为字典。
        /// </summary>
        /// <param name="item">输入对象。</param>
        /// <param name="removeEmpty">是否引除空引用或空白成员。</param>
        /// <returns>输入对象中的公共成员。</returns>
        public static IDictionary<string, object> AsDictionary(object item, bool removeEmpty)
        {
            // Keys ignore case, so members named Name and NAME share one entry. The
            // remove-then-add below lets the later member overwrite the earlier one instead of Add
            // throwing on a duplicate key.
            Dictionary<string, object> dict = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

            // A null item yields an empty dictionary rather than an exception.
            if (item != null)
            {
                foreach (PropertyInfo prop in item.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    // Indexers need index arguments and cannot be read with GetValue(item, null),
                    // so they are skipped.
                    if (prop.GetIndexParameters().Length > 0)
                    {
                        continue;
                    }
                    object value = prop.GetValue(item, null);
                    // With removeEmpty, a value is kept only if it is non-null and its ToString is
                    // not blank. For example, null, "" and "  " are dropped, while 0 and false are
                    // kept because their text is "0" and "False".
                    if (!removeEmpty || (value != null && !string.IsNullOrWhiteSpace(value.ToString())))
                    {
                        if (dict.ContainsKey(prop.Name))
                        {
                            dict.Remove(prop.Name);
                        }
                        dict.Add(prop.Name, value);
                    }
                }

                // Fields are read after properties, so when names clash regardless of case, the
                // field's value wins.
                foreach (FieldInfo field in item.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    object value = field.GetValue(item);
                    if (!removeEmpty || (value != null && !string.IsNullOrWhiteSpace(value.ToString())))
                    {
                        if (dict.ContainsKey(field.Name))
                        {
                            dict.Remove(field.Name);
                        }
                        dict.Add(field.Name, value);
                    }
                }
            }

            return dict;
        }

        /// <summary>
        /// 获取对象中的公共成员作为字典。
        /// </summary>
        /// <param name="item">输入对象。</param>
        /// <returns>输入对象中的公共成员。</returns>
        public static IDictionary<string, string> AsStringDictionary(object item)
        {
            return AsStringDictionary(item, false);
        }

        /// <summary>
        /// 获取对象中的公共成员作为字典。
        /// </summary>
        /// <param name="item">输入对象。</param>
        /// <param name="removeEmpty">是否引除空引用或空白成员。</param>
        /// <returns>输入对象中的公共成员。</returns>
        public static IDictionary<string, string> AsStringDictionary(object item, bool removeEmpty)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            if (item != null)
            {
                foreach (PropertyInfo prop in item.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (prop.GetIndexParameters().Length > 0)
                    {
                        continue;
                    }
                    object value = prop.GetValue(item, null);
                    if (!removeEmpty || (value != null && !string.IsNullOrWhiteSpace(value.ToString())))
                    {
                        if (dict.ContainsKey(prop.Name))
                        {
                            dict.Remove(prop.Name);
                        }
                        // Values are stored as their ToString text. A null is kept as a null entry
                        // when removeEmpty is false.
                        dict.Add(prop.Name, value == null ? null : value.ToString());
                    }
                }

                foreach (FieldInfo field in item.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    object value = field.GetValue(item);
                    if (!removeEmpty || (value != null && !string.IsNullOrWhiteSpace(value.ToString())))
                    {
                        if (dict.ContainsKey(field.Name))
                        {
                            dict.Remove(field.Name);
                        }
                        dict.Add(field.Name, value == null ? null : value.ToString());
                    }
                }
            }

            return dict;
        }

        /// <summary>
        /// 复制全部引用对象作为返回值。
        /// </summary>
        /// <param name="input">被复制的对象。</param>
        /// <returns>引用对象的不同拷贝。</returns>
        public static object Copy(object input)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }
            // The copy's runtime type comes from the serialized bytes. The input's type must be
            // one BinaryFormatter accepts (marked Serializable), or serialization throws.
            return SerializeHelper.BinaryDesrialize(SerializeHelper.BinarySerialize(input), input.GetType());
        }


        /// <summary>
        /// 复制全部引用对象作为返回值。
        /// </summary>
        /// <typeparam name="T">被复制对象的类型。</typeparam>
        /// <param name="input">被复制的对象。</param>
        /// <returns>引用对象的不同拷贝。</returns>
        public static T Copy<T>(object input)
        {
            // A null input throws ArgumentNullException through Copy. A T that does not match the
            // copy's type throws InvalidCastException.
            return (T)Copy(input);
        }
    }
}
