/*
 * Declares three enum values numbered 0 to 2, so default(ApproveServerTagsType) is None.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Server
{
    public enum ApproveServerTagsType
    {
        None,
        Warn,
        Strict
    }
}
