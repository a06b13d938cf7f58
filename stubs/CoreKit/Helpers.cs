// Stand-in for the maker's TELTATRO.CoreKit and TELTATRO.XmlKit (no registry serves them): the
// registry path, the program's globals, strings, and network set-up. Only what ConsoleKit calls.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;

namespace TELTATRO.CoreKit
{
    public class PropertyPath : List<string>
    {
    }

    // ----------------------------------------------------------------

    public class Registry
    {
        public Registry(PropertyPath path)
        {
            Path = path;
        }
        // ----------------------------------------------------------------
        public static Registry Shared { get; set; }

        public PropertyPath Path { get; private set; }
    }

    // ----------------------------------------------------------------

    public class ReadOnlyRegistry : Registry
    {
        public ReadOnlyRegistry(PropertyPath path) : base(path)
        {
        }
    }

    // ----------------------------------------------------------------

    public static class GlobalVariables
    {
        public static string ProgramTitle { get; set; }
        public static string ProgramTitleFullVersion { get; set; }
        public static string Company { get; set; }
        public static bool ReportMemory { get; set; }
        public static string Platform => Environment.Is64BitProcess ? "x64" : "x86";
    }

    // ----------------------------------------------------------------

    public interface IProductConfiguration
    {
        string ProductTitle { get; }
    }

    // ----------------------------------------------------------------

    public static class NetworkHelpers
    {
        public static void SetDefaultSecurityProtocol()
        {
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
        }
    }

    // ----------------------------------------------------------------

    public class StringList : List<string>
    {
        /// <summary>
        /// The value split at the delimiters; a null value gives an empty list.
        /// </summary>
        public StringList(string value, char[] delimiters, bool keepEmptyEntries) : base(value?.Split(delimiters, keepEmptyEntries ? StringSplitOptions.None : StringSplitOptions.RemoveEmptyEntries) ?? new string[0])
        {
        }
    }

    // ----------------------------------------------------------------

    /// <summary>
    /// No string tables ship with the stand-in, so every lookup gives back its default text.
    /// </summary>
    public abstract class StringManager
    {
        public static string Get(Type owner, int id, string s)
        {
            return s;
        }
        // ----------------------------------------------------------------
        public static string Get(StringList langs, Type owner, int id, string s)
        {
            return s;
        }
        // ----------------------------------------------------------------
        public static string GetSL(Type owner, int id, string s)
        {
            return s;
        }
    }

    // ----------------------------------------------------------------

    public static class StringHelpers
    {
        /// <summary>
        /// Each line of the text that holds anything is indented by n spaces.
        /// </summary>
        public static string Indent(string text, int n)
        {
            return n <= 0 ? text : Regex.Replace(text, "^(?=.)", new string(' ', n), RegexOptions.Multiline);
        }
        // ----------------------------------------------------------------
        public static string HtmlEncode(string text)
        {
            return WebUtility.HtmlEncode(text);
        }
    }

    // ----------------------------------------------------------------

    public static class Value
    {
        public static string GetStringValue(object value)
        {
            return value == null ? "" : value.ToString();
        }
    }
}

namespace TELTATRO.XmlKit
{
    public static class WebProxyHelper
    {
        /// <summary>
        /// Web requests go through the system proxy with the user's default credentials.
        /// </summary>
        public static void Init()
        {
            WebRequest.DefaultWebProxy = WebRequest.GetSystemWebProxy();
            WebRequest.DefaultWebProxy.Credentials = CredentialCache.DefaultCredentials;
        }
    }
}
