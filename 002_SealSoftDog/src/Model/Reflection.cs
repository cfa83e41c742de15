/*
 * Static helpers that turn objects into bytes or XML text and back. BinarySerialize and
 * BinaryDesrialize use BinaryFormatter over a MemoryStream, and DepthClone chains the two to copy
 * an object graph. XmlSerialize and XmlDesrialize do the same with an XmlSerializer built for the
 * object's type. The binary methods throw on null input, while XmlDesrialize returns null.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml.Serialization;
namespace Seal.SoftDog.Model
{
    #region "反射帮助类"
    /// <summary>
    /// 反射帮助类
    /// </summary>
    public sealed class Reflection
    {
        /// <summary>
        /// 采用二进制方式序列化对象
        /// </summary>
        /// <param name="input">需要进行序列化的实例</param>
        /// <returns>返回序列化后的字节数组</returns>
        public static byte[] BinarySerialize(object input)
        {
            if (input == null) { throw new Exception("指定的参数input不能为null。"); }
            using (MemoryStream memoryStream = new MemoryStream())
            {
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                // Position is already 0 on a new stream. The second rewind after Serialize is what
                // lets Read copy from the first byte, and the (int) cast limits the result to int
                // range.
                memoryStream.Position = 0;
                binaryFormatter.Serialize(memoryStream, input);
                byte[] bytes = new byte[memoryStream.Length];
                memoryStream.Position = 0;
                memoryStream.Read(bytes, 0, (int)memoryStream.Length);
                return bytes;
            }
        }
        /// <summary>
        /// 将二进制序列化的字符数组，反序列化成指定类型的实例
        /// </summary>
        /// <param name="input">需要进行反序列化的实例数组</param>
        /// <param name="targetType">序列化后目标类型</param>
        /// <returns>返回指定类型的实例</returns>
        public static object BinaryDesrialize(byte[] input, Type targetType)
        {
            // targetType is only checked for null. The returned object has whatever type the bytes
            // recorded and is not cast to targetType.
            if (input == null || input.Length == 0 || targetType == null)
            {
                throw new Exception("指定的参数input，targetType不能为null。");
            }
            using (MemoryStream memoryStream = new MemoryStream())
            {
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                memoryStream.Position = 0;
                memoryStream.Write(input, 0, input.Length);
                memoryStream.Position = 0;
                return binaryFormatter.Deserialize(memoryStream);
            }
        }
        /// <summary>
        /// 采用二进制序列化方式深层克隆对象
        /// </summary>
        /// <param name="input">需要进行克隆的实例</param>
        /// <returns>返回克隆后的实例结果</returns>
        public static object DepthClone(object input)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }
            byte[] bytes = BinarySerialize(input);
            // The clone has the same runtime type as input. Every object in the graph must be
            // serializable by BinaryFormatter, or Serialize throws.
            return BinaryDesrialize(bytes,input.GetType());
        }
        /// <summary>
        /// 序列化成XML格式的字符串
        /// </summary>
        public static string XmlSerialize(object input)
        {
            if (input == null)
            {
                throw new Exception("指定的参数input不能为null。");
            }
            XmlSerializer xmlSerializer = new XmlSerializer(input.GetType());
            using (MemoryStream memoryStream = new MemoryStream())
            {
                memoryStream.Position = 0;
                xmlSerializer.Serialize(memoryStream, input);
                // Rewinding after Serialize lets the reader return the whole document as one
                // string. Disposing the reader also disposes the memory stream.
                memoryStream.Position = 0;
                using (StreamReader rd = new StreamReader(memoryStream)) { return rd.ReadToEnd(); }
            }
        }
        /// <summary>
        /// 将XML格式的字符串反序列化成指定的类型
        /// </summary>
        public static object XmlDesrialize(string input, Type targetType)
        {
            if (input == null || input.Length == 0 || targetType == null)
            {
                // Null or empty input, or a null targetType, gives null instead of an exception,
                // unlike BinaryDesrialize.
                return null;
            }
            XmlSerializer xmlSerializer = new XmlSerializer(targetType);
            // The string is encoded as UTF-16 bytes and read by the serializer from the start of
            // the stream.
            using (MemoryStream memoryStream = new MemoryStream(Encoding.Unicode.GetBytes(input)))
            {
                memoryStream.Position = 0;
                return xmlSerializer.Deserialize(memoryStream);
            }
        }
    }
    #endregion
}
