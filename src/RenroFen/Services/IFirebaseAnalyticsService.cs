/*
 * Extends IAnalyticsService with one switch that turns data collection on or off.
 */
namespace RenroFen.Services
{
    public interface IFirebaseAnalyticsService : IAnalyticsService
    {
        void SetIsDataCollectionEnabled(bool isDataCollectionEnabled);
    }
}
