using System;
using System.Collections.Generic;
using System.Linq;
using ManicTime.Client.Win.Migrator.CommandLineParsing;

namespace Example
{
    /// <summary>
    /// Parses its own arguments with the option list and prints the command and each option found.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Parse returns null when there are no arguments, so a bare run falls through to the
            // usage line.
            CommandLineParserResult result = CommandLineParser.Parse(args, CommandLineParameters.All);
            if (result == null)
            {
                // Options that take a value are listed with a trailing "<value>" placeholder.
                Console.WriteLine("usage: Example <command> [" + string.Join("] [", CommandLineParameters.All.Select(p => p.HasValue ? p.Name + " <value>" : p.Name)) + "]");
                return 1;
            }

            Console.WriteLine("command: " + result.Command);
            // Keys are canonical option names; flag options arrive with an empty value.
            foreach (KeyValuePair<string, string> parameter in result.Parameters)
            {
                Console.WriteLine(parameter.Key + " = " + parameter.Value);
            }
            return 0;
        }
    }
}
