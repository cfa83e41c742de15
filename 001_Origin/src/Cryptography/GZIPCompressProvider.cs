/*
 * Wraps GZipStream to compress and decompress between streams or byte arrays. The stream methods
 * rewind seekable inputs and outputs, copy through the gzip stream in BufferSize chunks, close it
 * to finish the gzip data, and rewind both streams again so the caller reads results from the
 * start. The byte-array overloads run the stream versions over memory streams and return the
 * output bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace Origin.Cryptography
{
#pragma warning disable 1591

	/// <summary>
	/// GZIP（.NET默认为GZIP压缩算法,如果采用DES、RC2、AES，则先进行GZIP压缩，然后在进行对称加密）
	/// </summary>
	public class GZIPCompressProvider : CompressProviderBase
	{
		/// <summary>
		/// 初始化 Origin.Cryptography.GZIPCompressProvider 类的新实例
		/// </summary>
		public GZIPCompressProvider()
			: this(4096)
		{

		}

		/// <summary>
		/// 初始化 Origin.Cryptography.GZIPCompressProvider 类的新实例
		/// </summary>
		/// <param name="bufferSize">缓冲区大小</param>
		public GZIPCompressProvider(int bufferSize)
		{
			// Non-positive sizes fall back to 4096 because Stream.CopyTo rejects a buffer size of
			// zero or less.
			this.BufferSize = bufferSize > 0 ? bufferSize : 4096;
		}

		/// <summary>
		/// 获取缓冲区大小
		/// </summary>
		public int BufferSize { get; protected set; }

		/// <summary>
		/// 压缩数据
		/// </summary>
		/// <param name="input">输入流</param>
		/// <param name="output">输出流</param>
		public override void Compress(Stream input, Stream output)
		{
			if (input == null)
			{
				throw new ArgumentNullException("input");
			}

			if (output == null)
			{
				output = new MemoryStream();
			}

			if (input.CanSeek)
			{
				input.Seek(0, SeekOrigin.Begin);
			}

			if (output.CanSeek)
			{
				output.Seek(0, SeekOrigin.Begin);
			}
			
			// leaveOpen is true so disposing the gzip stream does not close the caller's output,
			// which the byte-array overload still reads afterwards.
			using (var gzip = new GZipStream(output, CompressionMode.Compress, true))
			{
				input.CopyTo(gzip, this.BufferSize);
				// Closing flushes the remaining compressed bytes and the gzip trailer into output,
				// so it must happen before output is rewound or read.
				gzip.Close();

				if (input.CanSeek)
				{
					input.Seek(0, SeekOrigin.Begin);
				}

				if (output.CanSeek)
				{
					output.Seek(0, SeekOrigin.Begin);
				}
			}
		}

		/// <summary>
		/// 压缩数据
		/// </summary>
		/// <param name="input">压缩数据</param>
		public override byte[] Compress(byte[] input)
		{
			if (input == null)
			{
				throw new ArgumentNullException("input");
			}

			using (var meory = new MemoryStream(input))
			{
				using (var output = new MemoryStream())
				{
					this.Compress(meory, output);

					return output.ToArray();
				}
			}
		}

		/// <summary>
		/// 解压数据
		/// </summary>
		/// <param name="input">输入流</param>
		/// <param name="output">输出流</param>
		public override void Decompress(Stream input, Stream output)
		{
			if (input == null)
			{
				throw new ArgumentNullException("input");
			}

			if (output == null)
			{
				throw new ArgumentNullException("output");
			}

			if (input.CanSeek)
			{
				input.Seek(0, SeekOrigin.Begin);
			}

			if (output.CanSeek)
			{
				output.Seek(0, SeekOrigin.Begin);
			}

			// Decompression reads from the rewound start, so a seekable input must hold gzip data
			// from position 0; leaveOpen keeps the input stream open afterwards.
			using (var gzip = new GZipStream(input, CompressionMode.Decompress, true))
			{
				gzip.CopyTo(output, this.BufferSize);
				gzip.Close();

				if (input.CanSeek)
				{
					input.Seek(0, SeekOrigin.Begin);
				}

				// Rewinding leaves the output ready to read from the first decompressed byte.
				if (output.CanSeek)
				{
					output.Seek(0, SeekOrigin.Begin);
				}
			}
		}

		/// <summary>
		/// 解压数据
		/// </summary>
		/// <param name="input">压缩数据</param>
		public override byte[] Decompress(byte[] input)
		{
			if (input == null)
			{
				throw new ArgumentNullException("input");
			}

			using (var meory = new MemoryStream(input))
			{
				using (var output = new MemoryStream())
				{
					this.Decompress(meory, output);

					return output.ToArray();
				}
			}
		}
	}

#pragma warning restore 1591
}
