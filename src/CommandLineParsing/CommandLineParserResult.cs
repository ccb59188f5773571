/*
 * Holds a parse outcome: the leading command token and the map of matched switch names to values,
 * where empty strings mark flags.
 */
using System.Collections.Generic;

namespace ManicTime.Client.Win.Migrator.CommandLineParsing
{
    public class CommandLineParserResult
    {
        private readonly string m_Command;
        private readonly IReadOnlyDictionary<string, string> m_Parameters;

        public string Command { get { return m_Command; } }
        /// <summary>
        /// Keys are the definitions' exact Name strings, so look entries up with those.
        /// </summary>
        public IReadOnlyDictionary<string, string> Parameters { get { return m_Parameters; } }

        public CommandLineParserResult(string command, IReadOnlyDictionary<string, string> parameters)
        {
            m_Command = command;
            m_Parameters = parameters;
        }
    }
}
