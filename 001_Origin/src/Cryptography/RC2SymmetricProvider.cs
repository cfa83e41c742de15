/*
 * Supplies RC2 settings and key material to the symmetric base class. The constructor records
 * mode, padding, encoding, buffer size and the RC2CryptoServiceProvider type, and the two
 * overrides derive an 8-byte key and 8-byte vector from a SHA-1 hash of the stored password
 * followed by the argument. Identical strings give identical key material, which is what lets data
 * encrypted earlier be decrypted again, so the derivation must stay stable.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace Origin.Cryptography
{
#pragma warning disable 1591

	/// <summary>
	/// RC2加密
	/// </summary>
	public class RC2SymmetricProvider : SymmetricProviderBase
	{
		/// <summary>
		/// 初始化 Origin.Cryptography.RC2SymmetricProvider 类的新实例
		/// </summary>
		public RC2SymmetricProvider()
			: this(CipherMode.CBC, PaddingMode.PKCS7, null, Encoding.UTF8, 4096)
		{

		}

		/// <summary>
		/// 初始化 Origin.Cryptography.RC2SymmetricProvider 类的新实例
		/// </summary>
		/// <param name="password">密码</param>
		public RC2SymmetricProvider(string password)
			: this(CipherMode.CBC, PaddingMode.PKCS7, password, Encoding.UTF8, 4096)
		{

		}

		/// <summary>
		/// 初始化 Origin.Cryptography.RC2SymmetricProvider 类的新实例
		/// </summary>
		/// <param name="cipher">加密模式</param>
		/// <param name="padding">填充方式</param>
		/// <param name="password">密码</param>
		/// <param name="encoding">文本编码器</param>
		/// <param name="bufferSize">缓冲区大小</param>
		public RC2SymmetricProvider(CipherMode cipher, PaddingMode padding, string password, Encoding encoding, int bufferSize)
		{
			// A null encoding is refused up front because both derivations depend on it.
			if(encoding == null)
			{
				throw new ArgumentNullException("encoding");
			}

			// Null, empty or whitespace-only passwords are replaced with a fixed built-in
			// password.
			if (string.IsNullOrWhiteSpace(password))
			{
				password = "<DEFAULT_PASSWORD_PLACEHOLDER>";
			}

			// A buffer size of zero or less is reset to the 4096 default.
			if(bufferSize <= 0)
			{
				bufferSize = 4096;
			}

			this.Password = password;
			this.Encoding = encoding;
			this.Padding = padding;
			this.Mode = cipher;
			this.Provider = typeof(RC2CryptoServiceProvider);
			this.BufferSize = bufferSize;
		}

		private string Password { get; set; }

		/// <summary>
		/// 获取对称密钥
		/// </summary>
		/// <param name="password">密码</param>
		protected override byte[] GetSymmetricKey(string password)
		{
			// Concatenation puts the stored password first, so "abc" with argument "xy" hashes
			// "abcxy", and a null argument adds nothing.
			password = string.Format("{0}{1}", this.Password, password);

			using (var sha1 = new SHA1CryptoServiceProvider())
			{
				var hash = sha1.ComputeHash(this.Encoding.GetBytes(password));
				// The key is the first 8 of the 20 SHA-1 digest bytes, a 64-bit key.
				var keys = new byte[8];

				System.Buffer.BlockCopy(hash, 0, keys, 0, 8);

				return keys;
			}
		}

		/// <summary>
		/// 获取对称向量
		/// </summary>
		/// <param name="password">密码</param>
		protected override byte[] GetSymmetricVector(string password)
		{
			password = string.Format("{0}{1}", this.Password, password);

			using (var sha1 = new SHA1CryptoServiceProvider())
			{
				var hash = sha1.ComputeHash(this.Encoding.GetBytes(password));
				// RC2 uses 8-byte blocks, so the vector is the first 8 digest bytes.
				var vector = new byte[8];

				System.Buffer.BlockCopy(hash, 0, vector, 0, 8);

				return vector;
			}
		}
	}

#pragma warning restore 1591
}
