/*
 * Calls the JavaScript and CSS decrunchers, the Utils scanners and CrunchArgs parsing directly,
 * in-process, and checks their results.
 */
using System;
using Cruncher;
using Xunit;

namespace DeCruncher.Tests
{
    public class RuleTests
    {
        /// <summary>
        /// Takes the base type so that one helper serves both decrunchers, and converts newlines to
        /// "\n" for comparison.
        /// </summary>
        private static string DeCrunch(DeCruncherBase decruncher, string code)
        {
            return decruncher.DeCrunch(code).Replace(Environment.NewLine, "\n");
        }

        /// <summary>
        /// These rows check that semicolons and braces inside comments, strings and regex literals
        /// do not split lines, that a plain object literal stays on one line, and that a function
        /// body inside an object is indented.
        /// </summary>
        [Theory]
        [InlineData("/*a;b{c}*/x;", "/*a;b{c}*/x;\n")]
        [InlineData("var s=\"a;b\";var r=/;/g;", "var s=\"a;b\";\nvar r=/;/g;\n")]
        [InlineData("for(i=0;i<2;i++){a();b();}", "for(i=0;i<2;i++){\n\ta();\n\tb();\n}\n")]
        [InlineData("var o={a:1};", "var o={a:1};\n")]
        [InlineData("a={b:function(){c();}};", "a={\n\tb:function(){\n\t\tc();\n\t}\n};\n")]
        [InlineData("//a\nb();", "//a\nb();\n")]
        public void JsDeCrunchLaysOutCode(string code, string expected)
        {
            Assert.Equal(expected, DeCrunch(new JSDeCruncher(), code));
        }

        [Fact]
        public void JsDeCrunchKeepsTextAfterLastSeparator()
        {
            Assert.Equal("var a=1;\nvar b=a+2", DeCrunch(new JSDeCruncher(), "var a=1;var b=a+2"));
        }

        [Fact]
        public void JsDeCrunchCopiesInlineBlockThatFollowsSemicolon()
        {
            // The "{}" after a semicolon is copied as it stands, and the following call stays on
            // the same line.
            Assert.Equal("x();\n{}a()", DeCrunch(new JSDeCruncher(), "x();{}a()"));
        }

        [Fact]
        public void CssDeCrunchIndentsByNesting()
        {
            // The inner selector gets one tab and its declaration two. Closing braces stay flush
            // left, and a tab-only line comes before the outer close.
            Assert.Equal("@media x\n{\n\ta\n{\n\t\tb:c\n}\n\t\n}\n", DeCrunch(new CssDeCruncher(), "@media x{a{b:c}}"));
        }

        [Fact]
        public void EndOfStringSkipsEscapedQuoteOnly()
        {
            // In "a\"b"; index 3 is an escaped quote and is skipped, so the closing quote is found
            // at index 5.
            Assert.Equal(5, Utils.GetEndOfString("\"a\\\"b\";", 0));
            // In "a\\"b" the backslash at 2 escapes the one at 3, so the quote at index 4 ends the
            // string.
            Assert.Equal(4, Utils.GetEndOfString("\"a\\\\\"b\"", 0));
        }

        [Fact]
        public void EndOfBlockSkipsBracketsInStrings()
        {
            // In (a")"(b)) the ")" at index 3 lies inside a string and is ignored, and the inner
            // pair 5..7 is matched, so the block ends at index 8.
            Assert.Equal(8, Utils.GetEndOfBlock("(a\")\"(b))", 0, '(', ')'));
        }

        [Fact]
        public void ArgsMatchKeysIgnoringCase()
        {
            // The keys match in any case, values keep their case, and the type is taken from the
            // ".JS" extension.
            CrunchArgs args = new CrunchArgs(new string[] { "/i:a.JS", "/o:b.js", "/y" });
            Assert.Equal("a.JS", args.InputFile);
            Assert.Equal("b.js", args.OutputFile);
            Assert.Equal(CrunchType.JavaScript, args.Type);
            Assert.True(args.YesToAll);
        }

        [Fact]
        public void ArgsInOutFillsBothFilesAndYesMatchesWholeArgument()
        {
            // "/Yes" is not taken as /Y, so YesToAll stays false.
            CrunchArgs args = new CrunchArgs(new string[] { "/IO:a.css", "/Yes" });
            Assert.Equal("a.css", args.InputFile);
            Assert.Equal("a.css", args.OutputFile);
            Assert.False(args.YesToAll);
        }
    }
}
