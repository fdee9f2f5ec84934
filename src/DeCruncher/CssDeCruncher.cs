/*
 * Re-indents CSS by putting each brace on its own line and indenting the text after an opening
 * brace one tab deeper. All other characters, whitespace included, are copied unchanged.
 */
using System;
using System.Text;
using Cruncher;


namespace DeCruncher
{
    public class CssDeCruncher : DeCruncherBase
    {
        /// <summary>
        /// Current brace depth, kept on the instance, so it carries over if DeCrunch runs again.
        /// </summary>
        private int _level;
        protected int Level
        {
            get { return _level; }
            set { _level = value; }
        }
        public override string DeCrunch(string code)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < code.Length; i++)
            {
                switch (code[i])
                {
                    case '{':
                        sb.AppendFormat("{0}{{{0}{1}", Environment.NewLine, Utils.GetTabs(++Level));
                        continue;
                    case '}':
                        sb.AppendFormat("{0}}}{0}{1}", Environment.NewLine, Utils.GetTabs(--Level));
                        continue;
                    default:
                        sb.Append(code[i]);
                        break;
                }
            }
            return sb.ToString();
        }
    }
}
