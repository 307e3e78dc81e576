/*
 * Turns a two-character base-62 field, with digits, then uppercase, then lowercase letters as the
 * values 0 to 61, into an integer.
 */
namespace TelveTro.Common.License
{
    internal abstract class Base62
    {
        private const int _base = 62;
        private const int _fldLen = 2;
        private Base62()
        {
        }

        public static int ConvertToInt(string numberString)
        {
            if (numberString.Length > _fldLen)
            {
                return 0;
            }

            numberString = numberString.Replace(' ', '0');

            // Spaces read as zero, so "1A" gives 1*62 + 10 = 72. A longer string gives 0, and any
            // character outside the three ranges counts as 0.
            return ConvertCharToInt(numberString[0]) * _base + ConvertCharToInt(numberString[1]);
        }

        private static int ConvertCharToInt(char ch)
        {
            if (ch >= '0' && ch <= '9')
            {
                return ch - '0';
            }
            else if (ch >= 'A' && ch <= 'Z')
            {
                return 10 + ch - 'A';
            }
            else if (ch >= 'a' && ch <= 'z')
            {
                return 36 + ch - 'a';
            }
            else
            {
                return 0;
            }
        }
    }
}
