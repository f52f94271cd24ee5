using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using BELLERO.GlobalUtilities.Utilities;
using Xunit;

namespace BELLERO.Tests
{
    public class CryptoProviderTests
    {
        private static byte[] FromHex(string hex)
        {
            return Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
        }

        [Fact]
        public void EncryptData_IsMd5OfTextFollowedByConfiguredSalt()
        {
            byte[] expected = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes("p@ssw0rd" + "TestSalt#2026"));

            byte[] hash = new CryptoProvider().EncryptData("p@ssw0rd");

            Assert.Equal(16, hash.Length);
            Assert.Equal(expected, hash);
        }

        [Fact]
        public void RSAEncryptDecrypt_ReturnsCipherThenPlainText()
        {
            string result = new CryptoProvider().RSAEncryptDecrypt("hello RSA");

            Assert.EndsWith(" / hello RSA", result);
            Assert.NotEqual(" / hello RSA", result);
        }

        [Fact]
        public void RSADecryptByte_WithPublicOnlyKey_AnswersNull()
        {
            var provider = new CryptoProvider();
            using (var rsa = new RSACryptoServiceProvider())
            {
                byte[] cipher = provider.RSAEncryptByte(Encoding.Unicode.GetBytes("secret"), rsa.ExportParameters(false), false);

                Assert.NotNull(cipher);
                Assert.Null(provider.RSADecryptByte(cipher, rsa.ExportParameters(false), false));
                Assert.Equal("secret", Encoding.Unicode.GetString(provider.RSADecryptByte(cipher, rsa.ExportParameters(true), false)));
            }
        }

        [Fact]
        public void Md5EncryptPassword_OfKnownText_IsItsDigest()
        {
            string expected = Encoding.UTF8.GetString(FromHex("900150983cd24fb0d6963f7d28e17f72"));

            Assert.Equal(expected, CryptoProvider.Md5Encrypt.Md5EncryptPassword("abc"));
        }
    }
}
