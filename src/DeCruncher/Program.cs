/*
 * Console entry point that parses and validates the arguments and formats the input file when they
 * pass. It then ends the process with the numeric CrunchResultType as exit code: 0 on success,
 * negative otherwise.
 */
using System;
using Cruncher;

namespace DeCruncher
{
    class Program
    {
        static void Main(string[] args)
        {
            CrunchResultType result = CrunchResultType.InsufficientParameters;
            // Any exception, including file errors inside WorkProc, is printed and makes the exit
            // code -1.
            try
            {
                CrunchArgs arguments = new CrunchArgs(args);
                result = arguments.Validate;
                if (result == CrunchResultType.Success)
                {
                    WorkProc(arguments);
                }
                else if (result == CrunchResultType.InsufficientParameters)
                    Console.Write(Properties.Resources.Help);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                result = CrunchResultType.Exception;
            }
            Environment.Exit((int)result);
        }

        private static void WorkProc(CrunchArgs args)
        {
            DeCruncherBase decruncher = null;
            // Only JavaScript and CSS have formatters; for Html a message is printed and nothing
            // is written, yet the exit code stays 0 because validation passed.
            switch (args.Type)
            {
                case CrunchType.JavaScript:
                    decruncher = DeCruncherBase.FromFile<JSDeCruncher>(args.InputFile);
                    break;
                case CrunchType.Css:
                    decruncher = DeCruncherBase.FromFile<CssDeCruncher>(args.InputFile);
                    break;
                default:
                    Console.WriteLine("This method is not implemented");
                    return;
            }
            using (System.IO.StreamWriter sw = new System.IO.StreamWriter(args.OutputFile, false))
            {
                sw.Write(decruncher.Output);
            }
            CrunchArgs.ShowStatistics(decruncher.Input.Length, decruncher.Output.Length);
        }
    }
}
