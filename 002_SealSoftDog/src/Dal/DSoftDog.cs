/*
 * Wraps a native key-device library, called with the cdecl convention, for reading, writing and
 * clearing the device's storage. Storage is handled as 8-byte cells addressed by index, and as a
 * 4097-byte cluster 0. The cell methods loop over fx_KeyRead or fx_KeyWrite one cell at a time,
 * while the cluster methods move the whole buffer in one call. Native calls report success with a
 * nonzero status (a positive status for the cluster calls), and a failure is answered either by
 * returning false or by throwing.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
namespace Seal.SoftDog.Dal
{
	public class DSoftDog
	{
		private const int PER_CELL_SIZE = 8;
		/// <summary>
		/// Cluster buffers are allocated at this size for both reading and writing.
		/// </summary>
		private const int CLUSTER_SIZE = 4097;
		/// <summary>
		/// The single-cell methods accept indexes 0 to 25, which is this value minus one.
		/// </summary>
		private const int CELL_COUNT_OF_EACH_CLUSTER = 26;
		public bool Init(string sdPassword)
		{
			byte[] aSDPassword = new byte[8];
			// The password's ASCII bytes are passed unchanged, and fx_DetectKey's boolean result
			// decides the return value.
			aSDPassword = Encoding.ASCII.GetBytes(sdPassword);
			bool sdStatus = DSoftDog.fx_DetectKey(aSDPassword);
			if (sdStatus)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		public byte[] SoftDogRead(int start, int end)
		{
			int fxStatus = 0;
			if (start > end)
			{
				throw new Exception("分区的起始地址大于结束地址");
			}
			// Example: start 2 and end 4 give 3 cells of 8 bytes, 24 bytes in all, and cell 3 is
			// copied to offset 8.
			int capity = (end - start + 1) * DSoftDog.PER_CELL_SIZE;
			byte[] value = new byte[capity];
			for (int i = start; i <= end; i++)
			{
				byte[] tmp = new byte[DSoftDog.PER_CELL_SIZE];
				fxStatus = DSoftDog.fx_KeyRead(tmp, i);
				// A zero status aborts the whole read with an exception, so no partial buffer is
				// returned.
				if (fxStatus != 0)
				{
					Buffer.BlockCopy(tmp, 0, value, DSoftDog.PER_CELL_SIZE * (i - start), tmp.Length);
				}
				else
				{
					throw new Exception("密码管家读取数据失败,请检查密码管家是否连接");
				}
			}
			return value;
		}
		public byte[] SoftDogReadCluster()
		{
			int fxStatus = 0;
			byte[] cDataRead = new byte[DSoftDog.CLUSTER_SIZE];
			fxStatus = DSoftDog.fx_ReadCluster(cDataRead, 0);
			// Only a positive status counts as success; zero or a negative status throws.
			if (fxStatus > 0)
			{
				return cDataRead;
			}
			else
			{
				throw new Exception("密码管家读取数据失败,请检查密码管家是否连接");
			}
		}
		public bool SoftDogWriteCluster(byte[] content)
		{
			int fxStatus = 0;
			fxStatus = DSoftDog.fx_WriteCluster(content, 0);
			if (fxStatus > 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		public byte[] SoftDogRead(int start)
		{
			// Valid indexes run from 0 to 25. A zero status from the device returns null instead
			// of throwing.
			if (start < 0 || start > DSoftDog.CELL_COUNT_OF_EACH_CLUSTER - 1)
			{
				throw new Exception(string.Format("编号为[{0}]的分区不在有效分区[0-200]之间", start));
			}
			else
			{
				byte[] value = new byte[DSoftDog.PER_CELL_SIZE];
				int fxStatus = DSoftDog.fx_KeyRead(value, start);
				if (fxStatus != 0)
				{
					return value;
				}
				else
				{
					return null;
				}
			}
		}
		public bool SoftDogWrite(int start, byte[] content, int end)
		{
			int length = content.Length;
			int capity = (end - start + 1) * DSoftDog.PER_CELL_SIZE;
			int fxStatus = 0;
			if (start > end)
			{
				throw new Exception("分区的起始地址大于结束地址");
			}
			if (length > capity)
			{
				throw new Exception("您输入的数据长度太大，数据区域不能承载");
			}
			byte[] buffer = new byte[capity];
			// Content is zero-padded to whole cells. Example: start 0, end 1 and 10 bytes of
			// content give a 16-byte buffer. Cell 0 gets bytes 0 to 7, and cell 1 gets bytes 8 and
			// 9 followed by six zeros.
			Buffer.BlockCopy(content, 0, buffer, 0, length);
			for (int i = start; i <= end; i++)
			{
				byte[] tmp = new byte[DSoftDog.PER_CELL_SIZE];
				Buffer.BlockCopy(buffer, (i - start) * DSoftDog.PER_CELL_SIZE, tmp, 0, tmp.Length);
				fxStatus = DSoftDog.fx_KeyWrite(tmp, i);
				// The first failed cell write returns false, and cells already written stay
				// changed.
				if (fxStatus == 0)
				{
					return false;
				}
			}
			return true;
		}
		public bool SoftDogWrite(int start, byte[] content)
		{
			if (start < 0 || start > DSoftDog.CELL_COUNT_OF_EACH_CLUSTER - 1)
			{
				throw new Exception(string.Format("编号为[{0}]的分区不在有效分区[0-200]之间", start));
			}
			if (content.Length > DSoftDog.PER_CELL_SIZE)
			{
				throw new Exception(string.Format("您输入的数据长度太大，数据区域不能承载"));
			}
			byte[] buffer = new byte[DSoftDog.PER_CELL_SIZE];
			// Content shorter than a cell is zero-padded to the full 8 bytes.
			Buffer.BlockCopy(content, 0, buffer, 0, content.Length);
			int fxStatus = DSoftDog.fx_KeyWrite(buffer, start);
			if (fxStatus != 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		public bool SoftDogClose()
		{
			DSoftDog.fx_CloseKey();
			return true;
		}
		public bool SoftDogChangePassword(string oldPWD, string newPWD)
		{
			byte[] aSDPassword = Encoding.ASCII.GetBytes(oldPWD);
			byte[] aNewSDPassword = Encoding.ASCII.GetBytes(newPWD);
			int fxStatus = DSoftDog.fx_ChangeKey(aSDPassword, aNewSDPassword);
			// A zero status is reported as a wrong old password; any other status counts as
			// success.
			if (fxStatus == 0)
			{
				throw new Exception("对不起您输入的旧密码有误，请重新输入");
			}
			return true;
		}
		public bool Clear()
		{
			int fxStatus = 0;
			byte[] cDataWrite = new byte[DSoftDog.CLUSTER_SIZE];
			// Overwrites cluster 0 with 4097 zero bytes. Unlike SoftDogWriteCluster, a failure
			// here throws, and only a zero status counts as failure.
			fxStatus = DSoftDog.fx_WriteCluster(cDataWrite, 0);
			if (fxStatus == 0)
			{
				throw new Exception(string.Format("密码管家清空失败"));
			}
			return true;
		}
		public bool Clear(int Start, int Ending)
		{
			if (Start > Ending)
			{
				throw new Exception("分区的起始地址大于结束地址");
			}
			int fxStatus = 0;
			// Zeroes each cell in the inclusive range. A failure throws after the earlier cells
			// have already been zeroed.
			for (int i = Start; i <= Ending; i++)
			{
				byte[] value = new byte[DSoftDog.PER_CELL_SIZE];
				fxStatus = DSoftDog.fx_KeyWrite(value, i);
				if (fxStatus == 0)
				{
					throw new Exception(string.Format("编号为[{0}]的分区不能清空", Start));
				}
			}
			return true;
		}
		public bool Clear(int Start)
		{
			if (Start > DSoftDog.CELL_COUNT_OF_EACH_CLUSTER - 1 || Start < 0)
			{
				throw new Exception(string.Format("编号为[{0}]的分区不在有效分区[0-200]之间", Start));
			}
			byte[] value = new byte[DSoftDog.PER_CELL_SIZE];
			int fxStatus = DSoftDog.fx_KeyWrite(value, Start);
			if (fxStatus == 0)
			{
				throw new Exception(string.Format("编号为[{0}]的分区不能清空", Start));
			}
			return true;
		}
		/// <summary>
		/// Native entry points. Each takes caller-allocated byte arrays, which the read calls fill
		/// in place.
		/// </summary>
		[DllImport("NuDisk21.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern bool fx_DetectKey(byte[] strPassWord);
		[DllImport("NuDisk21.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int fx_KeyRead(byte[] strRead, int address);
		[DllImport("NuDisk21.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int fx_KeyWrite(byte[] strWrite, int address);
		[DllImport("NuDisk21.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int fx_ChangeKey(byte[] strOldPassWord, byte[] strNewPassWord);
		[DllImport("NuDisk21.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void fx_CloseKey();
		[DllImport("NuDisk21.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int fx_ReadCluster(byte[] cDataRead, int iCluster);
		[DllImport("NuDisk21.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int fx_WriteCluster(byte[] cDataWrite, int iCluster);
	}
}
