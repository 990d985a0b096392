/*
 * Reads string values from subkeys under a fixed root in the local-machine registry hive.
 * ReadValue does the work and throws RegistryException for a missing key, a missing value or a
 * value that is not a string. ReadValueOrDefault and TryReadValue wrap it, and turn only that
 * exception into a fallback value or false.
 */
using Microsoft.Win32;

namespace App.AccessControl
{
    using Messages = Strings.Messages;

    public class RegistryReader
    {
        /// <summary>
        /// The root path prefix is read once, when the class is first used, and each subKey is
        /// joined to it with the ak separator.
        /// </summary>
        private static string RootKey = Messages.am();

        public static string ReadValue(string subKey, string valueName)
        {
            // The key is opened read-only, because of the false argument, and the using block
            // disposes it.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(RootKey + Messages.ak() + subKey, false))
            {
                if (key == null)
                    throw new RegistryException(string.Format(Messages.aL(), subKey));

                object value = key.GetValue(valueName);
                // RegistryKey.GetValue returns null when the value name does not exist under the
                // key.
                if (value == null)
                    throw new RegistryException(string.Format(Messages.al(), valueName, subKey));
                // A value of another registry kind fails this check; for example, a DWORD comes
                // back as an int.
                if (!(value is string))
                    throw new RegistryException(string.Format(Messages.aM(), valueName, subKey));

                return (string)key.GetValue(valueName);
            }
        }

        public static string ReadValueOrDefault(string subKey, string valueName, string defaultValue)
        {
            try
            {
                return ReadValue(subKey, valueName);
            }
            catch (RegistryException)
            {
                return defaultValue;
            }
        }

        public static bool TryReadValue(string subKey, string valueName)
        {
            try
            {
                ReadValue(subKey, valueName);
                return true;
            }
            catch (RegistryException)
            {
                // Exceptions other than RegistryException, such as a permission error while
                // opening the key, are not caught here and propagate to the caller.
                return false;
            }
        }
    }
}
