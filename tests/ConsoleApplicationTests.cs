/*
 * Checks ConsoleApplication from the outside: small subclasses let each test choose what Run does
 * and see whether Cleanup ran, and the asserts pin return codes, console text, log sinks and the
 * paths and globals a run sets up. The constructor points Console output at a new StringWriter,
 * and xUnit builds a new class instance for each test, so Output holds only the current test's
 * text. One test runs a tool inside a hosted ASP.NET application domain through WebSite and
 * compares what it set.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using TELTATRO.CoreKit;
using Xunit;

// Console output, Url, Registry and GlobalVariables are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TELTATRO.ConsoleKit.Tests
{
    /// <summary>
    /// Run gives whatever Body returns, Zero unless a test sets it, and Cleanup only records the
    /// call, so a test can see that Cleanup still runs after Run throws.
    /// </summary>
    public class Tool : ConsoleApplication
    {
        public Func<int> Body = () => ConsoleReturnCodes.Zero;
        public bool CleanedUp;
        public bool Header;

        public override bool ShowVersionHeader => Header;
        protected override int Run() => Body();
        protected override void Cleanup() => CleanedUp = true;
    }

    /// <summary>
    /// A nonzero Code raises a coded exception and a zero Code a plain one; the raise ends Run, so
    /// each run prints one error and the return is never reached.
    /// </summary>
    public class RaisingTool : Tool
    {
        public int Code;

        protected override int Run()
        {
            if (Code != 0)
            {
                RaiseCodedException("no file {0}", Code, "a.txt");
            }
            RaiseException("bad {0} of {1}", 1, 2);
            return 0;
        }
    }

    /// <summary>
    /// LogLine and TraceLine end their text with a line break while Log and Trace don't; the two
    /// trace calls write only when the tool is verbose.
    /// </summary>
    public class WritingTool : Tool
    {
        protected override int Run()
        {
            LogLine("line {0}", 1);
            Log("log {0}", 2);
            TraceLine("trace {0}", 3);
            Trace("more");
            return 0;
        }
    }

    /// <summary>
    /// The tool is its own product configuration, so its ProductTitle becomes the full program
    /// title; Company and RegistryRoot name the folders and registry keys that the run builds, such
    /// as appData/Acme/Counter.
    /// </summary>
    public class AcmeTool : Tool, IProductConfiguration
    {
        public AcmeTool()
        {
            ProductConfiguration = this;
        }
        public override string Company => "Acme";
        public override string RegistryRoot => "Counter";
        public string ProductTitle => "Acme Counter 2";
    }

    // The object that runs a tool inside Mono's ASP.NET host, and hands back what it set.
    public class WebSite : MarshalByRefObject
    {
        /// <summary>
        /// Runs in the hosted application domain, so the console and HttpContext it sets stay
        /// there; the page request built here gives the tool a current HttpContext, under which it
        /// takes web paths. Results come back as strings, which cross the domain boundary by value.
        /// </summary>
        public string[] RunTool()
        {
            var output = new StringWriter();
            Console.SetOut(output);
            HttpContext.Current = new HttpContext(new SimpleWorkerRequest("page.aspx", "", new StringWriter()));
            new Tool().Run(new string[0]);
            return new[] { output.ToString(), Url.StartupPath.ToString(), Url.CommonApplicationDataPath.ToString(), Url.UserApplicationDataPath.ToString(), Url.UserDocumentsPath.ToString(), Url.ApplicationTempPath.ToString(), Url.ExecutablePath.ToString(), Registry.Shared.GetType().Name };
        }
    }

    public class ConsoleApplicationTests
    {
        readonly StringWriter mOutput = new StringWriter();

        public ConsoleApplicationTests()
        {
            Console.SetOut(mOutput);
        }

        string Output => mOutput.ToString();

        static string NewFolder() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        // ----------------------------------------------------------------
        [Fact]
        public void RunGivesTheToolsCodeAfterCleanupAndPausesAtEnd()
        {
            var tool = new Tool { Body = () => 7 };

            Assert.Equal(7, tool.Run(new[] { "-pauseAtEnd" }));
            Assert.True(tool.CleanedUp);
            Assert.Equal("PRESS ANY KEY TO CONTINUE:", Output);
        }
        // ----------------------------------------------------------------
        [Fact]
        public void HelpAndZeroArgumentsStopBeforeRunUnderTheVersionHeader()
        {
            var tool = new Tool { Title = "Counter", Header = true, Body = () => throw new Exception("ran") };

            Assert.Equal(ConsoleReturnCodes.ShowHelp, tool.Run(new[] { "-help" }));
            Assert.Matches("^Counter version \\S+ platform " + GlobalVariables.Platform + "\n", Output);
            Assert.EndsWith("\nNo help available for this utility\n", Output);
            tool.ShowHelpOnZeroArguments = true;
            Assert.Equal(ConsoleReturnCodes.ZeroArguments, tool.Run(new string[0]));
            Assert.Equal(ConsoleReturnCodes.Zero, new Tool().Run(new string[0]));
        }
        // ----------------------------------------------------------------
        [Fact]
        public void AnErrorInRunIsReportedToTheAppsSinkAndGivesMinusOne()
        {
            var log = new LogFile();
            var tool = new Tool { LogFile = log, Body = () => throw new InvalidOperationException("boom") };

            // An exception from Run becomes ConsoleErrorCode, and its message, prefixed "Error: ",
            // goes to the console and as one entry into the tool's LogFile.
            Assert.Equal(ConsoleReturnCodes.ConsoleErrorCode, tool.Run(new string[0]));
            Assert.Equal("Error: boom\n", Output);
            Assert.Equal("Error: boom", Assert.Single(log.LogEntries).Message);
            Assert.True(tool.CleanedUp);
        }
        // ----------------------------------------------------------------
        [Fact]
        public void RaisedExceptionsGiveTheirCodeAndFormattedMessage()
        {
            Assert.Equal(ConsoleReturnCodes.InvalidArguments, new RaisingTool { Code = ConsoleReturnCodes.InvalidArguments }.Run(new string[0]));
            Assert.Equal(ConsoleReturnCodes.ConsoleErrorCode, new RaisingTool().Run(new string[0]));
            // The format arguments are applied, so "no file {0}" with "a.txt" prints "no file
            // a.txt"; a coded raise gives its code and a plain one ConsoleErrorCode.
            Assert.Equal("Error: no file a.txt\nError: bad 1 of 2\n", Output);
        }
        // ----------------------------------------------------------------
        [Fact]
        public void InitSetsUpTheEnvironmentUnderCompanyAndRegistryRoot()
        {
            // These globals start at values the run must replace, so each assert below proves the
            // run set it: no title, no proxy and TLS 1.1 alone.
            GlobalVariables.ProgramTitle = null;
            WebRequest.DefaultWebProxy = null;
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls11;
            string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            string appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string commonData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

            Assert.Equal(0, new AcmeTool().Run(new[] { "-reportmemory" }));

            Assert.Equal(baseDirectory, Url.StartupPath.ToString());
            Assert.Equal(baseDirectory, Url.CodeBaseFolder.ToString());
            Assert.Equal(Path.Combine(baseDirectory, AppDomain.CurrentDomain.SetupInformation.ApplicationName ?? AppDomain.CurrentDomain.FriendlyName), Url.ExecutablePath.ToString());
            // Company and RegistryRoot nest under the per-user and the common data folders, as
            // appData/Acme/Counter, while the company temp folder stops at Acme.
            Assert.Equal(Path.Combine(appData, "Acme", "Counter"), Url.UserApplicationDataPath.ToString());
            Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.Personal), Url.UserDocumentsPath.ToString());
            Assert.Equal(Path.Combine(commonData, "Acme", "Counter"), Url.CommonApplicationDataPath.ToString());
            Assert.Equal(Path.Combine(Path.GetTempPath(), "Acme"), Url.CompanyTempPath.ToString());
            Assert.Equal(Path.Combine(Path.GetTempPath(), "Acme", "Counter"), Url.ApplicationTempPath.ToString());
            Assert.Equal(new[] { "CurrentUser", "Software", "Acme", "Counter" }, Registry.Shared.Path);
            // No Title is set, so ProgramTitle takes the fallback "unknown utility", while the
            // full-version title comes from ProductTitle.
            Assert.Equal("unknown utility", GlobalVariables.ProgramTitle);
            Assert.Equal("Acme Counter 2", GlobalVariables.ProgramTitleFullVersion);
            Assert.Equal("Acme", GlobalVariables.Company);
            Assert.True(GlobalVariables.ReportMemory);
            Assert.True(ServicePointManager.SecurityProtocol.HasFlag(SecurityProtocolType.Tls12));
            Assert.Same(CredentialCache.DefaultCredentials, WebRequest.DefaultWebProxy.Credentials);
        }
        // ----------------------------------------------------------------
        [Fact]
        public void LogAlwaysWritesAndTraceOnlyWhenVerbose()
        {
            var tool = new WritingTool { Verbose = true };

            tool.Run(new string[0]);
            // Verbose set on the object shows the trace text; no line break is added after Log or
            // Trace.
            Assert.Equal("line 1\nlog 2trace 3\nmore", Output);
            mOutput.GetStringBuilder().Clear();
            // "-verbose no" on the command line turns tracing off for this run although the
            // property was set true.
            tool.Run(new[] { "-verbose", "no" });
            Assert.Equal("line 1\nlog 2", Output);
        }
        // ----------------------------------------------------------------
        [Fact]
        public void LogFileCollectsMessagesAndErrorEntries()
        {
            var log = new LogFile();
            var tool = new Tool { LogFile = log };

            tool.Log("info", "plain\n");
            tool.Log("error", new LogEntry("bad", 1));
            tool.WriteEntriesToConsole = false;
            tool.Log("info", "quiet\n");
            Assert.Equal("plain\nbad\n", Output);
            // Messages gathers the text of every pod, an entry's message followed by a line break,
            // while only the error entry goes to LogEntries.
            Assert.Equal("plain\nbad\nquiet\n", log.Messages);
            Assert.Equal("bad", Assert.Single(log.LogEntries).Message);
            tool.ClearLog("error");
            Assert.Empty(log.LogEntries);
        }
        // ----------------------------------------------------------------
        [Fact]
        public void PodsChooseTheEntryListAndTheIndentRunsOn()
        {
            var log = new LogFile();
            var tool = new Tool { LogFile = log };

            // The pod's part before the dot chooses the list, in any letter case: Error.parse
            // gives an error entry, WARNING.x a warning; a string logged to the error pod still
            // becomes an entry, with its line break kept.
            tool.Log("Error.parse", "e\n");
            tool.IndentLog(null, 2);
            tool.Log("WARNING.x", new LogEntry("w", 2));
            tool.IndentLog(null, 2);
            tool.Log("info", "i\nj\n");
            // The indent adds up, 2 plus 2 gives 4 spaces on each line of "i\nj\n", and -4 brings
            // it back to none for "n".
            tool.IndentLog(null, -4);
            tool.Log(null, "n\n");
            Assert.Equal("e\n", Assert.Single(log.LogEntries).Message);
            Assert.Equal("w", Assert.Single(log.Warnings).Message);
            Assert.Equal("e\n  w\n    i\n    j\nn\n", log.Messages);
        }
        // ----------------------------------------------------------------
        static Tool AppendingTool(string folder)
        {
            var root = new Url(folder, UrlParseOptions.None, UriKind.Absolute);
            // AppendLogBaseUrl is the folder that entry file paths in the appended logs are made
            // relative to.
            return new Tool { AppendToLogFile = true, AppendLogBaseUrl = root, MessagesLog = root.AddFile("messages.log"), ErrorsLog = root.AddFile("errors.log"), WarningsLog = root.AddFile("warnings.log") };
        }
        // ----------------------------------------------------------------
        [Fact]
        public void AppendingSinkWritesMessagesAndEntriesToFiles()
        {
            string folder = NewFolder();
            var tool = AppendingTool(folder);

            tool.Log("error", new LogEntry("a < b", 7) { File = Path.Combine(folder, "src", "a&b.cs"), LineIndex = 3, CharIndex = 4, Subsystem = "<parser>", Target = "\"lib\"", LongMessage = "x & y" });
            tool.Log("warning", "w");
            Assert.Equal("a < b\nw", File.ReadAllText(Path.Combine(folder, "messages.log")));
            // An error entry is appended as a LogEntry element with its fields HTML-encoded, its
            // file relative to the base folder with forward slashes, and LongMessage as the
            // element's text.
            Assert.Equal("<LogEntry File=\"src/a&amp;b.cs\" Message=\"a &lt; b\" LineIndex=\"3\" CharIndex=\"4\" Subsystem=\"&lt;parser&gt;\" Target=\"&quot;lib&quot;\" ErrorID=\"7\" >x &amp; y</LogEntry>", File.ReadAllText(Path.Combine(folder, "errors.log")));
            Assert.Equal("<LogEntry File=\"\" Message=\"w\" LineIndex=\"0\" CharIndex=\"0\" Subsystem=\"\" Target=\"\" ErrorID=\"101\" ></LogEntry>", File.ReadAllText(Path.Combine(folder, "warnings.log")));
        }
        // ----------------------------------------------------------------
        [Fact]
        public void AppendedEntryFileIsRelativeToTheTargetBaseWhenSet()
        {
            string folder = NewFolder();
            var tool = AppendingTool(folder);
            // A target base takes the place of the log base for entry files, so folder/src/a.cs is
            // written as a.cs.
            tool.AppendLogTargetBaseUrl = new Url(Path.Combine(folder, "src"), UrlParseOptions.None, UriKind.Absolute);

            tool.Log("error", new LogEntry("x", 1) { File = Path.Combine(folder, "src", "a.cs") });
            Assert.StartsWith("<LogEntry File=\"a.cs\" ", File.ReadAllText(Path.Combine(folder, "errors.log")));
        }
        // ----------------------------------------------------------------
        [Fact]
        public void WebHostedToolPointsItsPathsAtTheBinFolder()
        {
            string site = NewFolder();
            string bin = Directory.CreateDirectory(Path.Combine(site, "bin")).FullName;
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
            {
                File.Copy(file, Path.Combine(bin, Path.GetFileName(file)));
            }

            var host = (WebSite)ApplicationHost.CreateApplicationHost(typeof(WebSite), "/", site);
            // Under the web host the tool prints "Initializing Web App Paths", points its startup
            // and data folders at bin, its temp folder at bin/Temp and its executable path at the
            // requested page, and uses a read-only registry.
            Assert.Equal(new[] { "Initializing Web App Paths\n", bin, bin, bin, bin, Path.Combine(bin, "Temp"), Path.Combine(site, "page.aspx"), "ReadOnlyRegistry" }, host.RunTool());
        }
        // ----------------------------------------------------------------
        [Fact]
        public void ExecContextLogsThroughTheAppAndFollowsInitExecContext()
        {
            var log = new LogFile();
            var tool = new Tool { LogFile = log };
            var token = new CancellationTokenSource().Token;

            Assert.Same(tool.ExecContext, tool.FileSystem.ExecContext);
            tool.ExecContext.LogException("first {0}", 1);
            tool.InitExecContext(token);
            tool.ExecContext.LogException("second");
            // After InitExecContext the FileSystem still shares the tool's context, which now
            // carries the token; exceptions logged through the context before and after both
            // arrive, in order, as LogFile entries.
            Assert.Same(tool.ExecContext, tool.FileSystem.ExecContext);
            Assert.Equal(token, tool.ExecContext.CancellationToken);
            Assert.Equal(new[] { "first 1", "second" }, log.LogEntries.Select(e => e.Message));
        }
    }
}
