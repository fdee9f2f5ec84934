/*
 * Reformats compact JavaScript into indented lines. DeCrunch splits the text at Utils separator
 * characters, and ProcessKeyword copies comments, strings, regex literals and for headers whole.
 * Runs of semicolons and braces go to InsertNewLine, which adds line breaks and tabs. Through the
 * ref index, each helper consumes several characters and tells the main loop where to resume,
 * while Level carries the indentation depth across calls.
 */
using System;
using System.Text;
using Cruncher;

namespace DeCruncher
{
    public class JSDeCruncher : DeCruncherBase
    {
        private int _level;
        protected int Level
        {
            get { return _level; }
            set { _level = value; }
        }
        /// <summary>
        /// Characters accumulate into key until a separator is met; the separator and the pending
        /// key are emitted together. Text after the last separator is appended at the end.
        /// </summary>
        public override string DeCrunch(string code)
        {
            string key = string.Empty;
            StringBuilder sb = new StringBuilder();
            for (int charIndex = 0; charIndex < code.Length; charIndex++)
            {
                if (Utils.IsJsKeyChar(code[charIndex]))
                {
                    sb.Append(ProcessKeyword(code, ref charIndex, key));
                    key = string.Empty;
                }
                else
                {
                    key += code[charIndex];
                }
            }
            sb.Append(key);
            return sb.ToString();
        }

        private string ProcessKeyword(string code, ref int index, string keyword)
        {
            return ProcessKeyword(code, ref index, keyword, code[index]);
        }
        /// <summary>
        /// Returns the pending keyword followed by the text for the separator, and leaves index on
        /// the last character consumed so the caller's increment moves past it.
        /// </summary>
        private string ProcessKeyword(string code, ref int index, string keyword, char breakChar)
        {
            string result = string.Empty;
            switch (breakChar)
            {
                #region ComplexStrings
                case '/':
                    if (code[index + 1] == '*')
                    {
                        // Locate the end of the block comment
                        int commentIndex = code.IndexOf("*/", index + 1);
                        if (commentIndex > -1)
                        {
                            result = keyword + code.Substring(index, commentIndex - index + 2);
                            index = commentIndex + 1;
                            break;
                        }
                    }
                    else if (index > 0 && (code[index - 1] == '=' || code[index - 1] == ':' || code[index - 1] == '('))
                    {
                        // A slash right after =, : or ( starts a regex literal, which is copied
                        // through its closing slash so its contents are not split.
                        int endOfRegEx = Utils.GetEndOfRegEx(code, index);
                        result = keyword + code.Substring(index, endOfRegEx - index + 1);
                        index = endOfRegEx;
                        break;
                    }
                    goto default;
                #endregion
                #region Simple strings
                case '"':
                case '\'':
                    int endOfString = Utils.GetEndOfString(code, index);
                    result = keyword + code.Substring(index, endOfString - index + 1);
                    index = endOfString;
                    break;

                // Runs of ; { and } are formatted together because the break around each depends
                // on the next.
                case ';':
                case '{':
                case '}':
                    result = keyword + InsertNewLine(code, ref index);
                    break;
                #endregion
                default:
                    // A for header is copied through its matching ) so its semicolons do not
                    // become line breaks; for(i=0;i<n;i++) stays on one line.
                    if (breakChar == '(' && keyword.Equals("for", StringComparison.InvariantCultureIgnoreCase))
                    {
                        int endOfHeader = Utils.GetEndOfBlock(code, index, breakChar, ')');
                        result = keyword + code.Substring(index, endOfHeader - index + 1);
                        index = endOfHeader;
                    }
                    else
                        result = keyword + breakChar;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Consumes the run of ; { and } starting at index and returns it with breaks and tabs
        /// added. At the first other character it sets index one before it so DeCrunch resumes
        /// there, and at the end of the text it sets index to the length.
        /// </summary>
        private string InsertNewLine(string code, ref int index)
        {
            StringBuilder sb = new StringBuilder();
            for (int charIndex = index; charIndex < code.Length; charIndex++)
            {
                switch (code[charIndex])
                {
                    case '{':
                        // A block with no semicolon, such as {} or {a:1}, is copied inline;
                        // otherwise the brace opens a deeper-indented line.
                        int blockEnd = Utils.GetEndOfBlock(code, charIndex, '{', '}');
                        if (code.IndexOf(';', charIndex, blockEnd - charIndex) == -1)
                        {
                            sb.Append(code.Substring(charIndex, blockEnd - charIndex + 1));
                            charIndex = blockEnd;
                        }
                        else
                            sb.AppendFormat("{{{0}{1}", Environment.NewLine, Utils.GetTabs(++Level));
                        break;
                    case '}':
                        if (sb.Length > 0 && sb[sb.Length - 1] == '{')
                        {
                            sb.Append('}');
                        }
                        else
                        {
                            // When ; or } follows, this brace gets no trailing break, so }; keeps
                            // the semicolon on the brace's line.
                            if (charIndex + 1 < code.Length && (code[charIndex + 1] == ';' || code[charIndex + 1] == '}'))
                                sb.AppendFormat("{0}{1}}}", Environment.NewLine, Utils.GetTabs(--Level));
                            else
                                sb.AppendFormat("{0}{1}}}{0}{1}", Environment.NewLine, Utils.GetTabs(--Level));
                        }
                        break;
                    case ';':
                        // A semicolon right before } gets no break, because the brace starts its
                        // own line.
                        if (charIndex + 1 < code.Length && (code[charIndex + 1] == '}'))
                            sb.Append(';');
                        else
                            sb.AppendFormat(";{0}{1}", Environment.NewLine, Utils.GetTabs(Level));
                        break;
                    default:
                        index = charIndex - 1;
                        return sb.ToString();
                }
            }
            index = code.Length;
            return sb.ToString();
        }
    }
}
