/*
 * Counts the lines of each file named in the comma-separated -files option and prints "file:
 * count" for each. Main hands the arguments to the inherited Run(string[]), which calls the
 * overridden Run. A file that doesn't exist ends the run with the InvalidArguments code, after the
 * earlier files are printed.
 */
using System.IO;
using System.Linq;
using TELTATRO.ConsoleKit;

namespace LineCount
{
    /// <summary>
    /// Example tool: prints the number of lines of each file given with -files.
    /// </summary>
    public class LineCount : ConsoleApplication
    {
        public LineCount()
        {
            Title = "Line counter";
            // With no arguments the tool shows help and returns ZeroArguments without calling Run.
            ShowHelpOnZeroArguments = true;
        }
        // ----------------------------------------------------------------
        public override bool ShowVersionHeader => true;
        // ----------------------------------------------------------------
        protected override void ShowHelp()
        {
            LogLine("Usage: LineCount -files a.txt,b.txt [-verbose] [-config settings.json]");
        }
        // ----------------------------------------------------------------
        protected override int Run()
        {
            CheckStringArgument("files");
            foreach (string file in GetStringListArgument("files", null))
            {
                TraceLine("reading {0}", file);
                if (!File.Exists(file))
                {
                    RaiseCodedException("File not found: {0}", ConsoleReturnCodes.InvalidArguments, file);
                }
                // ReadLines streams the file, and a final line break adds no empty line, so
                // "a\nb\n" counts 2.
                LogLine("{0}: {1}", file, File.ReadLines(file).Count());
            }
            return ConsoleReturnCodes.Zero;
        }
        // ----------------------------------------------------------------
        public static int Main(string[] args)
        {
            return new LineCount().Run(args);
        }
    }
}
