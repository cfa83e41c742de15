/*
 * Base class for password-based symmetric encryption. A subclass supplies the algorithm type,
 * cipher mode, padding, text encoding and buffer size, and derives the key and initialization
 * vector from a password. The stream methods do the work by pushing input through a CryptoStream
 * in BufferSize chunks. The byte-array overloads wrap arrays in memory streams and call them, and
 * the string overloads add text encoding and Base64 on top. Overloads without a password pass
 * String.Empty as the per-call password.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace Origin.Cryptography
{
    /// <summary>
    /// 提供基于 .NET Framework 提供的对称加密算法的加密、解密功能的抽象基类
    /// </summary>
    public abstract class SymmetricProviderBase
    {
        /// <summary>
        /// 当在派生类中重写时，根据提供的密码获取对称算法需要的密钥
        /// </summary>
        /// <param name="password">用于产生密钥的密码</param>
        /// <returns>进行对称加密算法需要的密钥</returns>
        protected abstract byte[] GetSymmetricKey(string password);

        /// <summary>
        /// 当在派生类中重写时，根据提供的密码获取对称算法需要的初始化向量
        /// </summary>
        /// <param name="password">用于产生初始化向量的密码</param>
        /// <returns>进行对称加密算法需要的初始化向量</returns>
        protected abstract byte[] GetSymmetricVector(string password);

        /// <summary>
        /// 获取或设置对阵算法类型，该类型一旦设置，再无法更改
        /// </summary>
        public Type Provider
        {
            // Must be a concrete SymmetricAlgorithm type with a public parameterless constructor,
            // because GetSymmetricProvider creates it with Activator.
            get;
            protected set;
        }

        /// <summary>
        /// 获取或设置处理加解密过程中需要的字符编码格式，该属性一旦设置，再无法更改
        /// </summary>
        public Encoding Encoding
        {
            // In this class it converts text for the string overloads, so encryption and
            // decryption need the same encoding to get the original text back.
            get;
            protected set;
        }

        /// <summary>
        /// 获取或设置加解密过程中使用的缓冲区大小，该属性一旦设置，再无法更改
        /// </summary>
        public int BufferSize
        {
            // Size of the read buffer in bytes; it bounds how much ciphertext sits in memory at
            // once, not the size of the output.
            get;
            protected set;
        }

        /// <summary>
        /// 获取或设置对称算法的工作模式，该属性一旦设置，再无法更改
        /// </summary>
        public CipherMode Mode
        {
            get;
            protected set;
        }

        /// <summary>
        /// 获取或设置对称算法使用的块填充策略，该属性一旦设置，再无法更改
        /// </summary>
        public PaddingMode Padding
        {
            get;
            protected set;
        }

        /// <summary>
        /// 获取对称算法实例
        /// </summary>
        /// <returns>对称算法实例</returns>
        protected virtual SymmetricAlgorithm GetSymmetricProvider()
        {
            // A new algorithm object is created for each call and disposed by the caller's using.
            // The key and vector are not set here; they are passed to CreateEncryptor or
            // CreateDecryptor.
            SymmetricAlgorithm provider = (SymmetricAlgorithm)Activator.CreateInstance(this.Provider);
            provider.Padding = this.Padding;
            provider.Mode    = this.Mode;
            return provider;
        }

        /// <summary>
        /// 对提供的输入数据流进行加密、并将加密结果输出到输出数据流中
        /// </summary>
        /// <param name="input">需要进行加密的输入数据流</param>
        /// <param name="output">加密后需要输出的输出数据流</param>
        /// <param name="password">用于产生密钥或初始化向量的密码</param>
        public virtual void Encrypt(Stream input, Stream output, string password)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }
            if (output == null)
            {
                throw new ArgumentNullException("output");
            }
            // Both streams are rewound before and after the work, so a seekable input is processed
            // from its start, output is written from position 0, and the caller can read the
            // result at once. A stream that cannot seek is used from its current position.
            if (input.CanSeek)
            {
                input.Seek(0, SeekOrigin.Begin);
            }
            if (output.CanSeek)
            {
                output.Seek(0, SeekOrigin.Begin);
            }
            try
            {
                byte[] bytes = new byte[BufferSize];
                using (SymmetricAlgorithm executer = GetSymmetricProvider())
                {
                    using (MemoryStream temporary = new MemoryStream())
                    {
                        // The CryptoStream writes into a temporary memory stream, not into output,
                        // so disposing it at the end of this block does not close the caller's
                        // output stream.
                        using (CryptoStream crypting = new CryptoStream(temporary, executer.CreateEncryptor(GetSymmetricKey(password), GetSymmetricVector(password)), CryptoStreamMode.Write))
                        {
                            int count = 0;
                            do
                            {
                                // With a 4096-byte buffer, a 10000-byte input is read as chunks of
                                // 4096, 4096 and 1808 bytes; then Read returns 0 and the loop
                                // ends.
                                count = input.Read(bytes, 0, bytes.Length);
                                if (count > 0)
                                {
                                    // After each chunk, whatever ciphertext the CryptoStream has
                                    // completed is copied to output and the temporary stream is
                                    // emptied, so memory stays near one buffer in size however
                                    // long the input is. Bytes short of a full block stay inside
                                    // the CryptoStream until the next write.
                                    crypting.Write(bytes, 0, count);
                                    temporary.Seek(0, SeekOrigin.Begin);
                                    temporary.CopyTo(output);
                                    temporary.SetLength(0);
                                }
                            }
                            while (count > 0);
                            crypting.Write(bytes, 0, count);
                            // Emits the last block with its padding. With PKCS7 and the 8-byte
                            // blocks of Triple DES, a 10-byte input ends as 16 bytes of ciphertext
                            // and a 16-byte input as 24.
                            crypting.FlushFinalBlock();
                            temporary.Seek(0, SeekOrigin.Begin);
                            temporary.CopyTo(output);
                            temporary.SetLength(0);
                        }
                    }
                }
            }
            finally
            {
                // Runs even when encryption throws, so seekable streams end at position 0 either
                // way; output may then hold partial ciphertext.
                if (input.CanSeek)
                {
                    input.Seek(0, SeekOrigin.Begin);
                }
                if (output.CanSeek)
                {
                    output.Seek(0, SeekOrigin.Begin);
                }
            }
        }

        /// <summary>
        /// 对提供的数据流进行解密、并将解密结果输出到输出数据流中
        /// </summary>
        /// <param name="input">需要进行解密的输入数据流</param>
        /// <param name="output">解密后需要输出的输出数据流</param>
        /// <param name="password">用于生成密钥或初始化向量的密码</param>
        public virtual void Decrypt(Stream input, Stream output, string password)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }
            if (output == null)
            {
                throw new ArgumentNullException("output");
            }
            if (input.CanSeek)
            {
                input.Seek(0, SeekOrigin.Begin);
            }
            if (output.CanSeek)
            {
                output.Seek(0, SeekOrigin.Begin);
            }
            try
            {
                byte[] bytes = new byte[BufferSize];
                using (SymmetricAlgorithm executer = GetSymmetricProvider())
                {
                    using (MemoryStream temporary = new MemoryStream())
                    {
                        // Same chunked pipeline as Encrypt, using a decryptor; the key and vector
                        // must come from the same password that was used to encrypt.
                        using (CryptoStream crypting = new CryptoStream(temporary, executer.CreateDecryptor(GetSymmetricKey(password), GetSymmetricVector(password)), CryptoStreamMode.Write))
                        {
                            int count = 0;
                            do
                            {
                                count = input.Read(bytes, 0, bytes.Length);
                                if (count > 0)
                                {
                                    crypting.Write(bytes, 0, count);
                                    temporary.Seek(0, SeekOrigin.Begin);
                                    temporary.CopyTo(output);
                                    temporary.SetLength(0);
                                }
                            }
                            while (count > 0);
                            crypting.Write(bytes, 0, count);
                            // With PKCS7 the decryptor holds back the last block until this point,
                            // where it checks and strips the padding; a wrong password or
                            // truncated input usually fails here with CryptographicException.
                            crypting.FlushFinalBlock();
                            temporary.Seek(0, SeekOrigin.Begin);
                            temporary.CopyTo(output);
                            temporary.SetLength(0);
                        }
                    }
                }
            }
            finally
            {
                if (input.CanSeek)
                {
                    input.Seek(0, SeekOrigin.Begin);
                }
                if (output.CanSeek)
                {
                    output.Seek(0, SeekOrigin.Begin);
                }
            }
        }

        /// <summary>
        /// 使用对称算法提供程序中默认的密钥/密码对提供的数组进行加密
        /// </summary>
        /// <param name="input">需要加密的数组</param>
        /// <returns>加密后产生的数组</returns>
        public virtual byte[] Encrypt(byte[] input)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }
            // Uses String.Empty as the per-call password, so the data must be decrypted with
            // String.Empty too, for example through the one-argument Decrypt.
            return Encrypt(input, String.Empty);
        }

        /// <summary>
        /// 使用对称算法提供程序中默认的密钥和用户提供的密码对提供的数组进行加密
        /// </summary>
        /// <param name="input">需要加密的数组</param>
        /// <param name="password">用于产生密钥或初始化向量的密码</param>
        /// <returns>加密后产生的数组</returns>
        public virtual byte[] Encrypt(byte[] input, string password)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }
            using (MemoryStream source = new MemoryStream(input))
            {
                using (MemoryStream temporary = new MemoryStream())
                {
                    this.Encrypt(source, temporary, password);
                    // ToArray copies the whole buffer whatever position Encrypt left behind, so
                    // the rewind in Encrypt's finally block does not matter here.
                    return temporary.ToArray();
                }
            }
        }

        /// <summary>
        /// 使用对称算法提供程序中默认的密钥和用户提供的密码对提供的数组进行解密
        /// </summary>
        /// <param name="input">需要解密的数组</param>
        /// <returns>解密后产生的数组</returns>
        public virtual byte[] Decrypt(byte[] input)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }
            return Decrypt(input, String.Empty);
        }

        /// <summary>
        /// 使用对称算法提供程序中默认的密钥和用户提供的密码对提供的数组进行解密
        /// </summary>
        /// <param name="input">需要解密的数组</param>
        /// <param name="password">用于产生密钥或初始化向量的密码</param>
        /// <returns>解密后产生的数组</returns>
        public virtual byte[] Decrypt(byte[] input, string password)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }
            using (MemoryStream source = new MemoryStream(input))
            {
                using (MemoryStream temporary = new MemoryStream())
                {
                    this.Decrypt(source, temporary, password);
                    return temporary.ToArray();
                }
            }
        }

        /// <summary>
        /// 使用对称算法提供程序中默认的密钥和用户提供的密码将提供的字符串进行加密
        /// </summary>
        /// <param name="input">需要加密的字符串</param>
        /// <param name="password">用于产生密钥和初始化向量的密码</param>
        /// <returns>加密后生成的字符串</returns>
        public virtual string Encrypt(string input, string password)
        {
            // Null, empty and whitespace-only text are all rejected, so blank text cannot be
            // encrypted through this overload.
            if (String.IsNullOrWhiteSpace(input))
            {
                throw new ArgumentNullException("input");
            }
            // Example: "hi" in UTF-8 is 2 bytes; with PKCS7 and an 8-byte block it pads to one
            // 8-byte block, which Base64 turns into 12 characters.
            return Convert.ToBase64String(this.Encrypt(Encoding.GetBytes(input), password));
        }

        /// <summary>
        /// 使用对称算法提供程序中默认的密钥对提供的字符串进行加密
        /// </summary>
        /// <param name="input">需要加密的字符串</param>
        /// <returns>加密后生成的字符串</returns>
        public virtual string Encrypt(string input)
        {
            // The null and blank checks happen in the two-argument overload.
            return this.Encrypt(input, String.Empty);
        }

        /// <summary>
        /// 使用对称算法提供程序中默认的密钥和用户提供的密码将提供的字符串进行解密、并将解密结果返回
        /// </summary>
        /// <param name="input">需要进行解密的字符串</param>
        /// <param name="password">用于产生密钥和初始化向量的密码</param>
        /// <returns>解密后生成的字符串</returns>
        public virtual string Decrypt(string input, string password)
        {
            if (String.IsNullOrWhiteSpace(input))
            {
                throw new ArgumentNullException("input");
            }
            // The input has to be valid Base64, otherwise Convert.FromBase64String throws
            // FormatException before any decryption starts.
            return Encoding.GetString(this.Decrypt(Convert.FromBase64String(input), password));
        }

        /// <summary>
        /// 使用对称算法提供程序中默认的密钥和用户提供的密码将提供的字符串进行解密、并将解密结果返回
        /// </summary>
        /// <param name="input">需要进行解密的字符串</param>
        /// <returns>解密后生成的字符串</returns>
        public virtual string Decrypt(string input)
        {
            if (String.IsNullOrWhiteSpace(input))
            {
                throw new ArgumentNullException("input");
            }
            return Decrypt(input, String.Empty);
        }
    }
}
