using System;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.ActiveTag
{
    /// <summary>
    /// One timer duration last used, as a key/value pair.
    /// </summary>
    public class SourceLastDurationKeyValuePair
    {
        public string Key { get; set; }
        public TimeSpan Value { get; set; }
    }
}
