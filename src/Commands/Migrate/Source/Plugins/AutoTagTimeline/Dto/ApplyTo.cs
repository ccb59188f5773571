/*
 * Declares two enums of three values each, numbered 0 to 2 in declaration order.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.AutoTagTimeline.Dto
{
    public enum ApplyTo
    {
        All,
        Selected,
        NotSelected
    }

    public enum AutoTagType
    {
        Regular,
        Absorb,
        Append
    }
}
