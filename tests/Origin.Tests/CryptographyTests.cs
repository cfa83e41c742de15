/*
 * Tests the Origin.Cryptography providers against round trips and fixed values. It covers every
 * symmetric cipher in default and explicit settings, and streamed encryption with small buffers
 * and short reads. It also covers the five hash providers, GZIP and run-length compression, and an
 * RSA certificate made with openssl while the test runs. The certificate test therefore needs an
 * openssl executable on the PATH.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Origin.Cryptography;
using Xunit;

namespace Origin.Tests
{
    public class CryptographyTests
    {
        /// <summary>
        /// Each row gives one algorithm twice: built from the password alone, and with explicit
        /// CBC, PKCS7, the same password, UTF-8 and a 16-byte buffer. The test decrypts one
        /// provider's output with the other, so the two must agree.
        /// </summary>
        public static readonly object[][] Symmetric =
        {
            new object[] { new AESSymmetricProvider("seal"), new AESSymmetricProvider(CipherMode.CBC, PaddingMode.PKCS7, "seal", Encoding.UTF8, 16) },
            new object[] { new DESSymmetricProvider("seal"), new DESSymmetricProvider(CipherMode.CBC, PaddingMode.PKCS7, "seal", Encoding.UTF8, 16) },
            new object[] { new RC2SymmetricProvider("seal"), new RC2SymmetricProvider(CipherMode.CBC, PaddingMode.PKCS7, "seal", Encoding.UTF8, 16) },
            new object[] { new TripleDESSymmetricProvider("seal"), new TripleDESSymmetricProvider(CipherMode.CBC, PaddingMode.PKCS7, "seal", Encoding.UTF8, 16) },
        };

        [Theory]
        [MemberData(nameof(Symmetric))]
        public void SymmetricRoundTrips(SymmetricProviderBase provider, SymmetricProviderBase smallBuffer)
        {
            string text = "一次性印章密码 0123456789";
            string secret = provider.Encrypt(text, "pw");
            Assert.NotEqual(text, secret);
            Assert.Equal(text, provider.Decrypt(secret, "pw"));
            Assert.Equal(text, smallBuffer.Decrypt(secret, "pw"));   // 同一密码，缓冲大小不影响结果

            byte[] bytes = Enumerable.Range(0, 100).Select(key => (byte)key).ToArray();
            // The byte overloads take no password and must still round-trip every byte value from
            // 0 to 99.
            Assert.Equal(bytes, provider.Decrypt(provider.Encrypt(bytes)));

            // 流：跨越多个缓冲区（16 字节），以及恰为缓冲区整数倍。
            foreach (int length in new[] { 100, 64 })
            {
                // With a 16-byte buffer, 100 bytes take six full reads plus a read of 4, and 64
                // bytes take exactly four. This covers both a partial final read and the case with
                // no remainder.
                using (MemoryStream input = new MemoryStream(bytes.Take(length).ToArray()))
                using (MemoryStream encrypted = new MemoryStream())
                using (MemoryStream output = new MemoryStream())
                {
                    smallBuffer.Encrypt(input, encrypted, "pw");
                    smallBuffer.Decrypt(encrypted, output, "pw");
                    Assert.Equal(bytes.Take(length).ToArray(), output.ToArray());
                }
            }

            // A wrong key usually breaks the PKCS7 padding and throws CryptographicException. By
            // chance it can also yield valid padding and garbage text, so either outcome passes as
            // long as the text differs.
            Exception exception = Record.Exception(() => Assert.NotEqual(text, provider.Decrypt(secret, "wrong")));
            Assert.True(exception == null || exception is CryptographicException, exception?.ToString());
        }

        /// <summary>
        /// 每次最多读出 5 字节的流，如网络流。
        /// </summary>
        class TrickleStream : MemoryStream
        {
            public TrickleStream(byte[] buffer) : base(buffer) { }
            /// <summary>
            /// Caps every read at 5 bytes, so 100 bytes take 20 reads. A provider that treated a
            /// short read as the end of input would lose data here.
            /// </summary>
            public override int Read(byte[] buffer, int offset, int count) { return base.Read(buffer, offset, Math.Min(count, 5)); }
        }

        [Fact]
        public void SymmetricStreamsReadToTheirEnd()
        {
            byte[] bytes = Enumerable.Range(0, 100).Select(key => (byte)key).ToArray();
            AESSymmetricProvider provider = new AESSymmetricProvider(CipherMode.CBC, PaddingMode.PKCS7, "seal", Encoding.UTF8, 16);
            using (MemoryStream encrypted = new MemoryStream())
            using (MemoryStream output = new MemoryStream())
            {
                // Both directions read through a trickling stream, so encryption and decryption
                // must each keep reading until Read returns 0.
                provider.Encrypt(new TrickleStream(bytes), encrypted, "pw");
                provider.Decrypt(new TrickleStream(encrypted.ToArray()), output, "pw");
                Assert.Equal(bytes, output.ToArray());
            }

            // 缓冲区大小为 0 时取默认大小。
            TripleDESSymmetricProvider unbuffered = new TripleDESSymmetricProvider(CipherMode.CBC, PaddingMode.PKCS7, "seal", Encoding.UTF8, 0);
            Assert.Equal("盖章", unbuffered.Decrypt(unbuffered.Encrypt("盖章", "pw"), "pw"));
        }

        [Fact]
        public void HashesMatchKnownValues()
        {
            // These are the widely published digests of "abc"; results are uppercase hex with no
            // separators.
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", new MD5HashProvider().GetHashString("abc"));
            Assert.Equal("A9993E364706816ABA3E25717850C26C9CD0D89D", new SHA1HashProvider().GetHashString("abc"));
            Assert.Equal("BA7816BF8F01CFEA414140DE5DAE2223B00361A396177A9CB410FF61F20015AD", new SHA256HashProvider().GetHashString("abc"));
            Assert.Equal("CB00753F45A35E8BB5A03D699AC65007272C32AB0EDED1631A8B605A43FF5BED8086072BA1E7CC2358BAECA134C825A7", new SHA384HashProvider().GetHashString("abc"));
            Assert.Equal("DDAF35A193617ABACC417349AE20413112E6FA4E89A97EA20A9EEEE64B55D39A2192992A274FC1A836BA3C23A3FEEBBD454D4423643CE80E2A9AC94FA54CA49F", new SHA512HashProvider().GetHashString("abc"));

            // 流从头计算；带密钥时为 Hash(Hash(数据) + 密钥)。
            using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes("abc")))
            {
                stream.Seek(0, SeekOrigin.End);
                Assert.Equal("900150983CD24FB0D6963F7D28E17F72", new MD5HashProvider().GetHashString(stream));
            }
            // The keyed value is built by hand: the 16 raw bytes of MD5("abc") followed by the
            // UTF-8 bytes of "key", hashed again with MD5.
            byte[] keyed = MD5.Create().ComputeHash(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes("abc")).Concat(Encoding.UTF8.GetBytes("key")).ToArray());
            Assert.Equal(keyed, new MD5HashProvider().GetHash("abc", "key"));
        }

        [Fact]
        public void CompressionRoundTrips()
        {
            // Long runs make the data compressible: 600 a, then one b, two c, 255 d and one e, 859
            // bytes in all.
            byte[] data = Encoding.UTF8.GetBytes(new string('a', 600) + "bcc" + new string('d', 255) + "e");

            GZIPCompressProvider gzip = new GZIPCompressProvider();
            byte[] packed = gzip.Compress(data);
            Assert.True(packed.Length < data.Length);
            Assert.Equal(data, gzip.Decompress(packed));

            DyadicCompressProvider dyadic = new DyadicCompressProvider();
            // The expected output is (byte, count) pairs, with counts capped at 255. The 600 a
            // become 255 + 255 + 90, then b 1, c 2, d 255 and e 1: 14 bytes for 859.
            Assert.Equal(new byte[] { 97, 255, 97, 255, 97, 90, 98, 1, 99, 2, 100, 255, 101, 1 }, dyadic.Compress(data));
            Assert.Equal(data, dyadic.Decompress(dyadic.Compress(data)));
            using (MemoryStream input = new MemoryStream(data))
            using (MemoryStream output = new MemoryStream())
            {
                // The stream overload must write the same encoding, since the byte-array
                // Decompress decodes its output.
                dyadic.Compress(input, output);
                Assert.Equal(data, dyadic.Decompress(output.ToArray()));
            }
        }

        /// <summary>
        /// 用 openssl 生成一个带私钥的自签名证书（PKCS#12）。
        /// </summary>
        static X509Certificate2 MakeCertificate()
        {
            // A unique temporary folder for each call, removed in finally once the certificate
            // bytes are in memory.
            string directory = Path.Combine(Path.GetTempPath(), "origin_cert_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            try
            {
                // Self-signed 2048-bit RSA certificate, signed with SHA-256, with an unencrypted
                // key (-nodes), valid for 30 days, subject CN=OriginTest.
                Run(directory, "req -x509 -newkey rsa:2048 -nodes -sha256 -days 30 -subj /CN=OriginTest -keyout key.pem -out cert.pem");
                // Packs the key and certificate into PKCS#12 with password pw. It names the
                // SHA1/3DES encryption and SHA1 MAC explicitly instead of taking the installed
                // openssl's default.
                Run(directory, "pkcs12 -export -inkey key.pem -in cert.pem -out cert.pfx -passout pass:pw -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1");
                return new X509Certificate2(File.ReadAllBytes(Path.Combine(directory, "cert.pfx")), "pw", X509KeyStorageFlags.Exportable);
            }
            finally
            {
                Directory.Delete(directory, true);
            }
        }

        static void Run(string directory, string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo("openssl", arguments) { WorkingDirectory = directory, UseShellExecute = false, RedirectStandardError = true };
            using (Process process = Process.Start(info))
            {
                // Standard error is read to the end before WaitForExit. Waiting first could block
                // forever once openssl filled the redirected pipe.
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                // A nonzero exit fails the test, with openssl's error text as the message.
                Assert.True(process.ExitCode == 0, error);
            }
        }

        [Fact]
        public void CertificateSignsVerifiesAndEncrypts()
        {
            X509Certificate2 made = MakeCertificate();
            using (RSACertificate certificate = new RSACertificate(made))
            {
                // SHA256WITHRSA follows from the -sha256 option used when the certificate was
                // made.
                Assert.Equal("SHA256WITHRSA", certificate.SignatureAlgorithm);
                Assert.Equal(made.Thumbprint, certificate.Thumbprint);
                // IdentyNumber is asserted only to be 40 characters long.
                Assert.Equal(40, certificate.IdentyNumber.Length);
                Assert.Throws<InvalidOperationException>(() => certificate.Verify(X509RevocationMode.NoCheck));   // 自签名，不受信任

                byte[] data = Encoding.UTF8.GetBytes("印章使用记录");
                byte[] signature = certificate.Signature(data);
                Assert.True(certificate.Verify(data, signature));
                Assert.False(certificate.Verify(Encoding.UTF8.GetBytes("印章使用记录!"), signature));

                byte[] secret = certificate.Encrypt(data);
                Assert.NotEqual(data, secret);
                Assert.Equal(data, certificate.Decrypt(secret));
                // 128 bytes is more than Encrypt accepts in one call, which it reports as
                // ArgumentOutOfRangeException.
                Assert.Throws<ArgumentOutOfRangeException>(() => certificate.Encrypt(new byte[128]));

                // 只有公钥的证书：能验签、加密，不能签名、解密。
                using (RSACertificate publicOnly = new RSACertificate(new X509Certificate2(certificate.Export(X509ContentType.Cert))))
                {
                    // Export with X509ContentType.Cert writes only the public certificate, so the
                    // copy has no private key.
                    Assert.False(publicOnly.HasPrivateKey);
                    Assert.True(publicOnly.Verify(data, signature));
                    // Encrypted with the public copy and decrypted by the original, which holds
                    // the private key.
                    Assert.Equal(data, certificate.Decrypt(publicOnly.Encrypt(data)));
                    Assert.Throws<InvalidOperationException>(() => publicOnly.Signature(data));
                    Assert.Throws<InvalidOperationException>(() => publicOnly.Decrypt(secret));
                }
            }
        }
    }
}
