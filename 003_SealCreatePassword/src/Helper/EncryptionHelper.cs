/*
 * Static helpers that turn strings into ciphertext or digests by mixing them with fixed constants.
 * EncroptionAES encrypts UTF-8 text with AES in CBC mode with PKCS7 padding and returns Base64.
 * Its key and IV both come from GetSymmetricVector, which SHA1-hashes a constant prefix plus the
 * key constant and keeps 16 bytes. EncryptoSHA1 and EncryptoMD5 hash salted strings and render the
 * digest as uppercase hex through the private ToString.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace SealCreatePassword.Helper
{
    /// <summary>
    /// 加密算法帮助类
    /// </summary>
    public class EncryptionHelper
    {

        #region 字段
        /// <summary>
        /// Salt placed between the password and the time string in EncryptoSHA1.
        /// </summary>
        private const string shal = "<SHA1_SALT>";
        /// <summary>
        /// Salt placed between two copies of the current date in EncryptoMD5.
        /// </summary>
        private const string md5 = "<MD5_SALT>";
        /// <summary>
        /// Passed to GetSymmetricVector, which puts pass in front of it before hashing.
        /// </summary>
        private const string key = "<AES_KEY>";
        private const string pass = "<AES_KEY_PREFIX>";
        #endregion

        #region AES算法加密用于网络消息传输
        /// <summary>
        /// 加密消息
        /// </summary>
        /// <param name="passWord"></param>
        /// <returns></returns>
        public static string EncroptionAES(string passWord)
        {
            // Key and IV get the same derived 16-byte value, so the same input text always
            // produces the same Base64 output.
            Aes aes = new AesCryptoServiceProvider();
            aes.Key = GetSymmetricVector(key);
            aes.IV = GetSymmetricVector(key);
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            byte[] bytes = Encoding.UTF8.GetBytes(passWord);
            using (MemoryStream ms = new MemoryStream())
            {
                using (CryptoStream cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    cs.Write(bytes, 0, bytes.Length);
                    // FlushFinalBlock emits the last padded block; reading ms before it would lose
                    // it. Example: a 5-byte input pads to one 16-byte block, which is 24 Base64
                    // characters.
                    cs.FlushFinalBlock();
                    return Convert.ToBase64String(ms.ToArray());
                }
            }
        }
        #endregion
        #region SHA1、MD5加密算法
        /// <summary>
        /// SHA1加密算法
        /// </summary>
        /// <param name="passWord"></param>
        /// <param name="time"></param>
        /// <returns></returns>
        public static string EncryptoSHA1(string passWord, string time)
        {
            // Hashing password + salt + time means one password gives a different digest for each
            // time string; the 20-byte SHA1 result becomes 40 hex characters.
            using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(passWord + shal + time)))
            {
                using (HashAlgorithm myAlgorithm = (HashAlgorithm)Activator.CreateInstance(typeof(SHA1CryptoServiceProvider)))
                {
                    byte[] data = myAlgorithm.ComputeHash(stream);
                    return ToString(data);
                }
            }
        }
        /// <summary>
        /// MD5加密算法
        /// </summary>
        /// <returns></returns>
        public static string EncryptoMD5()
        {
            // The input depends only on the local date, so every call on the same calendar day
            // returns the same 32-character value, which changes at midnight.
            using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(DateTime.Now.ToString("yyyyMMdd") + md5 + DateTime.Now.ToString("yyyyMMdd"))))
            {
                using (HashAlgorithm myAlgorithm = (HashAlgorithm)Activator.CreateInstance(typeof(MD5CryptoServiceProvider)))
                {
                    byte[] data = myAlgorithm.ComputeHash(stream);
                    return ToString(data);
                }
            }
        }

        /// <summary>
        /// 转成字符串
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private static string ToString(byte[] input)
        {
            // Each byte becomes two uppercase hex digits, left-padded so 0x0A gives "0A" and not
            // "A"; the output is always twice the input length.
            int ToBase = 16;
            int PadLeftLenth = 2;
            char[] outputChar = new char[input.Length * PadLeftLenth];
            int j = 0;
            foreach (byte num in input)
            {
                string temp = Convert.ToString(num, ToBase).PadLeft(PadLeftLenth, '0').ToUpper();
                for (int i = 0; i < PadLeftLenth; i++)
                {
                    outputChar[j] = temp[i];
                    j++;
                }
            }
            return  new string(outputChar, 0, outputChar.Length);
        }
        #endregion

        #region 生成AES算法需要的key值
        /// <summary>
        /// 根据加密消息生成系统加密key
        /// </summary>
        /// <param name="password"></param>
        /// <returns></returns>
        protected static byte[] GetSymmetricVector(string password)
        {
            // SHA1 yields 20 bytes and only the first 16 are kept, the length AES needs for a
            // 128-bit key and for its IV.
            password = string.Format("{0}{1}", pass, password );
            using (SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider())
            {
                byte[] SrcData = sha1.ComputeHash(Encoding.UTF8.GetBytes(password));
                byte[] desData = new byte[16];
                Buffer.BlockCopy(SrcData, 0, desData, 0, 16);
                return desData;
            }
        }
        #endregion
    }
}
