/*
 * Base for the formatters: it holds the source text and produces the formatted result lazily, so a
 * subclass's DeCrunch runs the first time Output is read. Instances come from FromFile, which
 * needs a parameterless constructor and fills Input from the file.
 */
using System;
using System.IO;

namespace DeCruncher
{
    public abstract class DeCruncherBase
    {
        private string _input;
        public string Input
        {
            get { return _input; }
            protected set { _input = value; }
        }
        private string _output;

        /// <summary>
        /// The result is recomputed whenever the stored value is null or empty, so an empty result
        /// triggers DeCrunch on every read.
        /// </summary>
        public string Output
        {
            get
            {
                if (string.IsNullOrEmpty(_output))
                {
                    DeCrunchInternal();
                }
                return _output;
            }
            protected set { _output = value; }
        }
        protected DeCruncherBase()
        {

        }
        public DeCruncherBase(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                throw new ArgumentNullException("Input string can't be empty");
            }
            Input = input;
        }
        public static T FromFile<T>(string fileName) where T : DeCruncherBase, new()
        {
            T result = new T();
            using (StreamReader readStream = new StreamReader(fileName, true))
            {
                result.Input = readStream.ReadToEnd();
                return result;
            }
        }
        public abstract string DeCrunch(string code);

        private void DeCrunchInternal()
        {
            string code = Input;
            if (code == null)
                throw new ArgumentNullException("Код отсутствует");
            Output = DeCrunch(code);
        }
    }
}
