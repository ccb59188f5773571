using ManicTime.Client.Win.Migrator.CommandLineParsing;
using Xunit;

namespace Migrator.Tests
{
    public class CommandLineParserTests
    {
        [Fact]
        public void Parse_TypicalLine_KeysValuesByCanonicalName()
        {
            // The mixed-case "--Data-Dir" is looked up below by its lowercase canonical key.
            string[] args = new string[] { "migrate", "--source-database-file", "old.db", "--Data-Dir", "/tmp/data", "--profiler" };

            CommandLineParserResult result = CommandLineParser.Parse(args, CommandLineParameters.All);

            Assert.Equal("migrate", result.Command);
            // Three options were given; the leading command word is not counted among the
            // parameters.
            Assert.Equal(3, result.Parameters.Count);
            Assert.Equal("old.db", result.Parameters["--source-database-file"]);
            Assert.Equal("/tmp/data", result.Parameters["--data-dir"]);
            // A flag option with no value is stored as an empty string, not null.
            Assert.Equal(string.Empty, result.Parameters["--profiler"]);
        }

        [Fact]
        public void Parse_NoArguments_ReturnsNull()
        {
            Assert.Null(CommandLineParser.Parse(new string[0], CommandLineParameters.All));
        }

        [Fact]
        public void Parse_UnknownArgumentsAndValueOptionGivenLast_AreDropped()
        {
            // Neither "--unknown" nor the stray "x" is kept, and "--temp-dir" is dropped because
            // no argument follows it.
            string[] args = new string[] { "migrate", "--unknown", "x", "--profiler", "--temp-dir" };

            CommandLineParserResult result = CommandLineParser.Parse(args, CommandLineParameters.All);

            Assert.Equal(new string[] { "--profiler" }, result.Parameters.Keys);
        }

        [Fact]
        public void Parse_ValueOption_TakesNextArgumentEvenIfOption()
        {
            // "--profiler" is consumed as the value of "--data-dir", so it is not recorded as a
            // flag.
            string[] args = new string[] { "migrate", "--data-dir", "--profiler" };

            CommandLineParserResult result = CommandLineParser.Parse(args, CommandLineParameters.All);

            Assert.Equal(new string[] { "--data-dir" }, result.Parameters.Keys);
            Assert.Equal("--profiler", result.Parameters["--data-dir"]);
        }

        [Fact]
        public void Parse_RepeatedOption_FirstOccurrenceWins()
        {
            // The repeat differs only in case, so it names the same option and the first value is
            // kept.
            string[] args = new string[] { "migrate", "--logs-dir", "first", "--LOGS-DIR", "second" };

            CommandLineParserResult result = CommandLineParser.Parse(args, CommandLineParameters.All);

            Assert.Equal("first", result.Parameters["--logs-dir"]);
        }
    }
}
