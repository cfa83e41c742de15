/*
 * Sets up the hash base for SHA-384 over UTF-8 text; each GetHash call instantiates Provider and
 * returns a 48-byte digest.
 */
using System.Security.Cryptography;
using System.Text;

namespace Origin.Cryptography
{
#pragma warning disable 1591

	/// <summary>
	/// SHA384,长度：384位
	/// </summary>
	public class SHA384HashProvider : HashProviderBase
	{
		/// <summary>
		/// 初始化 Origin.Cryptography.SHA384HashProvider 类的新实例
		/// </summary>
		public SHA384HashProvider()
		{
			base.Encoding = Encoding.UTF8;
			base.Provider = typeof(SHA384CryptoServiceProvider);
		}
	}

#pragma warning restore 1591
}
