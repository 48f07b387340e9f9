/*
 * Hands creation to the market feature service, so each call returns whatever
 * GetApplianceComputingService supplies at that moment.
 */
namespace RenroFen.Services.Factory
{
	public class ApplianceComputingServiceFactory : IApplianceComputingServiceFactory
	{
		private readonly IMarketFeatureService _marketFeatureService;

		public ApplianceComputingServiceFactory(IMarketFeatureService marketFeatureService)
		{
			_marketFeatureService = marketFeatureService;
		}

		public IApplianceComputingService CreateInstance()
		{
			return _marketFeatureService.GetApplianceComputingService();
		}
	}
}
