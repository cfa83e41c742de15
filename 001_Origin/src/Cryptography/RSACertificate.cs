/*
 * Wraps an X509Certificate2 holding an RSA key and exposes its metadata along with RSA signing,
 * verification, encryption and decryption. The constructor passes the certificate to Load, which
 * fills the cached values: hash provider, encoding, signature algorithm name, Authority,
 * Thumbprint and IdentyNumber. The remaining public properties read the wrapped certificate on
 * each access. The crypto methods cast the certificate's public or private key to
 * RSACryptoServiceProvider; they sign and verify with SHA1 and use OAEP padding for encryption.
 * Dispose clears the private key, resets the certificate and drops the reference, after which
 * members that read the certificate throw.
 */
namespace Origin.Cryptography
{
    using System;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;
    using System.Text;

    /// <summary>
    /// 表示包含用于建立安全连接的<see cref="RSA"/>公钥信息的单个证书。
    /// </summary>
    public class RSACertificate : ICertificate, IDisposable
    {
        /// <summary>
        /// 初始化<see cref="RSACertificate"/>类的新实例，表示包含用于建立安全连接的<see cref="RSA"/>公钥信息的单个证书。
        /// </summary>
        /// <param name="certificate">一个<c>X509证书</c>对象。</param>
        public RSACertificate(X509Certificate2 certificate)
        {
            // Load runs here, so every cached property is filled before the constructor returns,
            // and a null certificate surfaces as ArgumentNullException.
            this.Load(certificate);
        }

        /// <summary>
        /// 加载指定<c>Origin.X509证书</c>的密钥、公钥等信息。
        /// </summary>
        /// <param name="certificate">一个<c>X509证书</c>对象。</param>
        protected virtual void Load(X509Certificate2 certificate)
        {
            // Load fills the cached values in a fixed order. Thumbprint is the hash of the Cert
            // export. IdentyNumber hashes a UTF-8 seed built from the key number, algorithm name,
            // issuer, subject and Base64 public key, so two certificates that match in those
            // values get the same IdentyNumber even if other fields differ.
            if (certificate == null)
            {
                throw new ArgumentNullException("certificate");
            }

            // The hash provider must exist before the Thumbprint and IdentyNumber hashes are
            // computed. Certificate must be assigned before the seed reads KeyNumber, Issuer,
            // Subject and PublicKey through it.
            this.HashProvider = new SHA1HashProvider();
            this.Certificate = certificate;
            this.Encoding = Encoding.UTF8;

            // Maps the certificate's signature algorithm OID to a name. Any OID outside these five
            // leaves SignatureAlgorithm null, which string.Format renders as an empty segment of
            // the seed.
            if (this.Certificate.SignatureAlgorithm.Value == "1.2.840.113549.1.1.4")
            {
                this.SignatureAlgorithm = "MD5WITHRSA";
            }
            else if (this.Certificate.SignatureAlgorithm.Value == "1.2.840.113549.1.1.5")
            {
                this.SignatureAlgorithm = "SHA1WITHRSA";
            }
            else if (this.Certificate.SignatureAlgorithm.Value == "1.2.840.113549.1.1.11")
            {
                this.SignatureAlgorithm = "SHA256WITHRSA";
            }
            else if (this.Certificate.SignatureAlgorithm.Value == "1.2.840.113549.1.1.12")
            {
                this.SignatureAlgorithm = "SHA384RSA";
            }
            else if (this.Certificate.SignatureAlgorithm.Value == "1.2.840.113549.1.1.13")
            {
                this.SignatureAlgorithm = "SHA512RSA";
            }

            // Nothing in Load assigns Authority before this check, so unless an override supplies
            // a value it ends up as "Unknow".
            if (string.IsNullOrWhiteSpace(this.Authority))
            {
                this.Authority = "Unknow";
            }

            // 生成指纹
            this.Thumbprint = this.HashProvider.GetHashString(this.Certificate.Export(X509ContentType.Cert));

            // 生成标识
            string seed = string.Format("KeyNumber:{0},SignatureAlgorithm:{1},Issuer:{2},Subject:{3},PublicKey:{4}",
                                  this.KeyNumber.ToString(),
                                  this.SignatureAlgorithm,
                                  this.Issuer,
                                  this.Subject,
                                  Convert.ToBase64String(this.PublicKey));

            // 计算结果转换为字符串变量
            this.IdentyNumber = this.HashProvider.GetHashString(Encoding.UTF8.GetBytes(seed));
        }

