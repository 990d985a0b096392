/*
 * Encodes the settings' secrets with the gateway's own Crypto (linked into this project), so the
 * gateway decodes what this tool writes when both use the same key.
 */
namespace Net2WebServer
{
}

namespace A
{
    public class ValueEncoder : App.AccessControl.Crypto
    {
        public ValueEncoder(string key) : base(key)
        {
        }

        public string A(string plain)
        {
            return Encrypt(plain);
        }

        public string a(string encoded)
        {
            return Decrypt(encoded);
        }

        public string a()
        {
            return GetKey();
        }
    }
}
