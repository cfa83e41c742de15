/*
 * Computes a file's MD5 by streaming the file through MD5.ComputeHash and writing each of the 16
 * hash bytes as two lowercase hex digits, which gives 32 characters.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UpdCommon
{
    /// <summary>
    /// 文件帮助类
    /// </summary>
    public class FileHelper
    {
        /// <summary>
        /// 计算文件的MD5值
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <returns>32位小写十六进制MD5</returns>
        public static string GetMd5Hash(string path)
        {
            // The file is opened read-only, and a missing file throws to the caller.
            using (MD5 md5 = MD5.Create())
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                StringBuilder sb = new StringBuilder();
                foreach (byte b in md5.ComputeHash(fs))
                    sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }
    }
}
