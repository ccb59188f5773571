/*
 * Defines the fixed set of accepted switches as shared static instances; All collects them so a
 * caller can pass the whole set to the parser.
 */
namespace ManicTime.Client.Win.Migrator.CommandLineParsing
{
    public static class CommandLineParameters
    {
        public static readonly CommandLineParameter DataDir = new CommandLineParameter("--data-dir", true);
        public static readonly CommandLineParameter LogsDir = new CommandLineParameter("--logs-dir", true);
        public static readonly CommandLineParameter TempDir = new CommandLineParameter("--temp-dir", true);
        /// <summary>
        /// The only switch that takes no value; when present, the parser records it with an empty
        /// string.
        /// </summary>
        public static readonly CommandLineParameter Profiler = new CommandLineParameter("--profiler", false);
        public static readonly CommandLineParameter Password = new CommandLineParameter("--password", true);
        
        public static readonly CommandLineParameter SourceDatabaseFile = new CommandLineParameter("--source-database-file", true);

        /// <summary>
        /// Static initializers run in declaration order, so if this array moved above the fields it
        /// would hold nulls.
        /// </summary>
        public static readonly CommandLineParameter[] All = new CommandLineParameter[]
        {
            DataDir,
            LogsDir,
            TempDir,
            Profiler,
            Password,
            SourceDatabaseFile
        };
    }
}
