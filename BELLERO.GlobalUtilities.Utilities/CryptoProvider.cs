/*
 * Hashes strings with MD5 and round-trips a string through RSA. EncryptData appends the SaltValue
 * app setting before hashing, while the nested Md5Encrypt hashes unsalted and returns hex text.
 * RSAEncryptDecrypt generates one key pair, passes its public parameters to RSAEncryptByte and its
 * private ones to RSADecryptByte. Each of those two helpers builds its own provider from the
 * imported parameters and returns null on a CryptographicException.
 */
using System.Configuration;
using System.Security.Cryptography;
using System.Text;

namespace BELLERO.GlobalUtilities.Utilities
{
    public class CryptoProvider
    {
        public static string GetSaltValue()
        {
            // A missing key gives null, which the concatenation in EncryptData treats as empty, so
            // the hash is then unsalted.
            string saltValue = ConfigurationManager.AppSettings["SaltValue"];
            return saltValue;
        }

        #region encrypt data

        public byte[] EncryptData(string dataString)
        {
            string hashString = dataString + GetSaltValue();

            MD5CryptoServiceProvider MD5 = new MD5CryptoServiceProvider();
            UTF8Encoding encoder = new UTF8Encoding();

            // The digest is always 16 bytes, whatever the input length.
            byte[] byteHash = MD5.ComputeHash(encoder.GetBytes(hashString));
            return byteHash;
        }

        #endregion encrypt data

        #region Encrypt Decrypt

        public string RSAEncryptDecrypt(string dataString)
        {
            try
            {
                UnicodeEncoding encoder = new UnicodeEncoding();
                byte[] dataToEncrypt = encoder.GetBytes(dataString);

                byte[] encryptedData = null;
                byte[] decryptedData = null;



                // This pair is the only key. Exporting with false carries just the public modulus
                // and exponent, and true adds the private parts that decryption needs.
                using (RSACryptoServiceProvider RSA = new RSACryptoServiceProvider())
                {
                    //encryption part
                    encryptedData = RSAEncryptByte(dataToEncrypt, RSA.ExportParameters(false), false);
                    if (encryptedData == null) return string.Empty;

                    //Decryption
                    decryptedData = RSADecryptByte(encryptedData, RSA.ExportParameters(true), false);



                    // The ciphertext bytes are decoded as UTF-16 and followed by " / " and the
                    // decrypted text, which equals the input on success.
                    return encoder.GetString(encryptedData) + " / " + encoder.GetString(decryptedData);
                }
            }
            catch (CryptographicException)
            {
                return string.Empty;
            }
        }

        public byte[] RSAEncryptByte(byte[] DataToEncrypt, RSAParameters RSAKeyInfo, bool DoOAEPPadding)
        {
            try
            {
                byte[] encryptedData = null;

                using (var rsa = new RSACryptoServiceProvider())
                {
                    rsa.ImportParameters(RSAKeyInfo);

                    // With DoOAEPPadding false, the data must fit in the key size less 11 bytes.
                    // With the default 1024-bit key that is 117 bytes, about 58 UTF-16 characters
                    // from RSAEncryptDecrypt, and longer input throws, giving null.
                    encryptedData = rsa.Encrypt(DataToEncrypt, DoOAEPPadding);
                }

                return encryptedData;
            }
            catch (CryptographicException)
            {
                return null;
            }

        }

        public byte[] RSADecryptByte(byte[] DataToDecrypt, RSAParameters RSAKeyInfo, bool DoOAEPPadding)
        {
            try
            {
                byte[] decryptedData = null;

                using (var rsa = new RSACryptoServiceProvider())
                {
                    rsa.ImportParameters(RSAKeyInfo);

                    decryptedData = rsa.Decrypt(DataToDecrypt, DoOAEPPadding);
                }

                return decryptedData;
            }
            catch (CryptographicException)
            {
                return null;
            }
        }
        #endregion Encrypt Decrypt

        public static class Md5Encrypt
        {
            public static string Md5EncryptPassword(string data)
            {
                UTF8Encoding enc = new UTF8Encoding();
                byte[] bytes = enc.GetBytes(data);

                var md5 = System.Security.Cryptography.MD5.Create();

                byte[] result = md5.ComputeHash(bytes);

                // BitConverter yields "AB-12-…". Dropping the dashes and lowercasing gives 32 hex
                // characters, so byte 0xAB becomes "ab".
                return System.BitConverter.ToString(result).Replace("-", string.Empty).ToLowerInvariant();
            }
        }
    }
}
