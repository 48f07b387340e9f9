/*
 * Picks a post-request service class from the partner type and builds it through the MvvmCross IoC
 * container's IoCConstruct. The container supplies the registered constructor dependencies, while
 * the anonymous object's property names are matched to constructor parameter names for the partner
 * type, post URL and product reference quantities. Each call returns a new object, and any type
 * other than Dravanor or Elbridge gets the default implementation.
 */
using RenroFen.Models;
using RenroFen.Services.Implementation.ExternalPartnerRequest.Default;
using RenroFen.Services.Implementation.ExternalPartnerRequest.Elbridge;
using RenroFen.Services.Implementation.ExternalPartnerRequest.Dravanor;

namespace RenroFen.Services.Factory
{
	public class ExternalPartnerServiceFactory : IExternalPartnerServiceFactory
	{
		public ExternalPartnerServiceFactory()
		{
		}

		/// <summary>
		/// Property names in each anonymous object must keep matching the target constructor's
		/// parameter names, or IoCConstruct cannot bind them.
		/// </summary>
		public IExternalPartnerPostRequestService CreateInstance(ExternalPartnerType externalPartnerType, string postUrl, System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, int>> productReferenceQuantityList)
		{
			switch (externalPartnerType)
			{
				case ExternalPartnerType.Dravanor:
					return MvvmCross.Mvx.IoCProvider.IoCConstruct<ExternalPartnerPostRequestDravanorService>(new
					{
						externalPartnerType = externalPartnerType,
						postUrl = postUrl,
						productReferenceQuantityList = productReferenceQuantityList
					});

				case ExternalPartnerType.Elbridge:
					return MvvmCross.Mvx.IoCProvider.IoCConstruct<ExternalPartnerPostRequestElbridgeService>(new
					{
						externalPartnerType = externalPartnerType,
						postUrl = postUrl,
						productReferenceQuantityList = productReferenceQuantityList
					});

				// Any other enum value, including ones added later, lands here.
				default:
					return MvvmCross.Mvx.IoCProvider.IoCConstruct<ExternalPartnerPostRequestDefault>(new
					{
						externalPartnerType = externalPartnerType,
						postUrl = postUrl,
						productReferenceQuantityList = productReferenceQuantityList
					});
			}
		}
	}
}
