/*
 * Character-scanning helpers shared by the tools: membership tests against fixed separator sets,
 * searches for where a quoted string, regex literal or bracketed block ends, and indentation
 * strings. Each search takes the index of the opening character and returns the index of the
 * closing one. When no close is found it returns the last index of the code, so callers can always
 * take a Substring through the result and move their cursor there.
 */
namespace Cruncher
{
    public static class Utils
    {
        static char[] JsKeyChars = new char[] { '\'', '\"', ';', ':', '.', ',', ' ', '\n', '\t', '/', '\\', '(', ')', '{', '}', '[', ']', '-', '+', '*', '=', '|', '!', '&', '%', '^' };
        static char[] CssKeyChars = new char[] { '{', '}', '(', ')', ';', ':', ',', ' ', '\t', '\n', '/', '>', '!' };

        public static bool IsJsKeyChar(char check)
        {
            return IsKeyChar(check, JsKeyChars);
        }
        public static bool IsCssKeyChar(char check)
        {
            return IsKeyChar(check, CssKeyChars);
        }

        public static bool IsKeyChar(char check, char[] keyChars)
        {
            foreach (char c in keyChars)
            {
                if (c == check)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Uses the character at startIndex as the quote, so startIndex must point at the opening
        /// quote.
        /// </summary>
        public static int GetEndOfString(string code, int startIndex)
        {
            return GetEndOfString(code, startIndex, code[startIndex]);
        }
        /// <summary>
        /// A quote ends the string unless a backslash precedes it, but a doubled backslash before
        /// it does end it. For 'a\'b' starting at 0, the quote at 3 follows a backslash and is
        /// skipped, so 5 is returned.
        /// </summary>
        public static int GetEndOfString(string code, int startIndex, char stringSymbol)
        {
            char charValue;
            int len = code.Length;
            for (int i = startIndex + 1; i < len; i++)
            {
                charValue = code[i];
                if (charValue == stringSymbol)
                {
                    if ((code[i - 1] != '\\') || (code[i - 2] == '\\'))
                    {
                        return i;
                    }
                }
            }
            return len - 1;
        }

        /// <summary>
        /// Retrieves the index of the end of the regex.
        /// </summary>
        /// <param name="code">The code.</param>
        /// <param name="startIndex">The start index.</param>
        /// <returns>index of the end of the regex</returns>
        public static int GetEndOfRegEx(string code, int startIndex)
        {
            int len = code.Length;

            for (int i = startIndex + 1; i < len; i++)
            {
                if (code[i] == '/' && code[i - 1] != '\\')
                {
                    return i;
                }                
            }
            return len - 1;
        }
        /// <summary>
        /// The character at startIndex is taken as the opener and is not counted; inner pairs raise
        /// and lower the depth, and quoted strings are jumped over so brackets inside them are
        /// ignored. For (a(b)c) from 0, the ) at 4 returns the depth to 0 and the ) at 6 is
        /// returned.
        /// </summary>
        public static int GetEndOfBlock(string code, int startIndex, char startBlock, char endBlock)
        {
            int nestingLevel = 0;
            int len = code.Length;
            for (int charIndex = startIndex + 1; charIndex < len; charIndex++)
            {
                if (code[charIndex] == '\'' || code[charIndex] == '"')
                {
                    charIndex = Utils.GetEndOfString(code, charIndex);
                }
                if (code[charIndex] == startBlock)
                {
                    nestingLevel++;
                }
                else if (code[charIndex] == endBlock)
                {
                    if (nestingLevel == 0)
                    {
                        return charIndex;
                    }
                    else
                    {
                        nestingLevel--;
                    }
                }
            }
            return len - 1;
        }
        public static string GetTabs(int count)
        {
            return GetTabs(count, false);
        }
        /// <summary>
        /// Each level adds one tab, or four spaces when orSpaces is set; a zero or negative count
        /// gives an empty string.
        /// </summary>
        public static string GetTabs(int count, bool orSpaces)
        {
            string result = string.Empty;
            for (int i = 0; i < count; i++)
            {
                if (orSpaces)
                {
                    result += "    ";
                }
                else
                {
                    result += '\t';
                }
            }
            return result;
        }
    }
}