        /// <summary>
        /// 获取或者设置当前<c>数字证书</c>对象。 
        /// </summary>
        protected X509Certificate2 Certificate { get; set; }

        /// <summary>
        /// 获取或设置该证书发行机构唯一标识。
        /// </summary>
        public virtual string Authority { get; protected set; }

        /// <summary>
        /// 获取或设置哈希算法提供者。
        /// </summary>
        protected HashProviderBase HashProvider { get; set; }

        /// <summary>
        /// 获取该证书的编码类型。
        /// </summary>
        public Encoding Encoding { get; protected set; }

        /// <summary>
        /// 获取当前证书唯一的键值。
        /// </summary>
        public virtual KeyNumber KeyNumber
        {
            // Casts the public key to RSACryptoServiceProvider, so a key of another RSA type makes
            // this getter throw InvalidCastException. Because Load reads KeyNumber for the seed,
            // construction throws in that case too.
            get
            {
                // 兼容“Net Framework 4.0”
                return ((RSACryptoServiceProvider)this.Certificate.PublicKey.Key).CspKeyContainerInfo.KeyNumber;
            }
        }

        /// <summary>
        /// 获取该证书的唯一标识。
        /// </summary>
        public virtual string IdentyNumber { get; protected set; }

        /// <summary>
        /// 获取<c>Origin</c>数字证书标准扩展属性。
        /// </summary>
        public virtual AsnEncodedData[] Extensions
        {
            get
            {
                // Builds a new array on each read, so changing the returned array itself does not
                // alter the certificate's extension collection.
                return this.Certificate.Extensions.Cast<AsnEncodedData>().ToArray();
            }
        }

        /// <summary>
        /// 友好名称。
        /// </summary>
        public virtual string FriendlyName
        {
            get
            {
                return this.Certificate.FriendlyName;
            }
        }

        /// <summary>
        /// 如果私钥对于此证书可用，则为 <c>true</c>；否则为 <c>false</c>。
        /// </summary>
        public virtual bool HasPrivateKey
        {
            get
            {
                return this.Certificate.HasPrivateKey;
            }
        }

        /// <summary>
        /// 原始签名者。
        /// </summary>
        public virtual string Issuer
        {
            get
            {
                return this.Certificate.Issuer;
            }
        }

        /// <summary>
        /// 可识别的对象。
        /// </summary>
        public virtual string Subject
        {
            get
            {
                return this.Certificate.Subject;
            }
        }

        /// <summary>
        /// 有效期起始时间。
        /// </summary>
        public virtual DateTime NotBefore
        {
            get
            {
                return this.Certificate.NotBefore;
            }
        }

        /// <summary>
        /// 有效期终止时间。
        /// </summary>
        public virtual DateTime NotAfter
        {
            get
            {
                return this.Certificate.NotAfter;
            }
        }

        /// <summary>
        /// 获取公钥。
        /// </summary>
        public virtual byte[] PublicKey
        {
            get
            {
                return this.Certificate.GetPublicKey();
            }
        }

        /// <summary>
        /// 获取原始数据。
        /// </summary>
        public virtual byte[] RawData
        {
            get
            {
                return this.Certificate.RawData;
            }
        }

        /// <summary>
        /// 签名算法。
        /// </summary>
        public virtual string SignatureAlgorithm { get; protected set; }

