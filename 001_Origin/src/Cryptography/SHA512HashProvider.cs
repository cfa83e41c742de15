/*
 * Sets up the hash base for SHA-512 over UTF-8 text; each GetHash call instantiates Provider and
 * returns a 64-byte digest.
 */
using System.Security.Cryptography;
using System.Text;

namespace Origin.Cryptography
{
#pragma warning disable 1591

	/// <summary>
	/// SHA512,长度：512位
	/// </summary>
	public class SHA512HashProvider : HashProviderBase
	{
		/// <summary>
		/// 初始化 Origin.Cryptography.SHA512HashProvider 类的新实例
		/// </summary>
		public SHA512HashProvider()
		{
			base.Encoding = Encoding.UTF8;
			base.Provider = typeof(SHA512CryptoServiceProvider);
		}
	}

#pragma warning restore 1591
}
