/*
 * Static helpers over three serializers: XmlSerializer for XML strings, Json.NET for JSON text,
 * and BinaryFormatter for byte arrays. A further routine rewrites XML so that every attribute
 * becomes a child element. The typed and encoding-less XML overloads all funnel into
 * XmlDesrialize(string, Type, Encoding), defaulting to UTF-8. Copy makes a deep copy through a
 * JSON round trip built on JsonSerialize, while ObjectHelper.Copy uses the binary pair instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace System
{
    /// <summary>
    /// 序列化相关帮助类。
    /// </summary>
    public class SerializeHelper
    {
        /// <summary>
        /// Xml格式化(内部递归方法)。
        /// </summary>
        /// <param name="element">被格式化的Xml元素。</param>
        private static void xmlFormat(XElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            // Children are rewritten first, depth first. The elements then added for this node's
            // own attributes go after its existing children and are not revisited.
            if (element.Elements().Count() > 0)
            {
                foreach (XElement childNode in element.Elements())
                {
                    xmlFormat(childNode);
                }
            }
            // Each attribute becomes a child element with the same name and its value as text, so
            // <a x="1"><b/></a> becomes <a><b /><x>1</x></a>. The attributes are removed in one
            // call after the loop.
            foreach (var attrib in element.Attributes())
            {
                element.Add(new XElement(attrib.Name, attrib.Value));
            }
            element.RemoveAttributes();
        }

        /// <summary>
        /// Xml格式化。
        /// </summary>
        /// <param name="xmlString">Xml字符串。</param>
        /// <returns>格式化后的Xml字符串。</returns>
        public static string XmlFormat(string xmlString)
        {
            XDocument doc = XDocument.Parse(xmlString);
            xmlFormat(doc.Root);
            // DisableFormatting returns the result on one line, with no added indentation.
            return doc.ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>
        /// Xml序列化。
        /// </summary>
        /// <param name="input">输入要序列化的对象。</param>
        /// <returns>序列化后的Xml字符串。</returns>
        public static string XmlSerialize(object input)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }
            // The serializer is built for the runtime type of input, so a derived object is
            // written with its own members.
            XmlSerializer serializer = new XmlSerializer(input.GetType());
            using (MemoryStream stream = new MemoryStream())
            {
                stream.Position = 0;
                serializer.Serialize(stream, input);
                stream.Position = 0;
                // The stream is rewound before reading. StreamReader decodes as UTF-8 by default
                // and drops a byte order mark if one is present.
                using (StreamReader reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// Xml反序列化。
        /// </summary>
        /// <param name="input">输入Xml字符串。</param>
        /// <param name="type">序列化类型。</param>
        /// <returns>反序列化的对象。</returns>
        /// <remarks>UTF8编码。</remarks>
        public static object XmlDesrialize(string input, Type type)
        {
            return XmlDesrialize(input, type, Encoding.UTF8);
        }

        /// <summary>
        /// Xml反序列化。
        /// </summary>
        /// <typeparam name="T">反序列化对象的类型。</typeparam>
        /// <param name="input">输入Xml字符串。</param>
        /// <returns>反序列化的对象。</returns>
        /// <remarks>UTF8编码。</remarks>
        public static T XmlDesrialize<T>(string input)
        {
            return XmlDesrialize<T>(input, Encoding.UTF8);
        }

        /// <summary>
        /// Xml反序列化。
        /// </summary>
        /// <typeparam name="T">反序列化对象的类型。</typeparam>
        /// <param name="input">输入Xml字符串。</param>
        /// <param name="encoding">文本编码。</param>
        /// <returns>反序列化的对象。</returns>
        public static T XmlDesrialize<T>(string input, Encoding encoding)
        {
            return (T)XmlDesrialize(input, typeof(T), encoding);
        }

        /// <summary>
        /// Xml反序列化。
        /// </summary>
        /// <param name="input">输入Xml字符串。</param>
        /// <param name="type">序列化类型。</param>
        /// <param name="encoding">文本编码。</param>
        /// <returns>反序列化的对象。</returns>
        public static object XmlDesrialize(string input, Type type, Encoding encoding)
        {
            // Blank or whitespace-only XML is rejected up front with ArgumentNullException, before
            // any parsing.
            if (string.IsNullOrWhiteSpace(input))
            {
                throw new ArgumentNullException("input");
            }
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            if (encoding == null)
            {
                throw new ArgumentNullException("encoding");
            }
            XmlSerializer xml = new XmlSerializer(type);
            // The string is turned back into bytes with the given encoding so that XmlSerializer
            // can read it as a stream.
            using (MemoryStream memory = new MemoryStream(encoding.GetBytes(input)))
            {
                memory.Position = 0;
                return xml.Deserialize(memory);
            }
        }

        /// <summary>
        /// Json序列化。
        /// </summary>
        /// <param name="input">输入序列化对象。</param>
        /// <param name="ignoreTypes">忽略序列化值类型数组。</param>
        /// <param name="dateTimeFormat">DateTime类型序列化格式。</param>
        /// <returns>序列化的Json文本。</returns>
        public static string JsonSerialize(object input, Type[] ignoreTypes = null, string dateTimeFormat = null)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            // Converters are assembled per call. An IgnoreTypesConverter is added only when
            // ignoreTypes has entries, and an IsoDateTimeConverter is always added, so DateTime
            // values use dateTimeFormat.
            List<JsonConverter> converters = new List<JsonConverter>();
            if (ignoreTypes != null && ignoreTypes.Length > 0)
            {
                converters.Add(new IgnoreTypesConverter(ignoreTypes));
            }
            // A blank format falls back to year-month-day hour:minute:second, which drops
            // fractions of a second. Copy passes "o" to keep them.
            if (string.IsNullOrWhiteSpace(dateTimeFormat))
            {
                dateTimeFormat = "yyyy-MM-dd HH:mm:ss";
            }
            converters.Add(new IsoDateTimeConverter
            {
                DateTimeFormat = dateTimeFormat
            });
            if (converters.Count() > 0)
            {
                // Formatting.None yields compact JSON without line breaks or indentation.
                return JsonConvert.SerializeObject(input, Newtonsoft.Json.Formatting.None, converters.ToArray());
            }
            else
            {
                return JsonConvert.SerializeObject(input, Newtonsoft.Json.Formatting.None);
            }
        }

        /// <summary>
        /// Json反序列化。
        /// </summary>
        /// <typeparam name="T">反序列化的对象类型。</typeparam>
        /// <param name="input">输入序列化文本。</param>
        /// <returns>反序列化对象。</returns>
        public static T JsonDesrialize<T>(string input)
        {
            // Uses Json.NET's default settings, so no converters from JsonSerialize apply here,
            // and dates follow the library's own parsing.
            return JsonConvert.DeserializeObject<T>(input);
        }

        /// <summary>
        /// Json反序列化。
        /// </summary>
        /// <param name="input">输入序列化文本。</param>
        /// <param name="type">序列化类型。</param>
        /// <returns>反序列化对象。</returns>
        public static object JsonDesrialize(string input, Type type)
        {
            return JsonConvert.DeserializeObject(input, type);
        }

        /// <summary>
        /// 二进制序列化。
        /// </summary>
        /// <param name="input">输入序列化对象。</param>
        /// <returns>序列化后的对象。</returns>
        public static byte[] BinarySerialize(object input)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }
            using (MemoryStream memory = new MemoryStream())
            {
                BinaryFormatter serializer = new BinaryFormatter();
                memory.Position = 0L;
                serializer.Serialize(memory, input);
                // After Serialize, the position sits at the end, so the stream is rewound and its
                // full contents are copied into an array sized from Length.
                byte[] bytes = new byte[memory.Length];
                memory.Position = 0L;
                memory.Read(bytes, 0, (int)memory.Length);
                return bytes;
            }
        }

        /// <summary>
        /// 二进制反序列化。
        /// </summary>
        /// <typeparam name="T">被反序列化的类型。</typeparam>
        /// <param name="input">输入流对象。</param>
        /// <returns>反序列化的对象。</returns>
        public static T BinaryDesrialize<T>(byte[] input)
        {
            return (T)BinaryDesrialize(input, typeof(T));
        }

        /// <summary>
        /// 二进制反序列化。
        /// </summary>
        /// <param name="input">输入流对象。</param>
        /// <param name="type">被反序列化的类型。</param>
        /// <returns>反序列化的对象。</returns>
        public static object BinaryDesrialize(byte[] input, Type type)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }
            // type is only checked for null. The returned object has whatever type the bytes
            // record, and the generic overload casts it to T.
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            using (MemoryStream memory = new MemoryStream(input))
            {
                BinaryFormatter desrializer = new BinaryFormatter();
                memory.Position = 0L;
                memory.Write(input, 0, input.Length);
                memory.Position = 0L;
                return desrializer.Deserialize(memory);
            }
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
            // The "o" round-trip format keeps DateTime ticks and kind through the copy, and the
            // result is deserialized as the input's runtime type. Json.NET carries public members
            // by default, so non-public state takes whatever the constructor gives it.
            return JsonDesrialize(JsonSerialize(input, null, "o"), input.GetType());
        }
    }
}
