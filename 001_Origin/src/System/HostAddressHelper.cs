/*
 * Maps an IPv4 address to a location string using a binary database file that is read whole into
 * memory, and it also reads the caller's address from the current ASP.NET request. Load parses the
 * file's length-prefixed index and a 256-entry table keyed by first octet, under the write lock.
 * Location loads the file on first use. Under the read lock it then scans fixed 8-byte records
 * from that octet's start until it finds the record it needs, and decodes the tab-separated UTF-8
 * text that record points to. GetHostAddressLocation chains GetHostAddress into Location.
 */
using Origin.Threading;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
namespace System
{
	public static class HostAddressHelper
	{
		/// <summary>
		/// Starting record number for each first octet from 0 to 255, filled by Load from the first
		/// 1024 bytes of indexBuffer.
		/// </summary>
		private static uint[] index;
		/// <summary>
		/// Length of the index block as read from the file header; Location uses it both to bound
		/// the record scan and to find record text in dataBuffer.
		/// </summary>
		private static int offset
		{
			get;
			set;
		}
		/// <summary>
		/// Whole file contents, null until the first Load; Location checks for null to decide
		/// whether to load.
		/// </summary>
		private static byte[] dataBuffer
		{
			get;
			set;
		}
		/// <summary>
		/// Copy of the index block, which starts at byte 4 of the file and runs for offset bytes.
		/// </summary>
		private static byte[] indexBuffer
		{
			get;
			set;
		}
		private static void load()
		{
			HostAddressHelper.Load(string.Format("{0}\\Data\\IPAddress.db", AppDomain.CurrentDomain.SetupInformation.ConfigurationFile.Remove(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile.LastIndexOfAny(new char[] { '\\', '/' }))));
		}
		public static void Load(string path)
		{
			if (string.IsNullOrWhiteSpace(path))
			{
				throw new ArgumentNullException("path");
			}
			if (!File.Exists(path))
			{
				throw new InvalidOperationException(string.Format("找不到路径为{0}的IP地址库。", path));
			}
			HostAddressHelper.synchro.EnterWriteLock();
			try
			{
				HostAddressHelper.dataBuffer = File.ReadAllBytes(path);
				// The first four file bytes hold the index length in big-endian order, e.g. 00 00
				// 10 04 gives 4100.
				uint indexLength = HostAddressHelper.convent(HostAddressHelper.dataBuffer[0], HostAddressHelper.dataBuffer[1], HostAddressHelper.dataBuffer[2], HostAddressHelper.dataBuffer[3]);
				HostAddressHelper.indexBuffer = new byte[indexLength];
				Array.Copy(HostAddressHelper.dataBuffer, 4L, HostAddressHelper.indexBuffer, 0L, indexLength);
				HostAddressHelper.offset = (int)indexLength;
				for (int i = 0; i < 256; i++)
				{
					// Each of the first 256 four-byte entries is little-endian, hence the reversed
					// byte order passed to convent.
					HostAddressHelper.index[i] = HostAddressHelper.convent(HostAddressHelper.indexBuffer[i * 4 + 3], HostAddressHelper.indexBuffer[i * 4 + 2], HostAddressHelper.indexBuffer[i * 4 + 1], HostAddressHelper.indexBuffer[i * 4]);
				}
			}
			finally
			{
				HostAddressHelper.synchro.ExitWriteLock();
			}
		}
		/// <summary>
		/// Packs four bytes with a as the most significant, e.g. (1, 2, 3, 4) gives 0x01020304 =
		/// 16909060.
		/// </summary>
		private static uint convent(byte a, byte b, byte c, byte d)
		{
			return ((uint)a << 24) + ((uint)b << 16) + ((uint)c << 8) + (uint)d;
		}
		/// <summary>
		/// Load replaces the buffers and table under the write lock, and Location reads them under
		/// the read lock.
		/// </summary>
		private static ReaderWriterLockSafe synchro
		{
			get;
			set;
		}
		static HostAddressHelper()
		{
			HostAddressHelper.index = new uint[256];
			HostAddressHelper.synchro = new ReaderWriterLockSafe();
		}
		public static string Location(string ipAddress)
		{
			if (string.IsNullOrWhiteSpace(ipAddress))
			{
				throw new ArgumentNullException("ipAddress");
			}
			ipAddress = ipAddress.Trim();
			IPAddress address = null;
			if (ipAddress == "255.255.255.255")
			{
				return "保留地址";
			}
			// Requires exactly four non-empty dot-separated parts as well as a successful
			// IPAddress parse, so shorthand forms such as a bare integer, which TryParse accepts,
			// are rejected.
			if (ipAddress.Trim().Split(new char[]
			{
				'.'
			}, StringSplitOptions.RemoveEmptyEntries).Length != 4 || !IPAddress.TryParse(ipAddress, out address))
			{
				throw new InvalidOperationException(string.Format("{0}不是一个有效的IPv4地址。", ipAddress));
			}
			// Loading runs before the read lock is taken, since Load takes the write lock itself.
			if (HostAddressHelper.dataBuffer == null)
			{
				HostAddressHelper.load();
			}
			HostAddressHelper.synchro.EnterReadLock();
			string result;
			try
			{
				string[] octets = ipAddress.Split(new char[]
				{
					'.'
				});
				int firstOctet = int.Parse(octets[0]);
				long ipNumber = HostAddressHelper.convent(byte.Parse(octets[0]), byte.Parse(octets[1]), byte.Parse(octets[2]), byte.Parse(octets[3]));
				uint position = HostAddressHelper.index[firstOctet];
				int indexEnd = HostAddressHelper.offset - 1028;
				long dataOffset = -1L;
				int dataLength = -1;
				byte highByte = 0;
				// Records are 8 bytes long and begin after the 1024-byte first-octet table, e.g.
				// index[10] = 5 starts the scan at 5*8+1024 = 1064.
				position = position * 8u + 1024u;
				// Stops at the first record whose big-endian end address is at least the target;
				// record bytes 4 to 6 are a little-endian data offset (high byte forced to 0) and
				// byte 7 is the text length.
				while (position < indexEnd)
				{
					if (HostAddressHelper.convent(HostAddressHelper.indexBuffer[(int)position], HostAddressHelper.indexBuffer[(int)position + 1], HostAddressHelper.indexBuffer[(int)position + 2], HostAddressHelper.indexBuffer[(int)position + 3]) >= ipNumber)
					{
						dataOffset = HostAddressHelper.convent(highByte, HostAddressHelper.indexBuffer[(int)position + 6], HostAddressHelper.indexBuffer[(int)position + 5], HostAddressHelper.indexBuffer[(int)position + 4]);
						dataLength = 255 & HostAddressHelper.indexBuffer[(int)position + 7];
						break;
					}
					position += 8u;
				}
				// If no record matched, dataLength is still -1 and this allocation throws.
				byte[] record = new byte[dataLength];
				// The record's text sits at offset + dataOffset - 1024 in the whole-file buffer.
				Array.Copy(HostAddressHelper.dataBuffer, HostAddressHelper.offset + dataOffset - 1024L, record, 0L, dataLength);
				string[] fields = Encoding.UTF8.GetString(record).Split(new string[]
				{
					"\t"
				}, StringSplitOptions.RemoveEmptyEntries);
				// With three tab-separated fields the first is dropped and the other two joined,
				// e.g. "X\tA\tB" gives "AB"; with two fields only the second is kept; otherwise
				// all fields are joined.
				if (fields.Length == 3)
				{
					result = string.Join("", new string[]
					{
						fields[1],
						fields[2]
					});
				}
				else
				{
					if (fields.Length == 2)
					{
						result = string.Join("", new string[]
						{
							fields[1]
						});
					}
					else
					{
						result = string.Join("", fields);
					}
				}
			}
			finally
			{
				HostAddressHelper.synchro.ExitReadLock();
			}
			return result;
		}
		/// <summary>
		/// Prefers the first entry of the X-Forwarded-For header, cut at its first colon, and falls
		/// back to UserHostAddress; throws when no request is available.
		/// </summary>
		public static string GetHostAddress()
		{
			if (HttpContext.Current == null || HttpContext.Current.Request == null)
			{
				throw new InvalidOperationException("无法获取HttpContext.Current实例。");
			}
			string address = HttpContext.Current.Request.Headers.Get("X-Forwarded-For");
			if (string.IsNullOrWhiteSpace(address))
			{
				address = HttpContext.Current.Request.UserHostAddress;
			}
			else
			{
				address = address.Trim().Split(new char[]
				{
					':'
				})[0];
				if (address.Contains(","))
				{
					address = address.Split(new char[]
					{
						','
					})[0];
				}
			}
			if (address == "::1" || address == ".")
			{
				address = "127.0.0.1";
			}
			return address;
		}
		public static string GetHostAddressLocation()
		{
			return HostAddressHelper.Location(HostAddressHelper.GetHostAddress());
		}
	}
}
