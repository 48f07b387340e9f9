/*
 * Hands the configured URL back unchanged as the redirect target. It also builds a form-encoded
 * body that lists each distinct product reference with its total quantity, followed by fixed extra
 * fields.
 */
using RenroFen.Models;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace RenroFen.Services.Implementation.ExternalPartnerRequest.Dravanor
{
    public class ExternalPartnerPostRequestDravanorService : IExternalPartnerPostRequestService
    {
        #region Fields
        private ExternalPartnerType _externalPartnerType;
        private string _postUrl;
        private List<KeyValuePair<string, int>> _productReferenceQuantityList;
        #endregion

        #region Constructors
        public ExternalPartnerPostRequestDravanorService(ExternalPartnerType externalPartnerType,
                                                        string postUrl,
                                                        List<KeyValuePair<string, int>> productReferenceQuantityList)
        {
            _externalPartnerType = externalPartnerType;
            _postUrl = postUrl;
            _productReferenceQuantityList = productReferenceQuantityList;
        }
        #endregion

        #region Methods
        public Task<string> GetRedirectPostUrl() => Task.FromResult(_postUrl);

        public string GetPostData()
        {
            // Quantities are summed per reference, and the groups keep the order in which each
            // reference first appears: [("X", 2), ("Y", 1), ("X", 3)] yields "HAGX|5" and
            // "HAGY|1".
            IEnumerable<string> productReferenceQuantityStringList =  _productReferenceQuantityList.GroupBy(product => product.Key)
                                                    .Select(distinctProduct => new KeyValuePair<string, int>(distinctProduct.Key, distinctProduct.Sum(quantity => quantity.Value)))
                                                    .Select(x => string.Format("HAG{0}|{1}", x.Key, x.Value));

            // Pairs and their parts share the same separator, so the example becomes
            // "HAGX|5|HAGY|1". An empty list gives an empty LstRefQte value.
            string productReferenceQuantityString = string.Join("|", productReferenceQuantityStringList);

            return "NumCli=1234567&LstRefQte=" + productReferenceQuantityString + "&FlagLIV=AGE&CampaignName=InterfaceBrarorenReady";
        }
        #endregion
    }
}
