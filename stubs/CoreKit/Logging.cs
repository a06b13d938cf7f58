// Stand-in for the maker's TELTATRO.CoreKit (no registry serves it): log entries and an in-memory
// log file. Only what ConsoleKit calls.
using System.Collections.Generic;

namespace TELTATRO.CoreKit
{
    public class LogEntry
    {
        public LogEntry(string message, int errorId)
        {
            Message = message;
            ErrorID = errorId;
        }
        // ----------------------------------------------------------------
        public string Message { get; set; }
        public string LongMessage { get; set; }
        public string File { get; set; }
        public int LineIndex { get; set; }
        public int CharIndex { get; set; }
        public string Subsystem { get; set; }
        public string Target { get; set; }
        public int ErrorID { get; set; }
    }

    // ----------------------------------------------------------------

    public interface ILogFile
    {
        List<LogEntry> LogEntries { get; }
        List<LogEntry> Warnings { get; }
        string Messages { get; set; }
    }

    // ----------------------------------------------------------------

    public class LogFile : ILogFile
    {
        public List<LogEntry> LogEntries { get; } = new List<LogEntry>();
        public List<LogEntry> Warnings { get; } = new List<LogEntry>();
        public string Messages { get; set; }
    }
}
