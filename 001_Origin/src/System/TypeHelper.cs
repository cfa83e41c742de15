/*
 * Converts simple values through the TypeConverter registered for a type. IsSimpleType tests
 * whether a type's converter accepts strings. SimpleConvent tries the source type's converter
 * first and the target type's converter second, and throws NotSupportedException when neither
 * fits.
 */
using System;
using System.ComponentModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace System
{
    /// <summary>
    /// 类型帮助类。
    /// </summary>
    public static class TypeHelper
    {
        /// <summary>
        /// 获取是否为简单类型。
        /// </summary>
        /// <param name="type">类型。</param>
        /// <returns>值是否为简单类型。</returns>
        public static bool IsSimpleType(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            // For example, int, DateTime and Guid have converters that read strings, so they count
            // as simple.
            TypeConverter converter = TypeDescriptor.GetConverter(type);
            if (converter != null && converter.CanConvertFrom(typeof(string)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 简单类型转换。
        /// </summary>
        /// <typeparam name="T">简单类型。</typeparam>
        /// <param name="input">输入的简单类型。</param>
        /// <returns>转换结果。</returns>
        public static T SimpleConvent<T>(object input)
        {
            return (T)SimpleConvent(input, typeof(T));
        }

        /// <summary>
        /// 简单类型转换。
        /// </summary>
        /// <param name="input">输入的简单类型。</param>
        /// <param name="objective">输入的简单类型的类型。</param>
        /// <returns>转换结果。</returns>
        public static object SimpleConvent(object input, Type objective)
        {
            if (objective == null)
            {
                throw new ArgumentNullException("objective");
            }
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }
            // For example, int 5 to string succeeds here, since Int32Converter converts to string.
            // String "5" to int fails this step, because StringConverter only converts to string.
            // It then falls through to Int32Converter.ConvertFrom, which yields 5 using the
            // current culture.
            TypeConverter converter = TypeDescriptor.GetConverter(input.GetType());
            if (converter != null && converter.CanConvertTo(objective))
            {
                return converter.ConvertTo(input, objective);
            }
            converter = TypeDescriptor.GetConverter(objective);
            if (converter != null && converter.CanConvertFrom(input.GetType()))
            {
                return converter.ConvertFrom(input);
            }
            throw new NotSupportedException(string.Format("无法将类型{0}转换至类型{1}。", input.GetType().FullName, objective.FullName));
        }
    }
}
