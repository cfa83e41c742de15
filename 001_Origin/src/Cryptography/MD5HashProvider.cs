/*
 * Sets up the hash base for MD5 over UTF-8 text; each GetHash call creates an
 * MD5CryptoServiceProvider from Provider and returns a 16-byte digest.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Origin.Cryptography
{
#pragma warning disable 1591

	/// <summary>
	///  MD5,长度：128位
	/// </summary>
	public class MD5HashProvider : HashProviderBase
	{
		/// <summary>
		/// 初始化 Origin.Cryptography.MD5HashProvider 类的新实例
		/// </summary>
		public MD5HashProvider()
		{
			base.Encoding = Encoding.UTF8;
			base.Type = "MD5";
			base.Provider = typeof(MD5CryptoServiceProvider);
		}
	}

#pragma warning restore 1591
}
