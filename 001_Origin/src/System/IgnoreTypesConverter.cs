/*
 * A Json.NET converter that blanks out members of chosen reference types. When serializing, it
 * writes null in their place. When deserializing, it skips the whole JSON token and yields null.
 * SerializeHelper.JsonSerialize adds it when it is given types to ignore.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Newtonsoft.Json;

namespace System
{
    /// <summary>
    /// 转换时忽略指定类型的转换类。
    /// </summary>
    public class IgnoreTypesConverter : JsonConverter
    {
        /// <summary>
        /// 初始化一个转换时忽略指定类型的转换类<see cref="IgnoreTypesConverter"/>。
        /// </summary>
        /// <param name="types">需要忽略的类型数组。</param>
        public IgnoreTypesConverter(Type[] types)
        {
            if (types == null)
            {
                throw new ArgumentNullException("types");
            }
            // Value types are refused, since null cannot stand in for them on read, so an int in
            // the array throws at construction.
            if (types.Any(key => key.IsValueType))
            {
                throw new InvalidOperationException("无法忽略值类型Json转换。");
            }
            IgnoreTypes = types;
        }

        /// <summary>
        /// 获取忽略对象数组。
        /// </summary>
        public Type[] IgnoreTypes
        {
            get;
            protected set;
        }

        /// <summary>
        /// 返回值是否能够被转换。
        /// </summary>
        /// <param name="objectType">转换值的类型。</param>
        /// <returns>值是否可被转换。</returns>
        public override bool CanConvert(Type objectType)
        {
            // Matching uses exact type equality, so a subclass of an ignored type is still
            // converted normally.
            if (IgnoreTypes.FirstOrDefault(key => key == objectType) != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 读取后可改写对象。
        /// </summary>
        /// <param name="reader">读操作对象。</param>
        /// <param name="objectType">改写对象的类型。</param>
        /// <param name="existingValue">已有的值。</param>
        /// <param name="serializer">转换中间类。</param>
        /// <returns>返回值为空。</returns>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Skip consumes the current token, including any nested object or array, so the reader
            // is left at the next member.
            reader.Skip();
            return null;
        }

        /// <summary>
        /// 写Json文本。
        /// </summary>
        /// <param name="writer">输出Json文件。</param>
        /// <param name="value">写入的值。</param>
        /// <param name="serializer">转换中间类。</param>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteNull();
        }
    }
}