        /// <summary>
        /// 用于标识公钥证书的唯一哈希值。
        /// </summary>
        public virtual string Thumbprint { get; protected set; }

        /// <summary>
        /// 版本号。
        /// </summary>
        public virtual int Version
        {
            get
            {
                return Certificate.Version;
            }
        }

        /// <summary>
        /// 获取证书内容类型。
        /// </summary>
        /// <returns>返回证书类型。</returns>
        public virtual X509ContentType ContentType
        {
            get
            {
                // Re-parses RawData on every read rather than caching the result.
                return X509Certificate2.GetCertContentType(this.Certificate.RawData);
            }
        }

        /// <summary>
        /// 验证当前证书
        /// </summary>
        /// <param name="revocationMode">证书吊销检查模式。</param>
        public virtual void Verify(X509RevocationMode revocationMode)
        {
            // Builds a chain under the default policy except for the revocation mode and a
            // five-second limit on online retrieval. The Boolean returned by Build is ignored, and
            // success is judged from ChainStatus instead.
            X509Chain chain = new X509Chain();

            chain.ChainPolicy.RevocationMode = revocationMode;

            chain.ChainPolicy.UrlRetrievalTimeout = TimeSpan.FromMilliseconds(5000);

            chain.Build(this.Certificate);

            // Any status entry counts as failure, and only the first entry's text reaches the
            // exception. An empty status array lets the method return normally.
            if (chain.ChainStatus.Length > 0)
            {
                throw new InvalidOperationException(chain.ChainStatus[0].StatusInformation);
            }
        }

        /// <summary>
        /// 使用<c>RSA/SHA1</c>算法计算指定数据的签名。
        /// </summary>
        /// <param name="data">指定参与签名运算的数据。</param>
        /// <returns>返回签名数据。</returns>
        public virtual byte[] Signature(byte[] data)
        {
            // The signature is produced over data with SHA1, the same hash name Verify passes
            // below, so signatures from this method verify there against the same certificate.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Checked before the private key cast, so a certificate without a private key gives an
            // InvalidOperationException naming the subject.
            if (!this.HasPrivateKey)
            {
                throw new InvalidOperationException(string.Format("无法访问证书{0}私钥。", this.Subject));
            }

            // 兼容“Net Framework 4.0”
            return ((RSACryptoServiceProvider)this.Certificate.PrivateKey).SignData(data, "SHA1");
        }

