/*
 * Triple DES implementation of the symmetric base. The constructor fixes the mode, padding,
 * encoding, buffer size and an instance password. Each key or vector is taken from the first bytes
 * of a SHA-1 hash of the instance password followed by the per-call password.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace Origin.Cryptography
{
    public class TripleDESSymmetricProvider : SymmetricProviderBase
    {
        /// <summary>
        /// 通过默认的参数初始化三重DES对称算法提供程序的新实例
        /// </summary>
        public TripleDESSymmetricProvider()
            : this(CipherMode.CBC, PaddingMode.PKCS7, null, Encoding.UTF8, 4096)
        {
        }

        /// <summary>
        /// 通过默认的参数和用户提供的用于生成密钥于初始化向量的密码初始化三重DES对称算法提供程序的新实例
        /// </summary>
        /// <param name="password">用于生成密钥于初始化向量的密码</param>
        public TripleDESSymmetricProvider(string password)
            : this(CipherMode.CBC, PaddingMode.PKCS7, password, Encoding.UTF8, 4096)
        {
        }

        /// <summary>
        /// 通过用户提供的参数初始化三重DES对称算法提供程序的新实例
        /// </summary>
        /// <param name="cipher">使用的加密算法</param>
        /// <param name="padding">使用的填充模式</param>
        /// <param name="password">用于生成密钥于初始化向量的密码</param>
        /// <param name="encoding">传输的数据所使用的字符编码格式</param>
        /// <param name="bufferSize">传输数据的缓冲区大小</param>
        public TripleDESSymmetricProvider(CipherMode cipher, PaddingMode padding, string password, Encoding encoding, int bufferSize)
        {
            if (encoding == null)
            {
                throw new ArgumentNullException("encoding");
            }
            if (String.IsNullOrWhiteSpace(password))
            {
                // A blank or missing password falls back to one fixed built-in value, so every
                // instance built without a password derives the same keys as any other such
                // instance.
                password = "DEFAULT_PASSWORD_PLACEHOLDER";
            }
            if (bufferSize <= 0)
            {
                // A zero or negative buffer size falls back to 4096 bytes, the same value the
                // shorter constructors pass.
                bufferSize = 4096;
            }
            this.Password = password;
            this.Encoding = encoding;
            this.Padding  = padding;
            this.Mode     = cipher;
            // TripleDESCryptoServiceProvider has a 64-bit block, which the 8-byte vector below
            // matches.
            this.Provider = typeof(TripleDESCryptoServiceProvider);
            this.BufferSize = bufferSize;
        }

        private string Password
        {
            get;
            set;
        }

        /// <summary>
        /// 根据用户提供的密码产生用于加解密的密钥
        /// </summary>
        /// <param name="password">用于产生密钥的密码</param>
        /// <returns>用于加解密的密钥</returns>
        protected override byte[] GetSymmetricKey(string password)
        {
            // The instance password comes first: with instance password P and call password x the
            // hashed text is Px, encoded with this instance's Encoding, so the encrypting and
            // decrypting sides must agree on both passwords and on the encoding.
            password = String.Format("{0}{1}", this.Password, password);
            using (SHA1CryptoServiceProvider executer = new SHA1CryptoServiceProvider())
            {
                byte[] bytes = executer.ComputeHash(this.Encoding.GetBytes(password));
                byte[] result = new byte[16];
                // SHA-1 yields 20 bytes; the first 16 form a two-key Triple DES key, a length the
                // algorithm accepts alongside 24-byte keys.
                Buffer.BlockCopy(bytes, 0, result, 0, 16);
                return result;
            }
        }

        /// <summary>
        /// 根据用户提供的密码产生用于加解密的初始化向量
        /// </summary>
        /// <param name="password">用于产生初始化向量的密码</param>
        /// <returns>用于加解密的初始化向量</returns>
        protected override byte[] GetSymmetricVector(string password)
        {
            password = String.Format("{0}{1}", this.Password, password);
            using (SHA1CryptoServiceProvider executer = new SHA1CryptoServiceProvider())
            {
                byte[] bytes = executer.ComputeHash(this.Encoding.GetBytes(password));
                byte[] result = new byte[8];
                // Only the first 8 of the 20 hash bytes are used, matching the Triple DES block
                // size that CBC needs for its vector.
                Buffer.BlockCopy(bytes, 0, result, 0, 8);
                return result;
            }
        }
    }
}
