using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Origin.Cryptography
{
    /// <summary>
    /// 定义一个证书。
    /// </summary>
    public interface ICertificate : IDisposable
    {
        /// <summary>
        /// 获取颁发者。
        /// </summary>
        string Authority { get; }

        /// <summary>
        /// 获取密钥编号。
        /// </summary>
        KeyNumber KeyNumber { get; }

        /// <summary>
        /// 获取密匙证书编号。
        /// </summary>
        string IdentyNumber { get; }

        /// <summary>
        /// 获取自定义扩展信息。
        /// </summary>
        AsnEncodedData[] Extensions { get; }

        /// <summary>
        /// 获取是否有私钥。
        /// </summary>
        bool HasPrivateKey { get; }

        /// <summary>
        /// 获取证书发行者
        /// </summary>
        string Issuer { get; }

        /// <summary>
        /// 获取主要服务
        /// </summary>
        string Subject { get; }

        /// <summary>
        /// 获取证书的生效时间。
        /// </summary>
        DateTime NotBefore { get; }

        /// <summary>
        /// 获取证书的终止时间。
        /// </summary>
        DateTime NotAfter { get; }

        /// <summary>
        /// 获取证书的公钥。
        /// </summary>
        byte[] PublicKey { get; }
        
        /// <summary>
        /// 获取证书的原始数据。
        /// </summary>
        byte[] RawData { get; }

        /// <summary>
        /// 获取签名算法。
        /// </summary>
        string SignatureAlgorithm { get; }

        /// <summary>
        /// 获取证书的指纹。
        /// </summary>
        string Thumbprint { get; }

        /// <summary>
        /// 验证证书是否有效。
        /// </summary>
        /// <param name="revocationMode">吊销模式。</param>
        void Verify(X509RevocationMode revocationMode);

        /// <summary>
        /// 使用证书的私钥签名。
        /// </summary>
        /// <param name="data">数据源。</param>
        /// <returns></returns>
        byte[] Signature(byte[] data);

        /// <summary>
        /// 使用签名数据验证数据是否有效。
        /// </summary>
        /// <param name="data">数据源。</param>
        /// <param name="signData">签名数据。</param>
        /// <returns></returns>
        bool Verify(byte[] data, byte[] signData);

        /// <summary>
        /// 使用证书的公钥加密数据。
        /// </summary>
        /// <param name="data">数据源。</param>
        /// <returns></returns>
        byte[] Encrypt(byte[] data);

        /// <summary>
        /// 使用证书的私钥解密数据。
        /// </summary>
        /// <param name="data">数据源。</param>
        /// <returns></returns>
        byte[] Decrypt(byte[] data);

        /// <summary>
        /// 按指定的格式导出证书。
        /// </summary>
        /// <param name="contentType"></param>
        /// <returns></returns>
        byte[] Export(X509ContentType contentType);

        /// <summary>
        /// 导出当前证书。
        /// </summary>
        /// <param name="contentType"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        byte[] Export(X509ContentType contentType, string password);

        /// <summary>
        /// 重置证书。
        /// </summary>
        void Reset();
    }

}
