/*
 * Declares fifteen consecutive enum values starting at zero.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Timesheets
{
    public enum SourceDateRangeType
    {
        /// <summary>
        /// Later members count up by one from here, so Custom is 13 and MaxRange is 14.
        /// </summary>
        Today = 0,
        Week,
        Month,
        Year,
        WeekToDate,
        MonthToDate,
        YearToDate,
        PreviousWeek,
        PreviousMonth,
        PreviousYear,
        Last7Days,
        Last30Days,
        LastYear,
        Custom,
        MaxRange
    }
}
