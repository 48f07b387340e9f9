/*
 * Developer options, from runtime version and proxy to data and project structure versions.
 */
namespace RenroFen.ViewModels.Items
{
    public enum DeveloperOption
    {
        MonoVersion,
        TimePeriod,
        Reset,
        ApiEnvironment,
        SystemProxy,
        DataStructureVersion,
        DataTimestamp,
        DataTwoLetterISOLanguageName,
        ProjectStructureVersion,
        WiringAccessoriesFeaturePreference,
    }
}
