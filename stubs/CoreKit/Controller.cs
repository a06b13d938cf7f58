// Stand-in for the maker's TELTATRO.CoreKit (no registry serves it): the controller base, the
// console sink that it reports to, and the context that carries both. Only what ConsoleKit calls.
using System.Threading;

namespace TELTATRO.CoreKit
{
    public interface IConsole
    {
        void Log(string pod, LogEntry e);
    }

    // ----------------------------------------------------------------

    public class Controller
    {
        protected ExecContext mExecContext;

        public Controller()
        {
            // The field, not the virtual property: a derived class's setter must not run yet.
            if (this is IConsole console)
            {
                mExecContext = new ExecContext(console);
            }
        }
        // ----------------------------------------------------------------
        public virtual ExecContext ExecContext
        {
            get { return mExecContext; }
            set { mExecContext = value; }
        }
    }

    // ----------------------------------------------------------------

    public class ExecContext
    {
        IConsole mConsole;

        public ExecContext(IConsole console)
        {
            mConsole = console;
        }
        // ----------------------------------------------------------------
        public CancellationToken CancellationToken { get; set; }
        // ----------------------------------------------------------------
        public void LogException(string format, params object[] args)
        {
            mConsole.Log("error", new LogEntry(string.Format(format, args), 0));
        }
    }
}
