/*
 * String utilities, covering: an MD5-based non-negative hash number within a chosen range;
 * full-width to half-width conversion; null-safe trimming and comparison; and removal of a
 * repeated prefix or suffix. It also trims every public string property and field of an object, or
 * of each item in an array or sequence, by reflection. The object-trimming overloads change the
 * given objects in place and return the same reference.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace System
{
    /// <summary>
    /// 字符串帮助类。
    /// </summary>
    public static class StringHelper
    {
        /// <summary>
        /// 计算正整数的Hash数字。
        /// </summary>
        /// <param name="input">输入Hash字符串序列。</param>
        /// <returns>Hash数字。</returns>
        public static long GetHashNumber(string input)
        {
            // Capping at long.MaxValue keeps the result between 0 and long.MaxValue, so the cast
            // to long is never negative.
            return (long)GetHashNumber(input, long.MaxValue);
        }

        /// <summary>
        /// 计算正整数的Hash数字。
        /// </summary>
        /// <param name="input">输入Hash字符串序列。</param>
        /// <param name="maxNumber">最大数值。</param>
        /// <returns>Hash数字。</returns>
        public static ulong GetHashNumber(string input, ulong maxNumber)
        {
            if (string.IsNullOrWhiteSpace(input))
            {
                throw new ArgumentNullException("input");
            }
            using (MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
            {
                // The input is replaced by the uppercase hex text of its MD5 hash: 32 characters
                // from 0-9 and A-F. Inputs of any length therefore hash over a string of fixed
                // size.
                input = BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(input)), 0).Replace("-", "");
            }

            ulong uHashcodeValue = 0;
            for (int i = 0; i < input.Length; i++)
            {
                // Multiply by 33 and add each hex character's code; in the default unchecked
                // context, overflow wraps. For example, if the hex text began "AB", the value
                // after two characters would be (0*33+65)*33+66 = 2211.
                uHashcodeValue = uHashcodeValue * 33 + input[i];
            }
            // The remainder by maxNumber + 1 lies in 0..maxNumber inclusive, so with maxNumber 99,
            // 2211 becomes 11. ulong.MaxValue is handled apart, because adding 1 would wrap to 0
            // and divide by zero.
            return maxNumber == ulong.MaxValue ? uHashcodeValue : uHashcodeValue % (maxNumber + 1);
        }

        /// <summary>
        /// 全角字符串转半角字符串。
        /// </summary>
        /// <param name="input">输入的全角字符串。</param>
        /// <returns>输出的半角字符串。</returns>
        public static string ToShape(string input)
        {
            // Null, empty and whitespace-only input come back unchanged, null included.
            if (string.IsNullOrWhiteSpace(input))
            {
                return input;
            }
            char[] cset = input.ToCharArray();
            for (int i = 0; i < cset.Length; i++)
            {
                // Full-width forms 65281 to 65374 map to ASCII 33 to 126 by subtracting 65248, so
                // full-width A (65313) becomes 'A' (65). The ideographic space 12288 becomes a
                // plain space, and every other character is kept.
                if (cset[i] > 65280 && cset[i] < 65375)
                {
                    cset[i] = (char)(cset[i] - 65248);
                }
                else if (cset[i] == 12288)
                {
                    cset[i] = (char)32;
                }
            }
            return new string(cset);
        }

        /// <summary>
        /// Trim操作(空白处理)。
        /// </summary>
        /// <param name="input">输入字符串。</param>
        /// <returns>Trim处理过的字符串。</returns>
        public static string Trim(string input)
        {
            if (string.IsNullOrWhiteSpace(input))
            {
                // Null and whitespace-only input both become "", so null is never returned.
                return "";
            }
            return input.Trim();
        }

        /// <summary>
        /// 判断第一个字符串和第二个字符串相同。
        /// </summary>
        /// <param name="from">第一个字符串。</param>
        /// <param name="to">第二个字符串。</param>
        /// <param name="trim">是否执行Trim操作。</param>
        /// <param name="ignoreCase">是否忽略大小写。</param>
        /// <returns>两个字符串是否相等。</returns>
        public static bool Equal(string from, string to, bool trim = true, bool ignoreCase = true)
        {
            if (trim)
            {
                // Trim maps null to "", so with trimming on, null equals "" or a blank string.
                // With trimming off, null only equals null.
                from = Trim(from);
                to = Trim(to);
            }
            if (ignoreCase)
            {
                // Ordinal comparison: no culture rules, only case folding.
                return string.Equals(from, to, StringComparison.OrdinalIgnoreCase);
            }
            return string.Equals(from, to);
        }

        /// <summary>
        /// 所有字符串类型的成员对象执行Trim操作。
        /// </summary>
        /// <typeparam name="T">需要执行Trim操作的对象类型。</typeparam>
        /// <param name="input">输入对象。</param>
        /// <param name="fillEmptyString">是否需要将空引用赋值为空串。</param>
        /// <returns>执行过Trim操作的对象。</returns>
        public static T Trim<T>(T input, bool fillEmptyString = false)
        {
            if (input == null)
            {
                return input;
            }
            // Only public instance members are touched. Properties must be string-typed and
            // writable; fields need only be string-typed.
            PropertyInfo[] props = input.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
            FieldInfo[] fields = input.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public);

            foreach (var prop in props)
            {
                if (prop.PropertyType == typeof(string) && prop.CanWrite)
                {
                    object value = prop.GetValue(input, null);
                    // A null stays null unless fillEmptyString is set, in which case it becomes
                    // "". A non-null value is trimmed and written back. Fields follow the same
                    // rule below.
                    if (value == null)
                    {
                        if (fillEmptyString)
                        {
                            value = "";
                        }
                    }
                    else
                    {
                        value = value.ToString().Trim();
                    }

                    prop.SetValue(input, value, null);
                }
            }

            foreach (var field in fields)
            {
                if (field.FieldType == typeof(string))
                {
                    object value = field.GetValue(input);
                    if (value == null)
                    {
                        if (fillEmptyString)
                        {
                            value = "";
                        }
                    }
                    else
                    {
                        value = value.ToString().Trim();
                    }

                    field.SetValue(input, value);
                }
            }

            return input;
        }

        /// <summary>
        /// 数组中的所有字符串成员对象执行Trim操作。
        /// </summary>
        /// <typeparam name="T">需要执行Trim操作的对象类型。</typeparam>
        /// <param name="input">输入数组对象。</param>
        /// <param name="fillEmptyString">是否需要将空引用赋值为空串。</param>
        /// <returns>执行过Trim操作的数组对象。</returns>
        public static T[] Trim<T>(T[] input, bool fillEmptyString = false)
        {
            if (input == null)
            {
                return input;
            }
            // Each element is trimmed in place through the single-object overload, which returns
            // null elements unchanged.
            foreach (var item in input)
            {
                Trim(item, fillEmptyString);
            }
            return input;
        }

        /// <summary>
        /// 所有字符串类型的成员对象执行Trim操作。
        /// </summary>
        /// <typeparam name="T">需要执行Trim操作的对象类型。</typeparam>
        /// <param name="input">输入枚举器对象。</param>
        /// <param name="fillEmptyString">是否需要将空引用赋值为空串。</param>
        /// <returns>执行过Trim操作的枚举器对象。</returns>
        public static IEnumerable<T> Trim<T>(IEnumerable<T> input, bool fillEmptyString = false)
        {
            if (input == null)
            {
                return input;
            }
            // The sequence is enumerated once and returned as given. The trimming persists only if
            // enumerating it again yields the same objects, as a list or array does.
            foreach (var item in input)
            {
                Trim(item, fillEmptyString);
            }
            return input;
        }

        /// <summary>
        /// 移除尾部字符串。
        /// </summary>
        /// <param name="input">输入的字符串。</param>
        /// <param name="trimString">移除的字符串。</param>
        /// <param name="ignoreCase">忽略大小写。</param>
        /// <returns>处理后的字符串。</returns>
        public static string TrimEnd(string input, string trimString, bool ignoreCase = true)
        {
            if (input == null)
            {
                return input;
            }

            // A blank trimString throws ArgumentNullException. This check follows the null-input
            // return, so a null input still returns null.
            if (string.IsNullOrWhiteSpace(trimString))
            {
                throw new ArgumentNullException("trimString");
            }

            // Strips the suffix repeatedly until the end no longer matches or input becomes
            // shorter. For example, "a.txt.TXT" with ".txt" and ignoreCase gives "a.txt" and then
            // "a".
            while (input.Length >= trimString.Length)
            {
                if (ignoreCase)
                {
                    if (!input.Substring(input.Length - trimString.Length, trimString.Length).Equals(trimString, StringComparison.OrdinalIgnoreCase))
                    {
                        break;
                    }
                    input = input.Substring(0, input.Length - trimString.Length);
                }
                else
                {
                    if (!input.Substring(input.Length - trimString.Length, trimString.Length).Equals(trimString))
                    {
                        break;
                    }
                    input = input.Substring(0, input.Length - trimString.Length);
                }
            }
            return input;
        }

        /// <summary>
        /// 移除首部字符串。
        /// </summary>
        /// <param name="input">输入的字符串。</param>
        /// <param name="trimString">移除的字符串。</param>
        /// <param name="ignoreCase">忽略大小写。</param>
        /// <returns>处理后的字符串。</returns>
        public static string TrimStart(string input, string trimString, bool ignoreCase = true)
        {
            if (input == null)
            {
                return input;
            }

            if (string.IsNullOrWhiteSpace(trimString))
            {
                throw new ArgumentNullException("trimString");
            }

            // Mirrors TrimEnd at the start: "//a" with "/" loses one "/" per pass and ends as "a",
            // and "//" ends as "".
            while (input.Length >= trimString.Length)
            {
                if (ignoreCase)
                {
                    if (!input.Substring(0, trimString.Length).Equals(trimString, StringComparison.OrdinalIgnoreCase))
                    {
                        break;
                    }
                    input = input.Substring(trimString.Length);
                }
                else
                {
                    if (!input.Substring(0, trimString.Length).Equals(trimString))
                    {
                        break;
                    }
                    input = input.Substring(trimString.Length);
                }
            }

            return input;
        }
    }
}
