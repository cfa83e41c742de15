/*
 * Supplies AES settings and key material to the symmetric base class. The constructor stores the
 * cipher mode, padding, text encoding, buffer size and the AesCryptoServiceProvider type, and the
 * two overrides turn a password into a 32-byte key and a 16-byte vector. Both derivations hash the
 * stored password joined to the argument, so the same pair of strings always yields the same key
 * and vector, and changing either derivation makes earlier ciphertext unreadable.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace Origin.Cryptography
{
#pragma warning disable 1591

	/// <summary>
	/// AES加密,AES算法可通过128、192、256位密钥实现加解密（如果采用AES，则先进行GZIP压缩，然后在进行对称加密）
	/// </summary>
	public class AESSymmetricProvider : SymmetricProviderBase
	{
		/// <summary>
		/// 初始化 Origin.Cryptography.AESSymmetricProvider 类的新实例
		/// </summary>
		public AESSymmetricProvider()
			: this(CipherMode.CBC, PaddingMode.PKCS7, null, Encoding.UTF8, 4096)
		{

		}

		/// <summary>
		/// 初始化 Origin.Cryptography.AESSymmetricProvider 类的新实例
		/// </summary>
		/// <param name="password">密码</param>
		public AESSymmetricProvider(string password)
			: this(CipherMode.CBC, PaddingMode.PKCS7, password, Encoding.UTF8, 4096)
		{

		}

		/// <summary>
		/// 初始化 Origin.Cryptography.AESSymmetricProvider 类的新实例
		/// </summary>
		/// <param name="cipher">加密模式</param>
		/// <param name="padding">填充方式</param>
		/// <param name="password">密码</param>
		/// <param name="encoding">文本编码器</param>
		/// <param name="bufferSize">缓冲区大小</param>
		public AESSymmetricProvider(CipherMode cipher, PaddingMode padding, string password, Encoding encoding, int bufferSize)
		{
			// Encoding is required because both derivations use it to turn the password text into
			// bytes.
			if(encoding == null)
			{
				throw new ArgumentNullException("encoding");
			}

			// A null, empty or whitespace-only password falls back to a fixed built-in one, so
			// every instance has a stored password to prefix.
			if (string.IsNullOrWhiteSpace(password))
			{
				password = "<DEFAULT_PASSWORD_PLACEHOLDER>";
			}

			// Non-positive buffer sizes fall back to 4096, the value the shorter constructors
			// pass.
			if(bufferSize <= 0)
			{
				bufferSize = 4096;
			}

			this.Password = password;
			this.Encoding = encoding;
			this.Padding = padding;
			this.Mode = cipher;
			this.Provider = typeof(AesCryptoServiceProvider);
			this.BufferSize = bufferSize;
		}

		private string Password { get; set; }

		/// <summary>
		/// 获取对称密钥
		/// </summary>
		/// <param name="password">密码</param>
		protected override byte[] GetSymmetricKey(string password)
		{
			// The hash input is the stored password followed by the argument: stored "abc" with
			// "xy" hashes "abcxy", and a null argument formats as empty.
			password = string.Format("{0}{1}", this.Password, password);

			using (var sha1 = new SHA1CryptoServiceProvider())
			{
				var hash = sha1.ComputeHash(this.Encoding.GetBytes(password));
				// SHA-1 yields 20 bytes, so the loop copies digest bytes 0-15 into key offsets 0
				// and 16 to fill all 32 bytes, and digest bytes 16-19 go unused.
				var keys = new byte[32];

				for (var l = 0; l < 2; l++)
				{
					System.Buffer.BlockCopy(hash, 0, keys, l * 16, 16);
				}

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
				// A 16-byte vector matches the AES block size, taken from digest bytes 0-15 of the
				// same concatenated string.
				var vector = new byte[16];

				System.Buffer.BlockCopy(hash, 0, vector, 0, 16);

				return vector;
			}
		}
	}

#pragma warning restore 1591
}
