// Stand-in for GCHost.Ghostc.Reversible.BytesConfusion of the outside library GCHost.Ghostc:
// an in-place reversible byte transform (each byte rotated left by 3 bits, then XOR 0x6D).
// The key readers of Seal.SoftDog cut trailing zero bytes, so the constants are chosen such that no
// byte of ASCII or CJK text in UTF-16 (0x00, 0x20-0x7E, 0x30, 0x4E-0x9F, 0xFF) turns into 0x00, even
// when encrypted two or three times over (the fixed password is stored encrypted twice).
namespace GCHost.Ghostc.Reversible
{
    /// <summary>
    /// 字节混淆（可逆）
    /// </summary>
    public static class BytesConfusion
    {
        private const byte Mask = 0x6D;

        /// <summary>
        /// 原地加密
        /// </summary>
        public static void SourceEncrypt(byte[] source)
        {
            for (int i = 0; i < source.Length; i++)
            {
                int b = source[i];
                source[i] = (byte)((((b << 3) | (b >> 5)) & 0xFF) ^ Mask);
            }
        }

        /// <summary>
        /// 原地解密
        /// </summary>
        public static void SourceDecrypt(byte[] source)
        {
            for (int i = 0; i < source.Length; i++)
            {
                int b = source[i] ^ Mask;
                source[i] = (byte)(((b >> 3) | (b << 5)) & 0xFF);
            }
        }
    }
}