        /// <summary>
        /// 验证指定的签名。
        /// </summary>
        /// <param name="data">指定参与签名运算的数据。</param>
        /// <param name="signData">指定用于验证签名的签名数据。</param>
        /// <returns>如果签名通过则返回“<c>true</c>”否则返回“<c>false</c>”。</returns>
        public virtual bool Verify(byte[] data, byte[] signData)
        {
            // Only the public key is used, so verification works on certificates without a private
            // key. A mismatched signature returns false rather than throwing.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            if (signData == null)
            {
                throw new ArgumentNullException("signData");
            }

            // 兼容“Net Framework 4.0”
            if (((RSACryptoServiceProvider)this.Certificate.PublicKey.Key).VerifyData(data, "SHA1", signData))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 使用<c>RSA</c>公钥加密指定的数据。
        /// </summary>
        /// <param name="data">指定带加密的数据。</param>
        /// <returns>返回加密后的数据。</returns>
        public virtual byte[] Encrypt(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Inputs longer than 127 bytes are rejected before the RSA call: 127 bytes passes,
            // while 128 throws ArgumentOutOfRangeException. The call below passes true, selecting
            // OAEP padding, which Decrypt must match.
            if (data.Length > 127)
            {
                throw new ArgumentOutOfRangeException("data", "加密数据不能超过127字节。");
            }

            // 兼容“Net Framework 4.0”
            return ((RSACryptoServiceProvider)this.Certificate.PublicKey.Key).Encrypt(data, true);
        }

        /// <summary>
        /// 使用<c>RSA</c>密钥解密指定的数据。
        /// </summary>
        /// <param name="data">指定解密的数据。</param>
        /// <returns>返回解密后的数据。</returns>
        public virtual byte[] Decrypt(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Decrypt also passes true for OAEP, so it expects OAEP-padded input such as Encrypt's
            // output, and it needs the private key.
            if (!HasPrivateKey)
            {
                throw new InvalidOperationException(string.Format("无法访问证书{0}私钥。", Subject));
            }

            // 兼容“Net Framework 4.0”
            return ((RSACryptoServiceProvider)this.Certificate.PrivateKey).Decrypt(data, true);
        }

        /// <summary>
        /// 导出数字证书或键集文件。
        /// </summary>
        /// <param name="contentType">内容类型。</param>
        /// <returns>返回数字证书字节数组，如果<c>contentType</c>为<c>X509ContentType.Cert</c>则只返回公钥部分。</returns>
        public virtual byte[] Export(X509ContentType contentType)
        {
            return this.Certificate.Export(contentType);
        }

        /// <summary>
        /// 导出包含私钥的数字证书或键集文件。
        /// </summary>
        /// <param name="contentType">内容类型。</param>
        /// <param name="password">用于保护数据的密码。</param>
        /// <returns>返回二进制数据。</returns>
        public virtual byte[] Export(X509ContentType contentType, string password)
        {
            // A null, empty or whitespace-only password such as "  " falls back to the
            // password-free export instead of being passed through.
            if (string.IsNullOrWhiteSpace(password))
            {
                return this.Certificate.Export(contentType);
            }
            else
            {
                return this.Certificate.Export(contentType, password);
            }
        }

        /// <summary>
        /// 重置数字证书。
        /// </summary>
        public virtual void Reset()
        {
            // Resets the wrapped certificate, while the values cached by Load (Thumbprint,
            // IdentyNumber, SignatureAlgorithm, Authority) keep what they held before.
            this.Certificate.Reset();
        }

        #region IDisposable Members

        /// <summary>
        /// Set once Dispose(bool) finishes, so later calls to it return immediately.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// 执行与释放或重置非托管资源相关的应用程序定义的任务。
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Stops the finalizer from running Dispose(false) again after an explicit Dispose.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 执行指定的操作释放或重置托管和非托管资源。
        /// </summary>
        /// <param name="disposing">如果为“<c>true</c>”则释放或重置托管和非托管资源；如果为“<c>false</c>”则释放或重置非托管资源。</param>
        protected virtual void Dispose(bool disposing)
        {
            // The lock serialises concurrent Dispose calls, so the disposed check and the cleanup
            // run once.
            lock (this)
            {
                // 如果已经被释放则退出
                if (this.disposed)
                {
                    return;
                }

                // 释放私钥资源。
                try
                {
                    // Each cleanup step has its own empty catch, so a failure clearing the key
                    // does not stop the certificate reset or the release of the reference.
                    if (this.HasPrivateKey)
                    {
                        // 兼容“Net Framework 4.0”
                        ((RSACryptoServiceProvider)this.Certificate.PrivateKey).Clear();
                    }
                }
                catch
                {
                }

                // 释放证书资源。
                try
                {
                    if (this.Certificate != null)
                    {
                        this.Certificate.Reset();
                    }
                }
                catch
                {
                }
                finally
                {
                    // Runs in finally, so the reference is dropped even if Reset threw. Afterwards
                    // any member that reads Certificate throws NullReferenceException.
                    if (this.Certificate != null)
                    {
                        this.Certificate = null;
                    }
                }

                // 设置已释放标志
                this.disposed = true;
            }
        }

        /// <summary>
        /// 释放由<see cref="T:Origin.Cryptography.RSACertificate"/>占用的所有资源。
        /// </summary>
        ~RSACertificate()
        {
            // Reached only if Dispose was never called, since Dispose suppresses finalization.
            Dispose(false);
        }

        #endregion
    }
}
