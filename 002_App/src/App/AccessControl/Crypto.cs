/*
 * Encrypt and Decrypt must use the same key string, since each rebuilds the AES key through
 * CreateAes. Decrypt reads back the IV that Encrypt wrote in front of the ciphertext.
 * ValidateLicense does not use the key at all.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace App.AccessControl
{
    /// <summary>
    /// Encodes the settings' secrets with a key (AES over the key's SHA-256, random IV first,
    /// Base64 text) and checks licence keys against the licensor's public key.
    /// </summary>
    public class Crypto
    {
        /// <summary>
        /// The passphrase that CreateAes hashes into the AES key. GetKey returns it unchanged.
        /// </summary>
        private readonly string key;

        public Crypto(string key)
        {
            this.key = key;
        }

        public string GetKey()
        {
            return key;
        }

        /// <summary>
        /// SHA-256 gives 32 bytes, so the AES key is 256 bits whatever the key string's length.
        /// Aes.Create supplies a new random IV and the default CBC mode with PKCS7 padding.
        /// </summary>
        private Aes CreateAes()
        {
            Aes aes = Aes.Create();
            using (SHA256 sha = SHA256.Create())
            {
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(key));
            }
            return aes;
        }

        public string Encrypt(string plain)
        {
            using (Aes aes = CreateAes())
            using (MemoryStream stream = new MemoryStream())
            {
                // The IV goes in clear ahead of the ciphertext, so Decrypt can recover it without
                // any other input.
                stream.Write(aes.IV, 0, aes.IV.Length);
                // Disposing the CryptoStream at the end of this block writes the final padded
                // block, so ToArray must come after it. MemoryStream.ToArray still works once the
                // stream is closed.
                using (CryptoStream crypto = new CryptoStream(stream, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(plain);
                    crypto.Write(bytes, 0, bytes.Length);
                }
                // Example: a 5-byte text gives 16 IV bytes plus one 16-byte block, 32 bytes in
                // all, which is 44 Base64 characters.
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        public string Decrypt(string encoded)
        {
            byte[] data = Convert.FromBase64String(encoded);
            using (Aes aes = CreateAes())
            {
                // BlockSize is 128 bits, so the first 16 bytes are taken as the IV. Input shorter
                // than that makes Array.Copy throw.
                byte[] iv = new byte[aes.BlockSize / 8];
                Array.Copy(data, iv, iv.Length);
                aes.IV = iv;
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    // Decrypts everything after the IV in one call. With a wrong key or altered
                    // data, the padding check can throw CryptographicException.
                    byte[] plain = decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }

        /// <summary>
        /// A licence key is "holder:signature", the signature being the Base64 RSA SHA-256 signature of the
        /// holder by the licensor, whose public key alone is here.
        /// </summary>
        private const string LicensePublicKey = "<RSAKeyValue><Modulus>rXFYVXLzvtG5UK+ZABk1kFJgaZTIHOByCVDyDtXAVw1l6JX2oo8BlzWwcc0XclukMScOwSTCWWvz3xk8z+Mg1vMtGnABYRRZWFKwgrVmXxZaWyUMfH91cVeG35iA6n1WIOuCrucHNFo1s3qj7mK9oM8j0eo1vlc31hXQbWyCNZs=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

        public bool ValidateLicense(string licenseKey)
        {
            // Rejects a key with no colon, or one whose first colon is at position 0, before any
            // RSA work.
            if (string.IsNullOrEmpty(licenseKey) || licenseKey.IndexOf(':') <= 0)
            {
                return false;
            }
            // Splitting at the last colon lets the holder contain colons: "a:b:SIG" gives holder
            // "a:b" and signature "SIG".
            string holder = licenseKey.Substring(0, licenseKey.LastIndexOf(':'));
            string signature = licenseKey.Substring(licenseKey.LastIndexOf(':') + 1);
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString(LicensePublicKey);
                try
                {
                    // A malformed Base64 signature throws FormatException, caught below as false.
                    // A well-formed but wrong signature makes VerifyData return false.
                    return rsa.VerifyData(Encoding.UTF8.GetBytes(holder), "SHA256", Convert.FromBase64String(signature));
                }
                catch (FormatException)
                {
                    return false;
                }
            }
        }
    }
}
