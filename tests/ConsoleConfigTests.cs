/*
 * Checks that ConsoleConfig takes options as -name value pairs from the command line and from the
 * JSON file named by -config, reads them back by type, and falls back to the given default when an
 * option is absent or doesn't parse. Where both sources name an option, the command line wins.
 */
using System;
using System.Globalization;
using System.IO;
using Xunit;

namespace TELTATRO.ConsoleKit.Tests
{
    public class ConsoleConfigTests
    {
        static readonly Guid Id = Guid.NewGuid();

        static string WriteConfig(string json)
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, json);
            return file;
        }
        // ----------------------------------------------------------------
        [Fact]
        public void OptionsAreReadByTypeFromTheCommandLineAndTheConfigFile()
        {
            var config = new ConsoleConfig(new[] { "-config", WriteConfig("{\"count\": \"5\"}"), "-on", "yes", "-big", "9000000000", "-ratio", "1.5", "-name", "x", "-list", "a, b", "-id", Id.ToString() });

            Assert.True(config.GetBoolArgument("on", false));
            Assert.Equal(5, config.GetIntArgument("count", 0));
            // 9000000000 is beyond int range, so it is read as a long.
            Assert.Equal(9000000000L, config.GetLongArgument("big", 0));
            var culture = CultureInfo.CurrentCulture;
            // German culture writes 1,5, so getting 1.5 back shows the number is parsed without
            // the current culture.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal(1.5, config.GetDoubleArgument("ratio", 0));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
            Assert.Equal("x", config.GetStringArgument("name", null));
            // The list splits at commas and drops the space after them.
            Assert.Equal(new[] { "a", "b" }, config.GetStringListArgument("list", null));
            Assert.Equal(Id, config.GetGuidArgument("id", Guid.Empty));
            Assert.Equal(3, config.GetIntArgument("absent", 3));
            Assert.True(config.ContainsArgument("count") && config.ContainsArgument("name") && !config.ContainsArgument("absent"));
            Assert.Equal("Missing console argument: absent", Assert.Throws<Exception>(() => config.CheckStringArgument("absent")).Message);
        }
        // ----------------------------------------------------------------
        [Fact]
        public void CommandLineBeatsConfigFileAndMalformedValuesFallBack()
        {
            string file = WriteConfig("{\"name\": \"file\", \"flag\": \"no\"}");
            // The two words after -name join with a space, -flag with no value before the next
            // option reads as true over the file's "no", and the malformed id gives the default.
            var config = new ConsoleConfig(new[] { "-config", file, "-name", "two", "words", "-flag", "-id", "nonsense" });

            Assert.Equal("two words", config.GetStringArgument("name", null));
            Assert.True(config.GetBoolArgument("flag", false));
            Assert.Equal(Id, config.GetGuidArgument("id", Id));
            Assert.Equal("Config file missing", Assert.Throws<Exception>(() => new ConsoleConfig(new[] { "-config", file + ".missing" })).Message);
        }
    }
}
