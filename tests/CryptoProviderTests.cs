/*
 * Pins the outputs of CryptoProvider: the salted hash is the raw MD5 of the text with a salt
 * appended, the RSA round-trip string ends in the plain text, decrypting needs the private key,
 * and the MD5 password helper returns a lowercase hex digest.
 */
using System.Security.Cryptography;
using System.Text;
using BELLERO.GlobalUtilities.Utilities;
using Xunit;

namespace BELLERO.Tests
{
    public class CryptoProviderTests
    {
        [Fact]
        public void EncryptData_IsMd5OfTextFollowedByConfiguredSalt()
        {
            // The expected digest is built independently from the UTF-8 bytes of text then salt,
            // so a change to encoding, salt or order fails the test.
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
            // Together with the check above, this proves something precedes the separator, so the
            // cipher part is not empty.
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
                // Given only public parameters, decryption answers null rather than throwing; the
                // same cipher decrypts once the private parameters are supplied.
                Assert.Null(provider.RSADecryptByte(cipher, rsa.ExportParameters(false), false));
                Assert.Equal("secret", Encoding.Unicode.GetString(provider.RSADecryptByte(cipher, rsa.ExportParameters(true), false)));
            }
        }

        [Fact]
        public void Md5EncryptPassword_OfKnownText_IsItsDigestInHex()
        {
            Assert.Equal("9098b617171e5464c43a69093fed6963", CryptoProvider.Md5Encrypt.Md5EncryptPassword("abc"));
            // The non-ASCII input fixes which text encoding the helper hashes.
            Assert.Equal("1213a0aa8c6468a229ede7928e94c2ca", CryptoProvider.Md5Encrypt.Md5EncryptPassword("pässwörd"));
        }
    }
}
