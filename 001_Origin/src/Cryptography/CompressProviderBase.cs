using System.IO;

namespace Origin.Cryptography
{
#pragma warning disable 1591

	/// <summary>
	/// 压缩基类
	/// </summary>
	public abstract class CompressProviderBase
	{
		/// <summary>
		/// 压缩数据
		/// </summary>
		/// <param name="input">输入流</param>
		/// <param name="output">输出流</param>
		public abstract void Compress(Stream input, Stream output);

		/// <summary>
		/// 压缩数据
		/// </summary>
		/// <param name="input">压缩数据</param>
		public abstract byte[] Compress(byte[] input);

		/// <summary>
		/// 解压数据
		/// </summary>
		/// <param name="input">输入流</param>
		/// <param name="output">输出流</param>
		public abstract void Decompress(Stream input, Stream output);

		/// <summary>
		/// 解压数据
		/// </summary>
		/// <param name="input">压缩数据</param>
		public abstract byte[] Decompress(byte[] input);

	}

#pragma warning restore 1591
}
