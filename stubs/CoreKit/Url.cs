// Stand-in for the maker's TELTATRO.CoreKit (no registry serves it): file-system paths on
// System.IO.Path, the well-known locations, and appending to files. Only what ConsoleKit calls.
using System;
using System.IO;

namespace TELTATRO.CoreKit
{
    public enum UrlParseOptions
    {
        None
    }

    // ----------------------------------------------------------------

    public interface IUrl
    {
    }

    // ----------------------------------------------------------------

    public class Url : IUrl
    {
        string mPath;

        public Url(string path, UrlParseOptions options, UriKind kind)
        {
            mPath = path;
        }
        // ----------------------------------------------------------------
        public Url(Environment.SpecialFolder folder) : this(Environment.GetFolderPath(folder), UrlParseOptions.None, UriKind.Absolute)
        {
        }
        // ----------------------------------------------------------------
        /// <summary>
        /// The path under baseUrl; a rooted path stays as it is, and a null path gives baseUrl.
        /// </summary>
        public Url(IUrl baseUrl, string path) : this(path == null ? baseUrl.ToString() : Path.Combine(baseUrl.ToString(), path), UrlParseOptions.None, UriKind.RelativeOrAbsolute)
        {
        }
        // ----------------------------------------------------------------
        public static Url StartupPath { get; set; }
        public static Url CodeBaseFolder { get; set; }
        public static Url ExecutablePath { get; set; }
        public static Url UserApplicationDataPath { get; set; }
        public static Url UserDocumentsPath { get; set; }
        public static Url CommonApplicationDataPath { get; set; }
        public static Url CompanyTempPath { get; set; }
        public static Url ApplicationTempPath { get; set; }
        public static Url UserTempPath => new Url(Path.GetTempPath(), UrlParseOptions.None, UriKind.Absolute);
        // ----------------------------------------------------------------
        public void AppendFolder(string name)
        {
            mPath = Path.Combine(mPath, name);
        }
        // ----------------------------------------------------------------
        public Url AddFolder(string name)
        {
            return new Url(this, name);
        }
        // ----------------------------------------------------------------
        public Url AddFile(string name)
        {
            return new Url(this, name);
        }
        // ----------------------------------------------------------------
        public Url ToUrl()
        {
            return this;
        }
        // ----------------------------------------------------------------
        /// <summary>
        /// A path under baseUrl loses that prefix; any other path stays as it is.
        /// </summary>
        public IUrl ToRelative(IUrl baseUrl)
        {
            string root = baseUrl.ToString().TrimEnd('/', '\\') + Path.DirectorySeparatorChar;
            string path = mPath + Path.DirectorySeparatorChar;
            return new Url(path.StartsWith(root) ? path.Substring(root.Length).TrimEnd(Path.DirectorySeparatorChar) : mPath, UrlParseOptions.None, UriKind.Relative);
        }
        // ----------------------------------------------------------------
        public override string ToString()
        {
            return mPath;
        }
    }

    // ----------------------------------------------------------------

    public class FileSystem
    {
        public static FileSystem Shared { get; set; } = new FileSystem();

        public ExecContext ExecContext { get; set; }
        // ----------------------------------------------------------------
        /// <summary>
        /// Appends the text to the file, creating it; false where that can't be done.
        /// </summary>
        public bool TryAppendToFile(string text, IUrl file)
        {
            try
            {
                File.AppendAllText(file.ToString(), text);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
