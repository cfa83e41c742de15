// Stand-in for GCHost.Ghostc.UnReversible.Register of the outside library GCHost.Ghostc:
// a number of the asked length from a one-way hash (MD5 of the UTF-8 text).
using System.Globalization;
using System.Numerics;
using System.Security.Cryptography;
using System.Text;

namespace GCHost.Ghostc.UnReversible
{
    /// <summary>
    /// 不可逆注册码
    /// </summary>
    public static class Register
    {
        /// <summary>
        /// 由文本得到 length 位数字
        /// </summary>
        public static string MDANumberEncrypt(string text, int length)
        {
            byte[] hash;
            using (MD5 md5 = MD5.Create())
            {
                hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty));
            }
            byte[] positive = new byte[hash.Length + 1];
            hash.CopyTo(positive, 0);
            BigInteger number = new BigInteger(positive) % BigInteger.Pow(10, length);
            return number.ToString("D" + length, CultureInfo.InvariantCulture);
        }
    }
}
