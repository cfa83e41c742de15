/*
 * Converts between bytes and other forms. It reads a whole stream into a byte array, parses
 * binary, octal, decimal, hexadecimal or Base64 text into bytes, and formats bytes back into such
 * text. The digit forms use a fixed count of digits per byte (8, 4, 3 or 2), so ToString output
 * for a given HexType parses back with GetBytes for the same HexType. Base64 goes through the
 * Convert class.
 */
using System;
using System.Linq;

namespace System
{
    /// <summary>
    /// 二进制帮助类。
    /// </summary>
    public static class BinaryHelper
    {
        /// <summary>
        /// 将流转换为8位字节数组。
        /// </summary>
        /// <param name="stream">数据流。</param>
        /// <returns>字节数组。</returns>
        public static byte[] GetBytes(System.IO.Stream stream)
        {
            // Delegates with a 4096-byte copy buffer, which only the path for streams that cannot
            // seek uses.
            return GetBytes(stream, 4 * 1024);
        }

        /// <summary>
        /// 将流转换为8位字节数组。
        /// </summary>
        /// <param name="input">数据流。</param>
        /// <param name="bufferSize">缓存大小。</param>
        /// <returns>字节数组。</returns>
        public static byte[] GetBytes(System.IO.Stream input, int bufferSize)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }
            if (bufferSize < 1)
            {
                throw new ArgumentOutOfRangeException("bufferSize");
            }
            // A seekable stream is rewound and read from its start, whatever its current position,
            // into an array sized from Length. A non-seekable stream is read from where it stands
            // until Read returns 0, and the chunks are gathered in a MemoryStream.
            if (input.CanSeek)
            {
                input.Seek(0, System.IO.SeekOrigin.Begin);
                byte[] bytes = new byte[input.Length];
                int offset = 0;
                int read = 0;
                // Read may return fewer bytes than asked for, so offset advances until the array
                // is full or Read returns 0. If the stream ends early, the unread tail of the
                // array stays zero.
                while (offset < bytes.Length && (read = input.Read(bytes, offset, bytes.Length - offset)) > 0)
                {
                    offset += read;
                }
                return bytes;
            }
            else
            {
                using (System.IO.MemoryStream buffers = new System.IO.MemoryStream())
                {
                    byte[] bytes = new byte[bufferSize];
                    int read = 0;
                    do
                    {
                        read = input.Read(bytes, 0, bytes.Length);
                        if (read > 0)
                        {
                            buffers.Write(bytes, 0, read);
                        }
                    } while (read > 0);
                    return buffers.ToArray();
                }
            }
        }

        /// <summary>
        /// 将字符串转换为字节数组。
        /// </summary>
        /// <param name="input">输入的字符串。</param>
        /// <param name="hexType">进制类型。</param>
        /// <returns>字节数组。</returns>
        public static byte[] GetBytes(string input, HexType hexType)
        {
            if (string.IsNullOrWhiteSpace(input))
            {
                throw new ArgumentNullException("hexString");
            }
            // Base64 is case-sensitive, so only the digit forms are upper-cased. Dashes are
            // removed from every form, so BitConverter-style text such as "0A-FF" is read as
            // "0AFF".
            input = (hexType == HexType.H64 ? input : input.ToUpper()).Replace("-", "");

            if (hexType == HexType.H2 ||
                hexType == HexType.H8 ||
                hexType == HexType.H10 ||
                hexType == HexType.H16)
            {
                // fromBase is the numeral base handed to Convert.ToByte. toBase is the count of
                // digits per byte: 8 binary, 4 octal, 3 decimal or 2 hex digits, each enough to
                // write 255.
                int fromBase = 2;
                int toBase = 2;
                if (hexType == HexType.H2)
                {
                    fromBase = 2;
                    toBase = 8;
                }
                else if (hexType == HexType.H8)
                {
                    fromBase = 8;
                    toBase = 4;
                }
                else if (hexType == HexType.H10)
                {
                    fromBase = 10;
                    toBase = 3;
                }
                else if (hexType == HexType.H16)
                {
                    fromBase = 16;
                    toBase = 2;
                }

                // The text must split into whole per-byte groups. For example, "0AFF" under H16
                // has length 4, and 4 % 2 is 0, so it gives two groups.
                if (input.Length % toBase != 0)
                {
                    throw new ArgumentException(string.Format("参数input长度应为{0}的整数倍。", toBase), "input");
                }

                byte[] buffer = new byte[input.Length / toBase];

                for (int i = 0; i < buffer.Length; i++)
                {
                    // Each group is parsed on its own, so "0A" gives 10 and "FF" gives 255. A
                    // decimal group above 255, such as "300", makes Convert.ToByte throw
                    // OverflowException, and a digit invalid for the base throws FormatException.
                    buffer[i] = Convert.ToByte(input.Substring(i * toBase, toBase), fromBase);
                }

                return buffer;
            }
            else if (hexType == HexType.H64)
            {
                // Dashes were already removed, so FromBase64String sees the rest of the text with
                // its case unchanged.
                return Convert.FromBase64String(input);
            }
            else
            {
                throw new InvalidOperationException("不是可是别的进制类型。");
            }
        }

        /// <summary>
        /// 将8位无符号字节数组转换为字符串。
        /// </summary>
        /// <param name="input">无符号字节数组。</param>
        /// <param name="hexType">进制类型。</param>
        /// <returns>字符串。</returns>
        public static string ToString(this byte[] input, HexType hexType)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            if (hexType == HexType.H2 ||
                hexType == HexType.H8 ||
                hexType == HexType.H10 ||
                hexType == HexType.H16)
            {
                int fromBase = 2;
                int toBase = 2;
                if (hexType == HexType.H2)
                {
                    fromBase = 2;
                    toBase = 8;
                }
                else if (hexType == HexType.H8)
                {
                    fromBase = 8;
                    toBase = 4;
                }
                else if (hexType == HexType.H10)
                {
                    fromBase = 10;
                    toBase = 3;
                }
                else if (hexType == HexType.H16)
                {
                    fromBase = 16;
                    toBase = 2;
                }

                // The output length is exactly the byte count times the digits per byte, because
                // every byte is left-padded to full width.
                char[] chars = new char[input.Length * toBase];

                int index = 0;
                foreach (byte item in input)
                {
                    // For example, byte 5 under H2 gives "101", padded to "00000101". Byte 255
                    // under H8 gives "377", padded to "0377". ToUpper only changes hex letters.
                    string digits = Convert.ToString(item, fromBase).PadLeft(toBase, '0').ToUpper();
                    for (int i = 0; i < toBase; i++)
                    {
                        chars[index] = digits[i];
                        index++;
                    }
                }

                return new string(chars, 0, chars.Length);
            }
            else if (hexType == HexType.H64)
            {
                return Convert.ToBase64String(input);
            }
            else
            {
                throw new InvalidOperationException("不是可识别的进制类型。");
            }
        }
    }
}
