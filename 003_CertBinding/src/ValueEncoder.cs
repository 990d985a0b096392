/*
 * Encodes the settings' secrets with the gateway's own Crypto (linked into this project), so the
 * gateway decodes what this tool writes when both use the same key.
 */
namespace CertBinding
{
    public class ValueEncoder : App.AccessControl.Crypto
    {
        public ValueEncoder(string key) : base(key)
        {
        }

        public string Encode(string plain)
        {
            return Encrypt(plain);
        }

        public string Decode(string encoded)
        {
            return Decrypt(encoded);
        }

        public string GetEncodingKey()
        {
            return GetKey();
        }
    }
}
