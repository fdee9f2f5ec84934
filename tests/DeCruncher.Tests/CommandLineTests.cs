/*
 * Runs DeCruncher.dll through the dotnet host inside a fresh temporary folder, then checks its
 * exit code, its console text and the files it leaves behind. Each test instance creates its
 * folder in a field initializer, and Dispose deletes it. Run passes the switches and captures
 * standard output. ExitCode converts a CrunchResultType into the code the operating system
 * actually reports. ReadOutput normalizes line endings, so the expected layouts can be written
 * with "\n" on every platform.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Resources;
using Cruncher;
using Xunit;

namespace DeCruncher.Tests
{
    /// <summary>
    /// Runs the built DeCruncher.dll as a process in a folder of its own, the way a user runs it.
    /// </summary>
    public class CommandLineTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts in an empty folder of
        /// its own.
        /// </summary>
        private readonly string _dir = Directory.CreateTempSubdirectory("decruncher").FullName;

        public void Dispose()
        {
            // Recursive, so the input and output files a test wrote are removed with the folder.
            Directory.Delete(_dir, true);
        }

        private string PathOf(string name)
        {
            return Path.Combine(_dir, name);
        }

        /// <summary>
        /// The working directory is the temporary folder, so relative /I: and /O: paths resolve
        /// inside it. Standard input is redirected, so the tool has no console to read keys from.
        /// All output is read before WaitForExit, because waiting first could deadlock once the
        /// child fills the pipe buffer.
        /// </summary>
        private int Run(out string output, params string[] args)
        {
            ProcessStartInfo info = new ProcessStartInfo("dotnet") { WorkingDirectory = _dir, RedirectStandardOutput = true, RedirectStandardInput = true };
            // The tool's dll is expected to sit beside the test assembly in the build output.
            info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "DeCruncher.dll"));
            foreach (string arg in args)
                info.ArgumentList.Add(arg);
            using (Process process = Process.Start(info))
            {
                output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        /// <summary>
        /// For example, a value of 257 is reported as 257 on Windows but as 257 &amp; 0xFF = 1 on
        /// Linux.
        /// </summary>
        private static int ExitCode(CrunchResultType result)
        {
            // On Linux a process's exit code is the low byte of the value passed to Environment.Exit.
            return OperatingSystem.IsWindows() ? (int)result : (int)result & 0xFF;
        }

        private string ReadOutput(string name)
        {
            // Converts the platform's newline to "\n" so that the expected strings are the same on
            // Windows and Linux.
            return File.ReadAllText(PathOf(name)).Replace(Environment.NewLine, "\n");
        }

        [Fact]
        public void DeCrunchesJavaScriptFile()
        {
            string code = "function f(a){if(a){a++;}return a;}var b=f(1)+1";
            File.WriteAllText(PathOf("in.js"), code);
            Assert.Equal(0, Run(out string output, "/I:in.js", "/O:out.js"));
            string result = ReadOutput("out.js");
            // Each block's body is indented one more tab. The text after the last semicolon is
            // kept without a trailing newline.
            Assert.Equal("function f(a){\n\tif(a){\n\t\ta++;\n\t}\n\treturn a;\n}\nvar b=f(1)+1", result);
            // The report is expected to use "\r\n" on every platform. The output length is taken
            // from the raw file, so the newlines count as the tool wrote them.
            Assert.Contains(string.Format("I:{0}\r\nO:{1}\r\n%:", code.Length, File.ReadAllText(PathOf("out.js")).Length), output);
        }

        [Fact]
        public void DeCrunchesCssFile()
        {
            File.WriteAllText(PathOf("in.css"), "a{color:red}b{margin:0;padding:0}");
            Assert.Equal(0, Run(out string output, "/I:in.css", "/O:out.css"));
            // Selectors and braces each get their own line, and a rule's declarations stay
            // together on one tab-indented line.
            Assert.Equal("a\n{\n\tcolor:red\n}\nb\n{\n\tmargin:0;padding:0\n}\n", ReadOutput("out.css"));
        }

        [Fact]
        public void TypeSwitchOverridesExtension()
        {
            File.WriteAllText(PathOf("in.txt"), "a{b:c}");
            Assert.Equal(0, Run(out string output, "/I:in.txt", "/O:out.txt", "/T:Css"));
            Assert.Equal("a\n{\n\tb:c\n}\n", ReadOutput("out.txt"));
            // A type name the tool does not handle fails before any output file is created.
            Assert.Equal(ExitCode(CrunchResultType.CrunchTypeUndefined), Run(out output, "/I:in.txt", "/O:new.txt", "/T:Less"));
            Assert.False(File.Exists(PathOf("new.txt")));
        }

        [Fact]
        public void InOutSwitchRewritesFileInPlace()
        {
            File.WriteAllText(PathOf("a.js"), "a();b();");
            // The target is the existing input file, so /Y is needed; without it the tool would
            // prompt, as the next test shows.
            Assert.Equal(0, Run(out string output, "/IO:a.js", "/Y"));
            Assert.Equal("a();\nb();\n", ReadOutput("a.js"));
        }

        [Fact]
        public void AsksBeforeOverwritingOutputFile()
        {
            File.WriteAllText(PathOf("in.js"), "a();b();");
            File.WriteAllText(PathOf("out.js"), "old");
            // The answer is read with Console.ReadKey, which throws when standard input is no console.
            Assert.Equal(ExitCode(CrunchResultType.Exception), Run(out string output, "/I:in.js", "/O:out.js"));
            Assert.Contains("Файл out.js уже существует. Перезаписать?", output);
            // The run ends before writing, so the existing content survives.
            Assert.Equal("old", ReadOutput("out.js"));
        }

        [Fact]
        public void PrintsHelpWhenInputOrOutputIsMissing()
        {
            // The help text is loaded from the tool's own resources so that the console output can
            // be compared exactly.
            string help = new ResourceManager("DeCruncher.Properties.Resources", typeof(JSDeCruncher).Assembly).GetString("Help");
            Assert.Contains("/IO:", help);
            Assert.Equal(ExitCode(CrunchResultType.InsufficientParameters), Run(out string output));
            Assert.Equal(help, output);
            // An input file alone is not enough; an output is required too.
            Assert.Equal(ExitCode(CrunchResultType.InsufficientParameters), Run(out output, "/I:in.js"));
            Assert.Equal(help, output);
        }

        [Fact]
        public void ReportsMissingInputAndUndefinedType()
        {
            Assert.Equal(ExitCode(CrunchResultType.InFileNotFound), Run(out string output, "/I:missing.js", "/O:out.js"));
            File.WriteAllText(PathOf("in.txt"), "a();");
            // Without /T, an unrecognized extension gives no type, and nothing is written.
            Assert.Equal(ExitCode(CrunchResultType.CrunchTypeUndefined), Run(out output, "/I:in.txt", "/O:out.txt"));
            Assert.False(File.Exists(PathOf("out.txt")));
        }

        [Fact]
        public void DeclinesHtml()
        {
            File.WriteAllText(PathOf("in.html"), "<p>a</p>");
            // HTML still exits with 0 but only prints the message and writes no file.
            Assert.Equal(0, Run(out string output, "/I:in.html", "/O:out.html"));
            Assert.Contains("This method is not implemented", output);
            Assert.False(File.Exists(PathOf("out.html")));
        }
    }
}
