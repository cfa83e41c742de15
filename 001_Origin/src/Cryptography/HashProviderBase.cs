using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace Origin.Cryptography
{
#pragma warning disable 1591

	/// <summary>
	/// Hash算法基类
	/// </summary>
	public abstract class HashProviderBase
	{
		/// <summary>
		/// 获取或设置哈希算法名
		/// </summary>
		public string Type { get; protected set; }

		/// <summary>
		/// 获取或设置文本编码器
		/// </summary>
		public Encoding Encoding { get; protected set; }

		/// <summary>
		/// 获取或设置Hash算法
		/// </summary>
		public Type Provider { get; protected set; }

		/// <summary>
		/// 获取原数据的Hash值
		/// </summary>
		/// <param name="input">原数据</param>
		/// <remarks>Hash值</remarks>
		public virtual byte[] GetHash(Stream input)
		{
			if (input == null)
			{
				throw new ArgumentNullException("input");
			}

			return this.GetHash(input, null);
		}

		/// <summary>
		/// 获取原数据的Hash值
		/// </summary>
		/// <param name="input">原数据</param>
		/// <param name="key">密钥</param>
		/// <remarks>Hash值</remarks>
		public virtual byte[] GetHash(Stream input, string key)
		{
			if (input == null)
			{
				throw new ArgumentNullException("input");
			}

			if (input.CanSeek)
			{
				input.Seek(0L, SeekOrigin.Begin);
			}

			using (HashAlgorithm algorithm = (HashAlgorithm)Activator.CreateInstance(this.Provider))
			{
				var hash = algorithm.ComputeHash(input);

				if (string.IsNullOrWhiteSpace(key))
				{
					return hash;
				}
				else
				{
					var keys = this.Encoding.GetBytes(key);
					var buffers = new byte[hash.Length + keys.Length];

					Array.Copy(hash, 0, buffers, 0, hash.Length);
					Array.Copy(keys, 0, buffers, hash.Length, keys.Length);

					return algorithm.ComputeHash(buffers);
				}
			}
		}

		/// <summary>
		/// 获取原文本的Hash值
		/// </summary>
		/// <param name="input">原文本</param>
		/// <remarks>Hash值</remarks>
		public byte[] GetHash(string input)
		{
			return GetHash(input, null);
		}

		/// <summary>
		/// 获取原文本的Hash值
		/// </summary>
		/// <param name="input">原文本</param>
		/// <param name="key">密钥</param>
		/// <remarks>Hash值</remarks>
		public byte[] GetHash(string input, string key)
		{
			if (input == null)
			{
				throw new ArgumentNullException("input");
			}

			using (MemoryStream stream = new MemoryStream(this.Encoding.GetBytes(input)))
			{
				return this.GetHash(stream, key);
			}
		}

		/// <summary>
		/// 获取原数据的Hash值
		/// </summary>
		/// <param name="input">原数据</param>
		/// <remarks>Hash值</remarks>
		public virtual byte[] GetHash(byte[] input)
		{
			if (input == null)
			{
				throw new ArgumentNullException("input");
			}

			using (MemoryStream stream = new MemoryStream(input))
			{
				return this.GetHash(stream, null);
			}
		}

		/// <summary>
		/// 获取原数据的Hash值
		/// </summary>
		/// <param name="input">原数据</param>
		/// <param name="key">密钥</param>
		/// <remarks>Hash值</remarks>
		public virtual byte[] GetHash(byte[] input, string key)
		{
			if (input == null)
			{
				throw new ArgumentNullException("input");
			}

			using (MemoryStream stream = new MemoryStream(input))
			{
				return this.GetHash(stream, key);
			}
		}

		/// <summary>
		/// 获取原数据的Hash值字符串
		/// </summary>
		/// <param name="input">原数据</param>
		/// <remarks>Hash值</remarks>
		public virtual string GetHashString(Stream input)
		{
			if (input == null)
			{
				throw new ArgumentNullException("input");
			}

			return this.GetHashString(input, null);
		}

		/// <summary>
		/// 获取原数据的Hash值字符串
		/// </summary>
		/// <param name="input">原数据</param>
		/// <param name="key">密钥</param>
		/// <remarks>Hash值</remarks>
		public virtual string GetHashString(Stream input, string key)
		{
			if (input == null)
			{
				throw new ArgumentNullException("input");
			}

			return this.GetHash(input, key).ToString(HexType.H16);
		}

		/// <summary>
		/// 获取原数据的Hash值字符串
		/// </summary>
		/// <param name="input">原数据</param>
		/// <remarks>Hash值</remarks>
		public virtual string GetHashString(byte[] input)
		{
			if (input == null)
			{
				throw new ArgumentNullException("input");
			}

			return this.GetHashString(input, null);
		}

		/// <summary>
		/// 获取原数据的Hash值字符串
		/// </summary>
		/// <param name="input">原数据</param>
		/// <param name="key">密钥</param>
		/// <remarks>Hash值</remarks>
		public virtual string GetHashString(byte[] input, string key)
		{
			if (input == null)
			{
				throw new ArgumentNullException("input");
			}

			using (MemoryStream stream = new MemoryStream(input))
			{
				return this.GetHash(stream, key).ToString(HexType.H16);
			}
		}

		/// <summary>
		/// 获取原文本的Hash值字符串
		/// </summary>
		/// <param name="input">原文本</param>
		/// <remarks>Hash值</remarks>
		public string GetHashString(string input)
		{
			return GetHashString(input, null);
		}

		/// <summary>
		/// 获取原文本的Hash值字符串
		/// </summary>
		/// <param name="input">原文本</param>
		/// <param name="key">密钥</param>
		/// <remarks>Hash值</remarks>
		public string GetHashString(string input, string key)
		{
			if (input == null)
			{
				throw new ArgumentNullException("input");
			}
			using (MemoryStream stream = new MemoryStream(this.Encoding.GetBytes(input)))
			{
				return this.GetHash(stream, key).ToString(HexType.H16);
			}
		}


	}

#pragma warning restore 1591
}
