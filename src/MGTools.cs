using System.Text;

namespace DV4MF2
{
    // conversions between strings and bytes, one byte to one character
    static class MGTools
    {
        private static Encoding latin1 = Encoding.GetEncoding("iso-8859-1");

        public static byte[] StringToByteArray(string s)
        {
            return latin1.GetBytes(s);
        }

        public static string ByteArrayToString(byte[] b)
        {
            return latin1.GetString(b);
        }
    }
}
