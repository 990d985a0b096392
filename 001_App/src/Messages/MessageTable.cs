/*
 * Keeps the program's console messages in a byte table that the static constructor transforms in
 * place once. Each accessor turns its own slice of the table into a UTF-8 string on first use and
 * caches it in a fixed slot. The four slices run back to back: 0+5, 5+22, 27+6 and 33+19 cover all
 * 52 bytes.
 */
using System.Text;

namespace App.Messages
{
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    internal class MessageTable
    {
        internal static byte[] EncryptedBytes;
        internal static string[] DecodedStrings;
        /// <summary>
        /// Stores the string before returning it, so later calls for the same index skip decoding;
        /// offset plus count must stay within the 52 bytes.
        /// </summary>
        static string Decode(int index , int offset , int count)
        {
            string text = System.Text.Encoding.UTF8.GetString(EncryptedBytes , offset , count);

            DecodedStrings[index] = text;

            return text;
        }
        public static string UsageHeader()
        {
            return DecodedStrings[0] ?? Decode(0 , 0 , 5);
        }
        public static string UsageDetails()
        {
            return DecodedStrings[1] ?? Decode(1 , 5 , 22);
        }
        public static string AuthenticationFailed()
        {
            return DecodedStrings[2] ?? Decode(2 , 27 , 6);
        }
        public static string OperatorLevelFormat()
        {
            return DecodedStrings[3] ?? Decode(3 , 33 , 19);
        }
        static MessageTable()
        {
            DecodedStrings = new string[4];
            EncryptedBytes = new byte[] {239, 249, 250, 230, 252, 248, 222, 194, 204, 196, 128, 207, 211, 202, 198, 192, 200, 155, 215, 223, 158, 207, 221, 207, 211, 222, 195, 247, 247, 254, 248, 240, 206, 196, 216, 204, 220, 206, 216, 194, 208, 163, 204, 196, 208, 194, 200, 191, 186, 224, 168, 228};
            // Each byte is XORed with both its position and 0xAA; the static constructor finishes
            // this before any accessor can read the table.
            for (int index = 0; index < EncryptedBytes.Length; index++)
            {
                EncryptedBytes[index] = (byte)(EncryptedBytes[index] ^ index ^ 0xAA);
            }
        }
    }
}
