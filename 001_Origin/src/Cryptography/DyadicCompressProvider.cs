/*
 * Run-length codes bytes. Compress writes each run of equal bytes as a pair of the byte value and
 * a count from 1 to 255, and Decompress expands each pair back into that many copies. Both stream
 * methods rewind seekable streams and work one byte at a time, and the byte-array overloads run
 * them over memory streams and return what was written.
 */
using System;
using System.IO;

namespace Origin.Cryptography
{
#pragma warning disable 1591
	
	/// <summary>
	/// 双联转换压缩
	/// </summary>
	public class DyadicCompressProvider : CompressProviderBase
	{
		/// <summary>
		/// 初始化 Origin.Cryptography.DyadicCompressProvider 类的新实例
		/// </summary>
		public DyadicCompressProvider()
		{
		}

		/// <summary>
		/// 压缩数据
		/// </summary>
		/// <param name="input">输入流</param>
		/// <param name="output">输出流</param>
		public override void Compress(Stream input, Stream output)
		{
			if (input == null)
			{
				throw new InvalidOperationException("input");
			}

			if (output == null)
			{
				throw new ArgumentNullException("output");
			}

			// Rewinding makes the whole seekable input get coded from its start, whatever its
			// position on entry, and output writing begin at its start.
			if (input.CanSeek)
			{
				input.Seek(0L, SeekOrigin.Begin);
			}

			if (output.CanSeek)
			{
				output.Seek(0L, SeekOrigin.Begin);
			}

			// before holds the value of the open run, or -1 when no run is open, and count is that
			// run's length so far.
			int before = -1;
			byte count = 0;

			while (true)
			{
				var data = input.ReadByte();

				// At end of input the open run is flushed; with no open run, for empty input or a
				// run just closed at 255, nothing more is written.
				if (data == -1)
				{
					if (before == -1)
					{
						break;
					}

					output.WriteByte((byte)before);
					output.WriteByte(count);

					return;
				}

				if (before == -1)
				{
					before = data;
					count = 1;

					continue;
				}

				if (data == before)
				{
					count++;

					// A run closes at 255 so its count fits in one byte: 300 copies of 0x41 become
					// 41 FF and then 41 2D.
					if (count >= 255)
					{
						output.WriteByte((byte)before);
						output.WriteByte(count);

						before = -1;

						continue;
					}
				}
				else if (data != before)
				{
					// A different byte ends the run: input 41 41 42 emits 41 02 here, and the new
					// run for 42 is flushed at the end as 42 01.
					output.WriteByte((byte)before);
					output.WriteByte(count);

					before = data;
					count = 1;
				}
			}
		}

		/// <summary>
		/// 压缩数据
		/// </summary>
		/// <param name="input">压缩数据</param>
		public override byte[] Compress(byte[] input)
		{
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
				throw new InvalidOperationException("input");
			}

			if (output == null)
			{
				throw new ArgumentNullException("output");
			}

			if (input.CanSeek)
			{
				input.Seek(0L, SeekOrigin.Begin);
			}

			if (output.CanSeek)
			{
				output.Seek(0L, SeekOrigin.Begin);
			}

			// Input is read as value-count pairs, and before keeps the value byte while its count
			// is awaited.
			int before = -1;
			byte count = 0;

			while (true)
			{
				var data = input.ReadByte();

				// A trailing value byte with no count after it is dropped.
				if (data == -1)
				{
					break;
				}

				if (before != -1)
				{
					// A count of 0 writes nothing, and Compress never emits one.
					count = (byte)data;

					for (int index = 0; index < count; index++)
					{
						output.WriteByte((byte)before);
					}

					before = -1;
				} 
				else
				{
					before = data;
				}
			}
		}

		/// <summary>
		/// 解压数据
		/// </summary>
		/// <param name="input">压缩数据</param>
		public override byte[] Decompress(byte[] input)
		{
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
