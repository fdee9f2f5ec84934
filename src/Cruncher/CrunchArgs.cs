/*
 * Parses slash-prefixed command-line switches into input and output paths, a crunch type and a
 * yes-to-all flag, and checks them before any work starts. The constructor reads the switches once
 * through GetArgKeyValue and IsArgKeyExists and stores the results in privately set properties.
 * Validate then checks those values in order and returns the first CrunchResultType that applies,
 * which Program uses as the exit code.
 */
using System;

namespace Cruncher
{
    public class CrunchArgs
    {
        private string[] _args;
        public string[] CommandLineArgs
        {
            get { return _args; }
            private set { _args = value; }
        }

        private string _inFile;
        public string InputFile
        {
            get { return _inFile; }
            private set { _inFile = value; }
        }

        private string _outFile;
        public string OutputFile
        {
            get { return _outFile; }
            private set { _outFile = value; }
        }

        private CrunchType _type;
        public CrunchType Type
        {
            get { return _type; }
            private set { _type = value; }
        }

        private bool _yesToAll;
        public bool YesToAll
        {
            get { return _yesToAll; }
            private set { _yesToAll = value; }
        }

        /// <summary>
        /// Checks run in order: missing paths, a missing input file, then an existing output file.
        /// An existing output file prompts on the console and waits for a key unless /Y was given,
        /// and any key other than y or Y refuses. The undefined-type check runs only if everything
        /// else passed, so a missing input file reports InFileNotFound even when the type is also
        /// undefined.
        /// </summary>
        public CrunchResultType Validate
        {
            get
            {
                CrunchResultType result = CrunchResultType.Success;
                if (string.IsNullOrEmpty(InputFile) || string.IsNullOrEmpty(OutputFile))
                    result = CrunchResultType.InsufficientParameters;
                else if (!System.IO.File.Exists(InputFile))
                    result = CrunchResultType.InFileNotFound;
                else if (System.IO.File.Exists(OutputFile) && !YesToAll)
                {
                    Console.WriteLine("Файл {0} уже существует. Перезаписать?", OutputFile);
                    ConsoleKeyInfo answer = Console.ReadKey();
                    Console.WriteLine();
                    if (answer.KeyChar != 'y' && answer.KeyChar != 'Y')
                        result = CrunchResultType.DoNotOverwriteOutFile;
                }
                if (result == CrunchResultType.Success && Type == CrunchType.Undefined)
                    result = CrunchResultType.CrunchTypeUndefined;
                return result;
            }
        }

        public CrunchArgs()
            : this(Environment.GetCommandLineArgs())
        { }
        public CrunchArgs(string[] args)
        {
            CommandLineArgs = args;
            // /IO: names one file used as both input and output, and when present it overrides /I:
            // and /O:.
            string ioFile = GetArgKeyValue("IO");
            if (string.IsNullOrEmpty(ioFile))
            {
                InputFile = GetArgKeyValue("I");
                OutputFile = GetArgKeyValue("O");
            }
            else
            {
                InputFile = ioFile;
                OutputFile = ioFile;
            }
            try
            {
                // A missing /T: means Auto. Otherwise the name is parsed ignoring case, so /T:css
                // gives Css, and an unknown name throws ArgumentException, which the catch below
                // turns into Undefined.
                string typeValue = GetArgKeyValue("T");
                CrunchType type = CrunchType.Undefined;
                if (string.IsNullOrEmpty(typeValue))
                    type = CrunchType.Auto;
                else
                    type = (CrunchType)Enum.Parse(typeof(CrunchType), typeValue, true);
                // Auto is resolved from the input file's lowercased extension, so a.JS becomes
                // JavaScript; any other extension leaves the type Undefined for Validate to
                // report.
                if (type == CrunchType.Auto)
                {
                    switch (System.IO.Path.GetExtension(InputFile).ToLower(System.Globalization.CultureInfo.InvariantCulture))
                    {
                        case ".html":
                        case ".htm":
                            Type = CrunchType.Html;
                            break;
                        case ".css":
                            Type = CrunchType.Css;
                            break;
                        case ".js":
                            Type = CrunchType.JavaScript;
                            break;
                        default:
                            Type = CrunchType.Undefined;
                            break;
                    }
                }
                else
                    Type = type;
            }
            catch (ArgumentException)
            {
                Type = CrunchType.Undefined;
            }
            YesToAll = IsArgKeyExists("Y");
        }

        public static void ShowStatistics(int inLength, int outLength)
        {
            // Percentage saved is computed in integer arithmetic; e.g. 200 in and 150 out gives
            // 100 - 75 = 25. An empty input shows 0.
            Console.WriteLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "I:{0}\r\nO:{1}\r\n%:{2}", inLength, outLength, inLength == 0 ? 0 : 100 - 100 * outLength / inLength));
        }

        public string GetArgKeyValue(string key)
        {
            if (string.IsNullOrEmpty(key))
                throw new ArgumentNullException("key");
            string result = string.Empty;
            key = key.Insert(key.Length, ":").Insert(0, "/");
            foreach (string arg in CommandLineArgs)
            {
                if (arg.StartsWith(key, StringComparison.InvariantCultureIgnoreCase))
                {
                    result = arg.Substring(key.Length);
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Unlike GetArgKeyValue, the whole argument must equal /key ignoring case, so /Y matches
        /// but /Y:1 does not.
        /// </summary>
        public bool IsArgKeyExists(string key)
        {
            if (string.IsNullOrEmpty(key))
                throw new ArgumentNullException("key");
            bool result = false;
            key = key.Insert(0, "/");
            foreach (string arg in CommandLineArgs)
            {
                if (arg.Equals(key, StringComparison.InvariantCultureIgnoreCase))
                {
                    result = true;
                    break;
                }
            }
            return result;
        }
    }
}
