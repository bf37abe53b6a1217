/*
 * Turns a fixed-length character buffer into a string by keeping the characters before the first
 * NUL; a buffer with no NUL is kept whole.
 */
namespace CyveniaIRW4Loader
{
    public static class AdditionalString
    {
        public static string CharArrayToString(char[] chars)
        {
            string res = "";
            foreach (char c in chars)
            {
                if (c == '\0')
                    break;
                res += c;
            }
            return res;
        }
    }
}
