// Stand-in for the right-to-left text fixer (RTLService): puts right-to-left runs in display order.
using System;

namespace RTLService
{
    public static class RTL
    {
        // Reverses each run of right-to-left letters, with the spaces and marks between them;
        // left-to-right runs (digits, Latin words) keep their order and place.
        public static string GetText(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            char[] chars = text.ToCharArray();
            int i = 0;
            while (i < chars.Length)
            {
                if (!IsRightToLeft(chars[i]))
                {
                    i++;
                    continue;
                }
                int end = i;
                for (int j = i + 1; j < chars.Length; j++)
                {
                    if (IsRightToLeft(chars[j]))
                    {
                        end = j;
                    }
                    else if (char.IsLetterOrDigit(chars[j]) || char.IsSurrogate(chars[j]))
                    {
                        break;
                    }
                }
                Array.Reverse(chars, i, end - i + 1);
                i = end + 1;
            }
            return new string(chars);
        }

        // Hebrew and Arabic (Persian) letters and their presentation forms; digits are not.
        static bool IsRightToLeft(char c)
        {
            return !char.IsDigit(c)
                && ((c >= '\u0590' && c <= '\u08FF') || (c >= '\uFB1D' && c <= '\uFDFF') || (c >= '\uFE70' && c <= '\uFEFF'));
        }
    }
}
