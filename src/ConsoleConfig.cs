/*
 * Reads named options from the command-line arguments and, failing that, from an optional JSON
 * file of string pairs. An option is a token equal to the prefix plus the name, for example
 * "-out", and its value is the following tokens up to the next one that starts with the prefix,
 * joined by spaces. The typed getters all go through GetArgument, which gives the default only
 * when the name is absent and otherwise passes the found string, which may be null, to a parser.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

using TELTATRO.CoreKit;

using Newtonsoft.Json;

namespace TELTATRO.ConsoleKit
{
    /// <summary>
    /// Holds the raw arguments and the optional file values that the lookups read on each call.
    /// </summary>
    public class ConsoleConfig
    {
        public string CommandLineArgumentPrefix { get; private set; }

        public string[] Arguments { get; private set; }

        public Dictionary<string, string> ConfigFile { get; private set; }

        public ConsoleConfig(string[] arguments, string configFileArgument = "config", string commandLineArgumentPrefix = "-")
        {
            Arguments = arguments;
            CommandLineArgumentPrefix = commandLineArgumentPrefix;

            // Command line arguments take precedence over config file
            string configFilePath = GetStringArgument(configFileArgument, null);
            // Only a named config file is read; without that option ConfigFile stays null and
            // lookups use the command line alone.
            if (configFilePath != null)
            {
                ConfigFile = GetConfigValues(configFilePath);
            }
        }

        /// <summary>
        /// Takes ready-made file values, so no file is read.
        /// </summary>
        public ConsoleConfig(string[] arguments, Dictionary<string, string> configFile, string commandLineArgumentPrefix = "-")
        {
            Arguments = arguments;
            CommandLineArgumentPrefix = commandLineArgumentPrefix;
            ConfigFile = configFile;
        }

        public void CheckStringArgument(string name)
        {
            // Counts a bare flag with no value, or an empty value, as missing.
            if (string.IsNullOrEmpty(GetStringArgument(name, null)))
            {
                throw new System.Exception(LocalizedStrings.Get(3, "Missing console argument: ") + name);
            }
        }

        public bool ContainsArgument(string name)
        {
            string key = CommandLineArgumentPrefix + name;
            // The command line is checked for the exact prefixed token, and the file for the bare
            // name.
            return Array.IndexOf(Arguments, key) > -1 || (ConfigFile?.ContainsKey(name) ?? false);
        }

        public T GetArgument<T>(string name, T defValue, Func<string, T> parseValue)
        {
            if (TryGetArgumentStringValue(name, out string value))
            {
                // A name given with no value reaches the parser as null.
                return parseValue(value);
            }
            return defValue;
        }

        public bool GetBoolArgument(string name, bool defValue)
        {
            return GetArgument(name, defValue, value =>
            {
                // A bare flag reads as true, so "-verbose" is true and "-verbose no" is false; any
                // other text is false.
                return value == null || string.Equals(value, "yes", StringComparison.OrdinalIgnoreCase) || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase) || value == "1";
            });
        }

        public double GetDoubleArgument(string name, double defValue)
        {
            // Invariant culture, so "1.5" parses the same in every locale.
            return GetArgument(name, defValue, value => double.Parse(value, CultureInfo.InvariantCulture));
        }

        public int GetIntArgument(string name, int defValue)
        {
            // Text that is missing or not a number makes the parse throw rather than returning the
            // default.
            return GetArgument(name, defValue, int.Parse);
        }

        public long GetLongArgument(string name, long defValue)
        {
            return GetArgument(name, defValue, long.Parse);
        }

        public string GetStringArgument(string name, string defValue)
        {
            return GetArgument(name, defValue, value => value);
        }

        public StringList GetStringListArgument(string name, StringList defValue, char[] delimiters = null)
        {
            // Splits on commas and spaces unless other delimiters are given.
            return GetArgument(name, defValue, value => new StringList(value, delimiters ?? new char[] { ',', ' ' }, false));
        }

        public Guid GetGuidArgument(string name, Guid defValue)
        {
            // Text that is missing or invalid falls back to the default instead of throwing.
            return GetArgument(name, defValue, value => Guid.TryParse(value, out Guid result) ? result : defValue);
        }

        private bool TryGetArgumentStringValue(string name, out string value)
        {
            string configValue = null;
            // A command-line value wins over a config-file value of the same name.
            if (TryGetStringValueFromCommandLineArguments(name, Arguments, out string cmdLineValue))
            {
                value = cmdLineValue;
                return true;
            }
            else if (ConfigFile?.TryGetValue(name, out configValue) ?? false)
            {
                value = configValue;
                return true;
            }
            value = null;
            return false;
        }

        private bool TryGetStringValueFromCommandLineArguments(string name, string[] arguments, out string value)
        {
            string keyName = CommandLineArgumentPrefix + name;

            for (int index = 0; index < arguments.Length; index++)
            {
                string optionName = arguments[index];

                // Only the first occurrence counts; for "-in a b -out c", the name "in" gives "a
                // b".
                if (keyName == optionName)
                {
                    var values = new List<string>();
                    for (int otherIndex = index + 1; otherIndex < arguments.Length; otherIndex++)
                    {
                        string nextString = arguments[otherIndex];
                        if (nextString.StartsWith(CommandLineArgumentPrefix))
                        {
                            break;
                        }
                        values.Add(nextString);
                    }

                    // Null with true means the flag was present but had no value.
                    value = values.Count > 0 ? string.Join(" ", values) : null;
                    return true;
                }
            }

            value = null;
            return false;
        }

        private Dictionary<string, string> GetConfigValues(string configPath)
        {
            if (File.Exists(configPath))
            {
                // The JSON must be an object of string values; a missing file throws instead of
                // being skipped.
                return JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(configPath));
            }
            throw new System.Exception("Config file missing");
        }
        
    }

    // ----------------------------------------------------------------

    internal abstract class LocalizedStrings : StringManager
    {
        /// <summary>
        /// Static wrappers that look up string id under this class's type through the StringManager
        /// base.
        /// </summary>
        public static string Get(int id, string s)
        {
            return Get(typeof(LocalizedStrings), id, s);
        }
        public static string Get(StringList langs, int id, string s)
        {
            return Get(langs, typeof(LocalizedStrings), id, s);
        }
        public static string GetSL(int id, string s)
        {
            return GetSL(typeof(LocalizedStrings), id, s);
        }
    }
}
