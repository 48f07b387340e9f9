namespace RenroFen.Services
{
    /// <summary>
    /// Usage tracking sent to App Center.
    /// </summary>
    public interface IAppCenterAnalyticsService : IAnalyticsService
    {
    }
}
