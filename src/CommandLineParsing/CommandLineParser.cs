/*
 * Splits an argument array into a command and a name-to-value map: the first token is the command,
 * and later tokens are matched case-insensitively against the supplied definitions.
 */
using System.Collections.Generic;
using System.Linq;

namespace ManicTime.Client.Win.Migrator.CommandLineParsing
{
    public class CommandLineParser
    {
        public static CommandLineParserResult Parse(string[] args, params CommandLineParameter[] commandLineParameters)
        {
            // With no arguments there is no command, so null comes back instead of a result.
            if (args.Length == 0)
                return null;
            
            string command = args[0];
            var parameters = new Dictionary<string, string>();

            for (int i = 1; i < args.Length; i++)
            {
                CommandLineParameter commandLineParameter = commandLineParameters.FirstOrDefault(c => c.Name.Equals(args[i], System.StringComparison.OrdinalIgnoreCase));
                
                if (commandLineParameter == null)
                    continue;

                string value = null;
                if (commandLineParameter.HasValue)
                {
                    // The next token is taken as the value whatever it is, so "--data-dir
                    // --profiler" stores "--profiler" as the value.
                    ++i;
                    if (args.Length > i)
                        value = args[i];
                }
                else
                {
                    value = string.Empty;
                }

                // A value-taking switch in last position has no value and is dropped.
                if (value == null)
                    continue;

                // Keys use the definition's spelling and the first occurrence wins: "--DATA-DIR a
                // --data-dir b" gives {"--data-dir": "a"}.
                if (!parameters.ContainsKey(commandLineParameter.Name))
                    parameters.Add(commandLineParameter.Name, value);
            }

            return new CommandLineParserResult(command, parameters);
        }
    }
}
