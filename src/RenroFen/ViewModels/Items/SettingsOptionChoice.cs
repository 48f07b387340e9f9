/*
 * Settings screen entries, from marking direction and language to versions, privacy, account and
 * cable type. With no Undefined member, the default value is MarkingDirection.
 */
namespace RenroFen.ViewModels.Items
{
    public enum SettingsOptionChoice
    {
        MarkingDirection,
        ProductPreferences,
        LabelingTemplate,
        Synchronisation,
        Language,
        DataPackage,
        LegalMentions,
        AppVersion,
        BuildVersion,
        OSVersion,
        DataPrivacy,
        AccountInformations,
        CableType
    }
}
