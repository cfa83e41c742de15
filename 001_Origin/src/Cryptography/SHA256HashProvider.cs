/*
 * Sets up the hash base for SHA-256 over UTF-8 text; each GetHash call instantiates Provider and
 * returns a 32-byte digest.
 */
using System.Security.Cryptography;
using System.Text;

namespace Origin.Cryptography
{
#pragma warning disable 1591

	/// <summary>
	/// SHA256,长度：256位
	/// </summary>
	public class SHA256HashProvider : HashProviderBase
	{
		/// <summary>
		/// 初始化 Origin.Cryptography.SHA256HashProvider 类的新实例
		/// </summary>
		public SHA256HashProvider()
		{
			base.Encoding = Encoding.UTF8;
			base.Provider = typeof(SHA256CryptoServiceProvider);
		}
	}

#pragma warning restore 1591
}
