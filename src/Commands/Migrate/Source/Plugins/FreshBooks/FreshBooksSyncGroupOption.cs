/*
 * Declares one enum of three values, numbered 0 to 2 in order.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.FreshBooks
{
    public enum FreshBooksSyncGroupOption
    {
      DayTagNote,
      DayTagCombinedNotes,
      DayTagWithoutNotes
    }
}
