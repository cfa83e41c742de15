/*
 * Sets up the hash base for SHA-1 over UTF-8 text; each GetHash call creates a
 * SHA1CryptoServiceProvider from Provider and returns a 20-byte digest.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Origin.Cryptography
{
#pragma warning disable 1591

	/// <summary>
	///  SHA1,长度：160位
	/// </summary>
	public class SHA1HashProvider : HashProviderBase
	{
		/// <summary>
		/// 初始化 Origin.Cryptography.SHA1HashProvider 类的新实例
		/// </summary>
		public SHA1HashProvider()
		{
			base.Encoding = Encoding.UTF8;
			base.Type = "SHA1";
			base.Provider = typeof(SHA1CryptoServiceProvider);
		}
	}

#pragma warning restore 1591
}
