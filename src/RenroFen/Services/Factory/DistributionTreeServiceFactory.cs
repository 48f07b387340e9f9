/*
 * Builds a new distribution tree service on each call, chosen by the exact, case-sensitive
 * DataPackageCulture string from the option service; unmatched codes, null included, get the
 * French service, and every variant receives the tree node factory.
 */
using DataLayer.Portable.Installation;
using RenroFen.Services.Implementation.DistributionTree;

namespace RenroFen.Services.Factory
{
	public class DistributionTreeServiceFactory : IDistributionTreeServiceFactory
	{
		private readonly IOptionService _optionsService;
		private readonly ITreeNodeFactory _treeNodeFactory;
		private readonly IMarketFeatureService _marketFeatureService;

		public DistributionTreeServiceFactory(IOptionService optionService, IMarketFeatureService marketFeatureService, ITreeNodeFactory treeNodeFactory)
		{
			_optionsService = optionService;
			_marketFeatureService = marketFeatureService;
			_treeNodeFactory = treeNodeFactory;
		}

		public IDistributionTreeService CreateInstance()
		{
			switch (_optionsService.DataCultureInfo.DataPackageCulture)
			{
				case "DE":
					return new GermanDistributionTreeService(_treeNodeFactory);

				case "PL":
					return new PolishDistributionTreeService(_treeNodeFactory);

				case "SE":
					return new SwedishDistributionTreeService(_treeNodeFactory);

				case "NL":
					return new NetherlandsDistributionTreeService(_treeNodeFactory);

                // Both Swiss locale codes map to one service, the only variant also given the
                // market feature and option services; a plain "CH" matches neither and falls to
                // the default.
                case "fr-CH":
                case "de-CH":
                    return new SwissDistributionTreeService(_treeNodeFactory, _marketFeatureService, _optionsService);
                
                case "GB":
                    return new UnitedKingdomDistributionTreeService(_treeNodeFactory);

                // Also reached by any code not listed above, e.g. "de-DE", which does not equal
                // "DE".
                default:
					return new FrenchDistributionTreeService(_treeNodeFactory);
			}
		}
	}
}
