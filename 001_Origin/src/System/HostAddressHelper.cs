using Origin.Threading;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
namespace System
{
	public static class HostAddressHelper
	{
		private static uint[] index;
		private static int offset
		{
			get;
			set;
		}
		private static byte[] dataBuffer
		{
			get;
			set;
		}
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
				uint num = HostAddressHelper.convent(HostAddressHelper.dataBuffer[0], HostAddressHelper.dataBuffer[1], HostAddressHelper.dataBuffer[2], HostAddressHelper.dataBuffer[3]);
				HostAddressHelper.indexBuffer = new byte[num];
				Array.Copy(HostAddressHelper.dataBuffer, 4L, HostAddressHelper.indexBuffer, 0L, (long)((ulong)num));
				HostAddressHelper.offset = (int)num;
				for (int i = 0; i < 256; i++)
				{
					HostAddressHelper.index[i] = HostAddressHelper.convent(HostAddressHelper.indexBuffer[i * 4 + 3], HostAddressHelper.indexBuffer[i * 4 + 2], HostAddressHelper.indexBuffer[i * 4 + 1], HostAddressHelper.indexBuffer[i * 4]);
				}
			}
			finally
			{
				HostAddressHelper.synchro.ExitWriteLock();
			}
		}
		private static uint convent(byte a, byte b, byte c, byte d)
		{
			return ((uint)a << 24) + ((uint)b << 16) + ((uint)c << 8) + (uint)d;
		}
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
			IPAddress iPAddress = null;
			if (ipAddress == "255.255.255.255")
			{
				return "保留地址";
			}
			if (ipAddress.Trim().Split(new char[]
			{
				'.'
			}, StringSplitOptions.RemoveEmptyEntries).Length != 4 || !IPAddress.TryParse(ipAddress, out iPAddress))
			{
				throw new InvalidOperationException(string.Format("{0}不是一个有效的IPv4地址。", ipAddress));
			}
			if (HostAddressHelper.dataBuffer == null)
			{
				HostAddressHelper.load();
			}
			HostAddressHelper.synchro.EnterReadLock();
			string result;
			try
			{
				string[] array = ipAddress.Split(new char[]
				{
					'.'
				});
				int num = int.Parse(array[0]);
				long num2 = (long)((ulong)HostAddressHelper.convent(byte.Parse(array[0]), byte.Parse(array[1]), byte.Parse(array[2]), byte.Parse(array[3])));
				uint num3 = HostAddressHelper.index[num];
				int num4 = HostAddressHelper.offset - 1028;
				long num5 = -1L;
				int num6 = -1;
				byte b = 0;
				num3 = num3 * 8u + 1024u;
				while ((long)((ulong)num3) < (long)num4)
				{
					if ((long)((ulong)HostAddressHelper.convent(HostAddressHelper.indexBuffer[(int)num3], HostAddressHelper.indexBuffer[(int)num3 + 1], HostAddressHelper.indexBuffer[(int)num3 + 2], HostAddressHelper.indexBuffer[(int)num3 + 3])) >= num2)
					{
						num5 = (long)((ulong)HostAddressHelper.convent(b, HostAddressHelper.indexBuffer[(int)num3 + 6], HostAddressHelper.indexBuffer[(int)num3 + 5], HostAddressHelper.indexBuffer[(int)num3 + 4]));
						num6 = (int)(255 & HostAddressHelper.indexBuffer[(int)num3 + 7]);
						break;
					}
					num3 += 8u;
				}
				byte[] array2 = new byte[num6];
				Array.Copy(HostAddressHelper.dataBuffer, (long)HostAddressHelper.offset + num5 - 1024L, array2, 0L, (long)num6);
				string[] array3 = Encoding.UTF8.GetString(array2).Split(new string[]
				{
					"\t"
				}, StringSplitOptions.RemoveEmptyEntries);
				if (array3.Length == 3)
				{
					result = string.Join("", new string[]
					{
						array3[1],
						array3[2]
					});
				}
				else
				{
					if (array3.Length == 2)
					{
						result = string.Join("", new string[]
						{
							array3[1]
						});
					}
					else
					{
						result = string.Join("", array3);
					}
				}
			}
			finally
			{
				HostAddressHelper.synchro.ExitReadLock();
			}
			return result;
		}
		public static string GetHostAddress()
		{
			if (HttpContext.Current == null || HttpContext.Current.Request == null)
			{
				throw new InvalidOperationException("无法获取HttpContext.Current实例。");
			}
			string text = HttpContext.Current.Request.Headers.Get("X-Forwarded-For");
			if (string.IsNullOrWhiteSpace(text))
			{
				text = HttpContext.Current.Request.UserHostAddress;
			}
			else
			{
				text = text.Trim().Split(new char[]
				{
					':'
				})[0];
				if (text.Contains(","))
				{
					text = text.Split(new char[]
					{
						','
					})[0];
				}
			}
			if (text == "::1" || text == ".")
			{
				text = "127.0.0.1";
			}
			return text;
		}
		public static string GetHostAddressLocation()
		{
			return HostAddressHelper.Location(HostAddressHelper.GetHostAddress());
		}
	}
}
