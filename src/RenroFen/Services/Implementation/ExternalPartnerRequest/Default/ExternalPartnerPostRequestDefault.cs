/*
 * Turns a list of product references and quantities into a JSON order, posts it to the partner's
 * URL and returns the redirect URI the partner sends back. For one partner type,
 * GetRedirectPostUrl first signs in and stores the returned token as default headers on the same
 * HttpClient that then posts the order. Each reference is resolved through the product repository,
 * and lines that share an EAN are merged into one item. The current project's name names the
 * order. GetPostData stays empty because the whole payload travels in this POST.
 */
using DataLayer.Valvovan.Repository;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RenroFen.Models;
using RenroFen.Models.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace RenroFen.Services.Implementation.ExternalPartnerRequest.Default
{
    public class ExternalPartnerPostRequestDefault : IExternalPartnerPostRequestService
    {
        #region Constants
        /// <summary>
        /// Stamped as the manufacturer of every item, whatever product the repository returns.
        /// </summary>
        private const string ConstantBrarorenManufacturer = "braroren";

        private const string ConstantMediaTypeJson = "application/json";
        #endregion

        #region Fields
        private readonly IValvovanProductRepository _valvovanProductRepository;
        private readonly IProjectStateService _projectStateService;

        private ExternalPartnerType _externalPartnerType;
        private string _postUrl;
        /// <summary>
        /// Pairs of product reference and quantity. The same reference may appear more than once,
        /// because items are merged later by EAN.
        /// </summary>
        private List<KeyValuePair<string, int>> _productReferenceQuantityList;
        #endregion

        #region Constructors
        public ExternalPartnerPostRequestDefault(IValvovanProductRepository valvovanProductRepository,
                                                IProjectStateService projectStateService,
                                                ExternalPartnerType externalPartnerType,
                                                string postUrl,
                                                List<KeyValuePair<string, int>> productReferenceQuantityList)
        {
            _valvovanProductRepository = valvovanProductRepository;
            _projectStateService = projectStateService;

            _externalPartnerType = externalPartnerType;
            _postUrl = postUrl;
            _productReferenceQuantityList = productReferenceQuantityList;
        }
        #endregion

        #region Methods
        public async Task<string> GetRedirectPostUrl()
        {
            // One client serves both the sign-in and the order post, so headers added during
            // authentication reach the post. It is disposed when the method returns or throws.
            using (HttpClient client = new HttpClient())
            {
                // For each external partner, we need to authenticate at their level first
                if (_externalPartnerType == ExternalPartnerType.Yesss)
                {
                    if (!await HandleYesssAuthentication(client))
                    {
                        throw new ExternalPartnerRedirectException("Yesss authentication failed.");
                    }
                }

                DefaultFormat exchangeFormat = new DefaultFormat();
                exchangeFormat.Items = new List<DefaultItem>();

                foreach (KeyValuePair<string, int> product in _productReferenceQuantityList)
                {
                    // With a null repository this test fails for every line, and an order with no
                    // items is still posted.
                    if (_valvovanProductRepository is IValvovanProductRepository repository)
                    {
                        DataLayer.Valvovan.Catalog.ValvovanProduct valvovanProduct = await repository.FindByReferenceAsync(product.Key);
                        // References the repository does not find are left out of the order
                        // without an error.
                        if (valvovanProduct != null)
                        {
                            // Merging by EAN: ("A", 2) then ("B", 3) with the same EAN give one
                            // item with Reference "A" and Quantity 5, so the first reference seen
                            // is kept.
                            DefaultItem concernedDefaultItem = exchangeFormat.Items.Where(existingDefaultItem => existingDefaultItem.Ean == valvovanProduct.EAN).FirstOrDefault();

                            if (concernedDefaultItem != null)
                            {
                                concernedDefaultItem.Quantity += product.Value;
                            }
                            else
                            {
                                // Add the product directly
                                exchangeFormat.Items.Add(new DefaultItem
                                {
                                    Reference = product.Key,
                                    Quantity = product.Value,
                                    Ean = valvovanProduct.EAN,
                                    Manufacturer = ConstantBrarorenManufacturer // We want to add only Braroren product
                                });
                            }
                        }
                    }
                }

                exchangeFormat.Name = _projectStateService.Project.Name;
                string serializedFormat = JsonConvert.SerializeObject(exchangeFormat);

                HttpResponseMessage response = await client.PostAsync(_postUrl, new StringContent(serializedFormat, Encoding.UTF8, ConstantMediaTypeJson));
                if (response.IsSuccessStatusCode)
                {
                    // Reads data.redirect_uri from the response body. A body without a data object
                    // makes the second indexer run on null and throw NullReferenceException.
                    return Convert.ToString(JObject.Parse(await response.Content.ReadAsStringAsync())["data"]["redirect_uri"]);
                }

                throw new ExternalPartnerRedirectException("Error retrieving redirect url.");
            }
        }

        /// <summary>
        /// Empty because GetRedirectPostUrl sends the payload itself.
        /// </summary>
        public string GetPostData() => string.Empty;

        /// <summary>
        /// Posts the sign-in body and, on a success status, adds client_id and the returned
        /// data.token as default headers of the given client. Any other status returns false and
        /// leaves the client unchanged.
        /// </summary>
        private static async Task<bool> HandleYesssAuthentication(HttpClient client)
        {
            // Logs into yesss in order to be able to carry out the request.
            // Hard coded values for prototype
            // BECAREFUL: YESSS user is connected on its website when performing the logic
            // It means it goes through YESSS authentification without clearing the user cookies
            // before to perform the logic below, so the result will depend on the cookies already available in the application

            string body = "{\"client_id\" : \"YOUR_YESSS_CLIENT_ID\",\"client_secret\" : \"YOUR_YESSS_CLIENT_SECRET\"}";
            HttpResponseMessage response = await client.PostAsync("https://www.yesss-fr.com/yesssapi/api/sign_in", new StringContent(body, Encoding.UTF8, ConstantMediaTypeJson));
            if (response.IsSuccessStatusCode)
            {
                string token = Convert.ToString(JObject.Parse(await response.Content.ReadAsStringAsync())["data"]["token"]);
                client.DefaultRequestHeaders.Add("client_id", "YOUR_YESSS_CLIENT_ID");
                client.DefaultRequestHeaders.Add("token", token);

                return true;
            }

            return false;
        }
        #endregion
    }
}
