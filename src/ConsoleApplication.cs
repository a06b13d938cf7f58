/*
 * Hosts a command-line utility. Run(args) builds a ConsoleConfig from the arguments, and Init uses
 * it to set up shared paths, the registry and globals. It then runs the overridable Run() body,
 * turns any exception into an exit code, calls Cleanup and may wait for a key. Init returns a
 * non-negative code to stop early, for help or no arguments, or -1 to go on. The argument helpers
 * all read Config, so they work only once Init has created it. The same object is also the
 * IConsole handed to an ExecContext: log text is echoed to the console and then either collected
 * into an ILogFile or appended to the message, warning and error files, while the progress and
 * status members do nothing.
 */
using TELTATRO.CoreKit;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace TELTATRO.ConsoleKit
{
    /// <summary>
    /// Serves both as the application's lifecycle controller and as the console that an ExecContext
    /// reports to.
    /// </summary>
    public class ConsoleApplication : Controller, IConsole
    {
        /// <summary>
        /// Null until Init runs, and every Get*Argument wrapper below dereferences it.
        /// </summary>
        public ConsoleConfig Config { get; private set; }

        /// <summary>
        /// Null-safe, so it returns null rather than throwing if read before Init.
        /// </summary>
        public string[] Arguments => Config?.Arguments;

        /// <summary>
        /// The setter passes the new context on to the file system so both use the same context;
        /// replacing it here, for example from InitExecContext, keeps them in step.
        /// </summary>
        public override ExecContext ExecContext
        {
            get
            {
                return mExecContext;
            }
            set
            {
                mExecContext = value;
                if (m_FileSystem != null)
                {
                    m_FileSystem.ExecContext = mExecContext;
                }
            }
        }
        /// <summary>
        /// Created with the object, so the ExecContext setter and the constructor can always reach
        /// it.
        /// </summary>
        private FileSystem m_FileSystem = new FileSystem();
        public FileSystem FileSystem => m_FileSystem;
        bool m_Verbose = false;
        public bool Verbose
        {
            get { return m_Verbose; }
            set { m_Verbose = value; }
        }

        bool m_ShowHelpOnZeroArguments = false;
        /// <summary>
        /// When true, Init shows help and returns ZeroArguments (1000) for an empty argument array,
        /// before the -help check is made.
        /// </summary>
        public bool ShowHelpOnZeroArguments
        {
            get { return m_ShowHelpOnZeroArguments; }
            set { m_ShowHelpOnZeroArguments = value; }
        }
        /// <summary>
        /// Subclasses override this to print ShowVersion output at the start of Init.
        /// </summary>
        public virtual bool ShowVersionHeader => false;
        string m_Title;
        public string Title
        {
            get { return m_Title; }
            set { m_Title = value; }
        }
        /// <summary>
        /// Together with RegistryRoot, this names the per-user and common data folders, the temp
        /// folders and the registry key path built in Init.
        /// </summary>
        public virtual string Company => "Fabrikam Works";
        public virtual string RegistryRoot => "GenericConsole";
        public IProductConfiguration ProductConfiguration { get; protected set; }

        /// <summary>
        /// When false, Log still records messages and entries but writes nothing to the console.
        /// </summary>
        public bool WriteEntriesToConsole { get; set; } = true;

        public ConsoleApplication()
        {
            // Gives the file system the initial context, since the ExecContext setter has not run
            // yet.
            m_FileSystem.ExecContext = mExecContext;
        }
        // ----------------------------------------------------------------
        protected virtual void PauseAtEnd()
        {
            // Runs only after a normal or failed Run body, not after the early help or no-argument
            // return in Run(args).
            if (GetBoolArgument("pauseAtEnd", false))
            {
                Console.Write(LocalizedStrings.Get(1, "PRESS ANY KEY TO CONTINUE:"));
                Console.ReadKey(true);
            }
        }
        // ----------------------------------------------------------------
        protected int Init(string[] args)
        {
            // Must come first: every GetBoolArgument call below reads Config.
            Config = new ConsoleConfig(args);

            NetworkHelpers.SetDefaultSecurityProtocol();

            if (GetBoolArgument("minimize", false))
            {
                // Minimizes the process's main console window through the native ShowWindow call
                // declared below.
                ShowWindow(Process.GetCurrentProcess().MainWindowHandle, SW_MINIMIZE);
            }
            string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            string appExeName = AppDomain.CurrentDomain.SetupInformation.ApplicationName ?? AppDomain.CurrentDomain.FriendlyName;
            // Startup, code-base and executable paths all come from the AppDomain base directory;
            // the executable is that folder plus the application or friendly name.
            Url.StartupPath = new Url(baseDirectory, UrlParseOptions.None, UriKind.Absolute);
            InitializeCodeBaseFolder(baseDirectory);
            Url.ExecutablePath = Url.StartupPath.AddFile(appExeName).ToUrl();

            // Per-user data lives under ApplicationData\Company\RegistryRoot, and common data
            // under CommonApplicationData with the same two folders.
            Url appDataPath = new Url(System.Environment.SpecialFolder.ApplicationData);
            appDataPath.AppendFolder(Company);
            appDataPath.AppendFolder(RegistryRoot);
            Url.UserApplicationDataPath = appDataPath;
            Url.UserDocumentsPath = new Url(System.Environment.SpecialFolder.Personal);

            Url commonDataPath = new Url(System.Environment.SpecialFolder.CommonApplicationData);
            commonDataPath.AppendFolder(Company);
            commonDataPath.AppendFolder(RegistryRoot);
            Url.CommonApplicationDataPath = commonDataPath;

            // Both temp paths hang off Url.UserTempPath, one with just the company folder and one
            // with the RegistryRoot folder added.
            Url.CompanyTempPath = Url.UserTempPath.AddFolder(Company);
            Url.ApplicationTempPath = Url.UserTempPath.AddFolder(Company).AddFolder(RegistryRoot);

            // Builds the registry key CurrentUser\Software\Company\RegistryRoot as a writable
            // shared registry.
            PropertyPath registryPath = new PropertyPath();
            registryPath.Add("CurrentUser");
            registryPath.Add("Software");
            registryPath.Add(Company);
            registryPath.Add(RegistryRoot);
            Registry.Shared = new Registry(registryPath);
            // Called after the desktop paths and registry are set, so that under a web request it
            // can overwrite them.
            InitializeWebUrlPaths();

            // Title gets a localized default here, before ShowVersion and GlobalVariables use it.
            if (Title == null)
            {
                Title = LocalizedStrings.Get(2, "unknown utility");
            }

            if (ShowVersionHeader)
            {
                ShowVersion();
            }
            // An empty argument list is checked before -help, so with both flags on it returns
            // 1000 rather than 1001.
            if (args.Length == 0 && ShowHelpOnZeroArguments)
            {
                ShowHelp();
                return ConsoleReturnCodes.ZeroArguments;
            }
            if (GetBoolArgument("help", false))
            {
                ShowHelp();
                return ConsoleReturnCodes.ShowHelp;
            }

            GlobalVariables.ProgramTitle = Title;
            // Falls back to the plain title when there is no product configuration or it has no
            // title.
            GlobalVariables.ProgramTitleFullVersion = ProductConfiguration?.ProductTitle ?? GlobalVariables.ProgramTitle;
            GlobalVariables.Company = Company;
            GlobalVariables.ReportMemory = GetBoolArgument("reportmemory", false);

            // The current value is the default, so a Verbose set in code stays in force unless
            // -verbose is given.
            m_Verbose = GetBoolArgument("verbose", m_Verbose);

            XmlKit.WebProxyHelper.Init();

            // Ctrl+C or Ctrl+Break goes to CancelButtonPressed, which subclasses override.
            Console.CancelKeyPress += OnCancelButtonPressed;

            // -1 is the "continue" signal; Run(args) treats any value of 0 or more as a final exit
            // code.
            return -1;
        }
        // ----------------------------------------------------------------
        public virtual int Run(string[] args)
        {
            // Init's help or no-argument codes return straight away, without Cleanup or
            // PauseAtEnd.
            int code = Init(args);

            if (code >= 0)
            {
                return code;
            }

            try
            {
                code = Run();
            }
            catch (System.Exception ex)
            {
                // Any exception from the body becomes an exit code instead of leaving Run(args).
                code = HandleException(ex);
            }
            finally
            {
                // Runs whether the body returned or threw, and before the optional key pause.
                Cleanup();
            }

            PauseAtEnd();

            return code;
        }
        // ----------------------------------------------------------------
        protected int HandleException(System.Exception ex)
        {
            // Calls the single-string ReportException overload, which logs through ExecContext.
            ReportException(ex.Message);

            // Reads the code stored by RaiseCodedException; the unboxing cast expects an int in
            // that Data slot.
            object codeObject = ex.Data.Contains("ConsoleErrorCode") ? ex.Data["ConsoleErrorCode"] : null;
            if (codeObject != null)
            {
                return (int)codeObject;
            }

            return ConsoleReturnCodes.ConsoleErrorCode;
        }
        // ----------------------------------------------------------------
        protected virtual void Cleanup()
        {
        }
        // ----------------------------------------------------------------
        protected virtual int Run()
        {
            // Subclasses put their work here; the base body succeeds with 0.
            return ConsoleReturnCodes.Zero;
        }
        // ----------------------------------------------------------------
        protected virtual void InitializeWebUrlPaths()
        {
            // Does nothing outside an ASP.NET request, which is the usual case for a console run.
            var context = System.Web.HttpContext.Current;
            if (context == null)
            {
                return;
            }

            LogLine(LocalizedStrings.Get(7, "Initializing Web App Paths"));

            // Under a web request, the startup, data and document paths all point at the site's
            // bin folder, with Temp beneath it.
            var contextUrl = new Url(context.Request.PhysicalApplicationPath, UrlParseOptions.None, UriKind.RelativeOrAbsolute).AddFolder("bin");
            Url.ExecutablePath = new Url(context.Request.PhysicalPath, UrlParseOptions.None, UriKind.RelativeOrAbsolute);
            Url.StartupPath = contextUrl;
            Url.CommonApplicationDataPath = contextUrl;
            Url.ApplicationTempPath = contextUrl.AddFolder(@"Temp");
            Url.UserApplicationDataPath = contextUrl;
            Url.UserDocumentsPath = contextUrl;

            try
            {
                PropertyPath registryPath = new PropertyPath();
                registryPath.Add("CurrentUser");
                registryPath.Add("Software");
                registryPath.Add(Company);
                registryPath.Add(RegistryRoot);
                // The read-only registry replaces the writable one Init just created.
                Registry.Shared = new ReadOnlyRegistry(registryPath);
            }
            catch (System.Exception)
            {
                // this error occurs on websites that have partial trust (i.e. intranet deployments)
                // Because we are only reading values on the webserver, this error is acceptable.
            }
        }
        // ----------------------------------------------------------------
        protected virtual void InitializeCodeBaseFolder(string baseDirectory)
        {
            // Overridable so subclasses can point the code base somewhere other than the base
            // directory.
            Url.CodeBaseFolder = new Url(baseDirectory, UrlParseOptions.None, UriKind.Absolute);
        }
        // ----------------------------------------------------------------
        protected virtual Assembly GetVersionInfoAssembly()
        {
            // Falls back to the executing assembly when there is no entry assembly, for example
            // under some hosts.
            return Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
        }
        // ----------------------------------------------------------------
        protected virtual void ShowVersion()
        {
            var info = FileVersionInfo.GetVersionInfo(GetVersionInfoAssembly().Location);
            // Title wins if not blank, then the file's product name, then its internal name.
            string title = !string.IsNullOrWhiteSpace(Title) ? Title : !string.IsNullOrWhiteSpace(info.ProductName) ? info.ProductName : info.InternalName;
            LogLine(string.Format(LocalizedStrings.Get(8, "{0} version {1} platform {2}"), title, info.FileVersion, GlobalVariables.Platform));
            if (!string.IsNullOrWhiteSpace(info.LegalCopyright))
            {
                LogLine(info.LegalCopyright);
            }
            // Writing NewLine through WriteLine gives a blank line after the header.
            LogLine(System.Environment.NewLine);
        }
        // ----------------------------------------------------------------
        private void OnCancelButtonPressed(object sender, ConsoleCancelEventArgs cancelArgs)
        {
            // Forwards only; the event's Cancel flag is left as it is.
            CancelButtonPressed();
        }
        // ----------------------------------------------------------------
        protected virtual void CancelButtonPressed()
        {
        }
        // ----------------------------------------------------------------
        protected void CheckStringArgument(string name)
        {
            Config.CheckStringArgument(name);
        }
        // ----------------------------------------------------------------
        protected bool GetBoolArgument(string name, bool defValue)
        {
            // These wrappers read through Config, so each throws if called before Init has set it.
            return Config.GetBoolArgument(name, defValue);
        }
        // ----------------------------------------------------------------
        protected double GetDoubleArgument(string name, double defValue)
        {
            return Config.GetDoubleArgument(name, defValue);
        }
        // ----------------------------------------------------------------
        protected int GetIntArgument(string name, int defValue)
        {
            return Config.GetIntArgument(name, defValue);
        }
        // ----------------------------------------------------------------
        protected long GetLongArgument(string name, long defValue)
        {
            return Config.GetLongArgument(name, defValue);
        }
        // ----------------------------------------------------------------
        protected string GetStringArgument(string name, string defValue)
        {
            return Config.GetStringArgument(name, defValue);
        }
        // ----------------------------------------------------------------
        protected StringList GetStringListArgument(string name, StringList defValue, char[] delimiters = null)
        {
            return Config.GetStringListArgument(name, defValue, delimiters);
        }
        // ----------------------------------------------------------------
        protected Guid GetGuidArgument(string name, Guid defValue)
        {
            return Config.GetGuidArgument(name, defValue);
        }
        // ----------------------------------------------------------------
        protected bool ContainsArgument(string name)
        {
            return Config.ContainsArgument(name);
        }
        // ----------------------------------------------------------------
        protected virtual void LogLine(string format, params object[] args)
        {
            // Format only when args are given, so LogLine("{x}") prints "{x}" as it stands instead
            // of failing in string.Format.
            string msg = format;
            if (args != null && args.Length > 0)
            {
                msg = string.Format(format, args);
            }
            WriteLine(msg);
        }
        // ----------------------------------------------------------------
        protected virtual void Log(string format, params object[] args)
        {
            string msg = format;
            if (args != null && args.Length > 0)
            {
                msg = string.Format(format, args);
            }
            Write(msg);
        }
        // ----------------------------------------------------------------
        protected virtual void RaiseException(string format, params object[] args)
        {
            // As in LogLine, format text with no args is used literally, braces included.
            if (args == null || args.Length == 0)
            {
                throw new System.Exception(format);
            }
            throw new System.Exception(string.Format(format, args));
        }
        // ----------------------------------------------------------------
        protected virtual void RaiseCodedException(string format, int errorCode, params object[] args)
        {
            // Builds the message like RaiseException, then stores errorCode in Data, where
            // HandleException reads it back as the exit code.
            string msg = null;
            if (args == null || args.Length == 0)
            {
                msg = format;
            }
            else
            {
                msg = string.Format(format, args);
            }
            System.Exception ex = new System.Exception(msg);
            ex.Data["ConsoleErrorCode"] = errorCode;
            throw ex;
        }
        // ----------------------------------------------------------------
        protected virtual void ReportException(string format, params object[] args)
        {
            // With no args this passes the text straight to the single-string overload, so braces
            // in it are never formatted.
            if (args == null || args.Length == 0)
            {
                ReportException(format);
                return;
            }
            string msg = string.Format(format, args);
            ReportException(msg);
        }
        // ----------------------------------------------------------------
        protected virtual void ReportException(string msg)
        {
            // Wraps the message in the localized "Error: {0}" text and logs it through the current
            // ExecContext.
            ExecContext.LogException(LocalizedStrings.Get(4, "Error: {0}"), msg);
        }
        // ----------------------------------------------------------------
        protected virtual void TraceLine(string format, params object[] args)
        {
            // Both trace methods print only when Verbose is set, which Init can switch on with
            // -verbose.
            if (!Verbose)
            {
                return;
            }
            if (args == null || args.Length == 0)
            {
                WriteLine(format);
                return;
            }
            string msg = string.Format(format, args);
            WriteLine(msg);
        }
        // ----------------------------------------------------------------
        protected virtual void Trace(string format, params object[] args)
        {
            if (!Verbose)
            {
                return;
            }
            if (args == null || args.Length == 0)
            {
                Write(format);
                return;
            }
            string msg = string.Format(format, args);
            Write(msg);
        }
        // ----------------------------------------------------------------
        private void Write(object value)
        {
            // All console text from LogLine, Log, TraceLine and Trace goes through these two
            // helpers.
            Console.Write(value);
        }
        // ----------------------------------------------------------------
        private void WriteLine(object value)
        {
            Console.WriteLine(value);
        }
        // ----------------------------------------------------------------
        protected virtual void ShowHelp()
        {
            // Default help text; Init calls this for -help and, if enabled, for an empty argument
            // list.
            Console.WriteLine(LocalizedStrings.Get(5, "No help available for this utility"));
        }

        // ----------------------------------------------------------------

        const int SW_MINIMIZE = 6;
        /// <summary>
        /// Win32 show-window commands for ShowWindow; only SW_MINIMIZE is used, by the -minimize
        /// switch.
        /// </summary>
        const int SW_MAXIMIZE = 3;
        const int SW_RESTORE = 9;

        /// <summary>
        /// Native call, so -minimize works only where user32.dll exists.
        /// </summary>
        [DllImport("user32.dll")]
        static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        // ================================================================

        int mIndentLog;
        /// <summary>
        /// When set, and AppendToLogFile is off, it receives the accumulated message text and the
        /// error and warning entries.
        /// </summary>
        ILogFile mLogFile;
        /// <summary>
        /// Keeps every message logged so far, so the whole text can be given to the log file again
        /// after each append.
        /// </summary>
        StringBuilder mMessages = new StringBuilder();
        public ILogFile LogFile { get => mLogFile; set => mLogFile = value; }
        /// <summary>
        /// Fixed answers that stand in for window state, since a console has no window to dispose
        /// or create.
        /// </summary>
        public bool IsDisposed => false;
        public bool IsHandleCreated => true;
        public object Win32RefWindow => null;
        public bool EnableTaskbarProgress { get; set; }
        /// <summary>
        /// Switches logging from the in-memory ILogFile to appending text to the MessagesLog,
        /// ErrorsLog and WarningsLog files.
        /// </summary>
        public bool AppendToLogFile { get; set; }

        /// <summary>
        /// Target files for appended messages, errors and warnings, used only when AppendToLogFile
        /// is set.
        /// </summary>
        public IUrl MessagesLog { get; set; }
        public IUrl ErrorsLog { get; set; }
        public IUrl WarningsLog { get; set; }

        /// <summary>
        /// Base locations used to make an entry's file path relative in GetAppendedEntry; the
        /// target base wins over the plain base.
        /// </summary>
        public IUrl AppendLogFile { get; set; }
        public IUrl AppendLogBaseUrl { get; set; }
        public IUrl AppendLogTargetBaseUrl { get; set; }

        /// <summary>
        /// Goes through the ExecContext setter, so the file system gets the new context too.
        /// </summary>
        public virtual void InitExecContext(CancellationToken cancellationToken)
        {
            ExecContext = new ExecContext(this)
            {
                CancellationToken = cancellationToken
            };
        }

        /// <summary>
        /// A console run never reports itself aborted through this member.
        /// </summary>
        public bool CheckAborted()
        {
            return false;
        }

        /// <summary>
        /// Ignores pod and clears only the error entries; warnings and accumulated messages stay.
        /// </summary>
        public void ClearLog(string pod)
        {
            if (mLogFile != null && mLogFile.LogEntries != null)
            {
                mLogFile.LogEntries.Clear();
            }
        }

        /// <summary>
        /// Progress and status members are empty, because a console shows neither bars nor status
        /// lines.
        /// </summary>
        public void IncProgress(int d)
        {
        }

        public void IncProgress2(int d)
        {
        }

        public void IncProgressOverall(int d)
        {
        }

        /// <summary>
        /// dx can be negative to undo an earlier indent; later messages are indented by the running
        /// total.
        /// </summary>
        public void IndentLog(string pod, int dx)
        {
            mIndentLog += dx;
        }

        /// <summary>
        /// Runs the delegate at once on the calling thread; there is no UI thread to marshal to.
        /// </summary>
        public object Invoke(Delegate d)
        {
            return d.DynamicInvoke();
        }

        public object Invoke(Delegate d, object[] args)
        {
            return d.DynamicInvoke(args);
        }

        public void Log(string pod, LogEntry e)
        {
            string message = e.Message;
            // Makes each entry end with a newline, so "Done" is written as "Done\n" and an empty
            // message becomes "\n".
            if (string.IsNullOrEmpty(message) || message[message.Length - 1] != '\n')
            {
                message = e.Message + '\n';
            }

            if (WriteEntriesToConsole)
            {
                Console.Write(message);
            }

            // The entry is filed by severity before its text joins the message log.
            LogEntry(pod, e);
            LogMessage(message);
        }

        /// <summary>
        /// Unlike the LogEntry overload, this adds no newline, so the caller controls line breaks.
        /// </summary>
        public void Log(string pod, string message)
        {
            if (WriteEntriesToConsole)
            {
                Console.Write(message);
            }

            LogMessage(message);
            // A null pod records the text as a plain message but creates no entry.
            if (pod == null)
            {
                return;
            }
            LogEntry(pod, new LogEntry(message, 101));
        }

        private void LogMessage(string message)
        {
            // In append mode the indented text goes to the MessagesLog file and is not kept in
            // memory.
            if (AppendToLogFile)
            {
                AppendLogMessage(StringHelpers.Indent(message, mIndentLog));
            }
            else if (mLogFile != null)
            {
                // The full text is rebuilt and given to the log file each time, so it always holds
                // everything logged so far.
                mMessages.Append(StringHelpers.Indent(message, mIndentLog));
                mLogFile.Messages = mMessages.ToString();
            }
        }

        /// <summary>
        /// Overridable so subclasses can send appended message text elsewhere.
        /// </summary>
        protected virtual void AppendLogMessage(string message)
        {
            FileSystem.Shared.TryAppendToFile(message, MessagesLog);
        }

        /// <summary>
        /// Severity picked from the pod name; Messages entries are not stored in either log mode.
        /// </summary>
        protected enum LogEntryDestination
        {
            Messages,
            Warning,
            Error
        }

        /// <summary>
        /// A null pod means the caller wants the text logged but no entry filed.
        /// </summary>
        private void LogEntry(string pod, LogEntry e)
        {
            if (pod == null)
            {
                return;
            }

            // Matching is by prefix, ignoring case, so "Errors" or "ERROR.parse" count as errors
            // and "Warnings" as warnings.
            var dest = LogEntryDestination.Messages;
            if (pod.StartsWith("error", StringComparison.OrdinalIgnoreCase))
            {
                dest = LogEntryDestination.Error;
            }
            else if (pod.StartsWith("warning", StringComparison.OrdinalIgnoreCase))
            {
                dest = LogEntryDestination.Warning;
            }

            // Append mode writes a serialized entry to a file; otherwise the entry object goes
            // into the matching ILogFile list.
            if (AppendToLogFile)
            {
                AppendLogEntry(dest, GetAppendedEntry(e));
            }
            else if (mLogFile != null)
            {
                if (dest == LogEntryDestination.Error)
                {
                    mLogFile.LogEntries.Add(e);
                }
                else if (dest == LogEntryDestination.Warning)
                {
                    mLogFile.Warnings.Add(e);
                }
            }
        }

        /// <summary>
        /// Message-level entries fall through both branches and are dropped here.
        /// </summary>
        protected virtual void AppendLogEntry(LogEntryDestination dest, string message)
        {
            if (dest == LogEntryDestination.Error)
            {
                FileSystem.Shared.TryAppendToFile(message, ErrorsLog);
            }
            else if (dest == LogEntryDestination.Warning)
            {
                FileSystem.Shared.TryAppendToFile(message, WarningsLog);
            }
        }

        /// <summary>
        /// Turns an entry into one LogEntry element whose attributes are HTML-encoded and whose
        /// body is the long message.
        /// </summary>
        protected virtual string GetAppendedEntry(LogEntry e)
        {
            var logFileUrl = AppendLogTargetBaseUrl ?? AppendLogBaseUrl;
            // Resolves the entry's file against the base, then makes it relative, so entries point
            // at files relative to the log location.
            IUrl entryFile = new Url(logFileUrl, e.File).ToRelative(logFileUrl);

            // The placeholders are numbered out of order: {7} is the ErrorID attribute and {6} the
            // element body.
            return string.Format("<LogEntry File=\"{0}\" Message=\"{1}\" LineIndex=\"{2}\" CharIndex=\"{3}\" Subsystem=\"{4}\" Target=\"{5}\" ErrorID=\"{7}\" >{6}</LogEntry>",
                StringHelpers.HtmlEncode(Value.GetStringValue(entryFile.ToString())),
                StringHelpers.HtmlEncode(e.Message),
                e.LineIndex,
                e.CharIndex,
                StringHelpers.HtmlEncode(Value.GetStringValue(e.Subsystem)),
                StringHelpers.HtmlEncode(Value.GetStringValue(e.Target)),
                StringHelpers.HtmlEncode(Value.GetStringValue(e.LongMessage)),
                e.ErrorID
            );
        }

        /// <summary>
        /// Status push and pop members are empty for the same reason as the progress members.
        /// </summary>
        public void PopStatus()
        {
        }

        public void PopStatus2()
        {
        }

        public void PopStatusOverall()
        {
        }

        public void PushStatus(string message)
        {
        }

        public void PushStatus2(string message)
        {
        }

        public void PushStatusOverall(string message)
        {
        }

        public void SetProgress(int v, int max)
        {
        }

        public void SetProgress2(int v, int max)
        {
        }

        public void SetProgressOverall(int v, int max)
        {
        }

        public void SetStatus(string message)
        {
        }

        public void SetStatus2(string message)
        {
        }

        public void SetStatusOverall(string message)
        {
        }
    }
}
