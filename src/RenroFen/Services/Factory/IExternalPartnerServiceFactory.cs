/*
 * Builds a post-request service for an external partner from a partner type, a target URL and
 * product reference and quantity pairs. These pairs come as a list, not a dictionary, so a
 * reference can appear more than once.
 */
using DataLayer.Storage.Catalog;
using RenroFen.Models;
using System.Collections.Generic;

namespace RenroFen.Services.Factory
{
    public interface IExternalPartnerServiceFactory
    {
        IExternalPartnerPostRequestService CreateInstance(
            ExternalPartnerType externalPartnerType,
            string postUrl,
            List<KeyValuePair<string, int>> productReferenceQuantityList);
    }
}
