/*
 * Returns the configured URL unchanged as the redirect target and builds a form-encoded body whose
 * result field holds the JSON exchange document. Each product line becomes its own item, and
 * repeated references are not merged. The document is serialized with null properties left out.
 */
using Newtonsoft.Json;
using RenroFen.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace RenroFen.Services.Implementation.ExternalPartnerRequest.Elbridge
{
    public class ExternalPartnerPostRequestElbridgeService : IExternalPartnerPostRequestService
    {
        #region Fields
        private ExternalPartnerType _externalPartnerType;
        private string _postUrl;
        private List<KeyValuePair<string, int>> _productReferenceQuantityList;
        #endregion

        #region Constructors
        public ExternalPartnerPostRequestElbridgeService(ExternalPartnerType externalPartnerType,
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
            string productReferenceQuantityString = GenerateElbridgePayload(_productReferenceQuantityList);
            // The JSON is appended as is, after the fixed version, country and language fields.
            return "version=2.0&country=DE&language=deu&result=" + productReferenceQuantityString;
        }

        private string GenerateElbridgePayload(List<KeyValuePair<string, int>> productReferenceQuantityList)
        {
            ElbridgeFormat exchangeFormat = new ElbridgeFormat()
            {
                ConfigurationUrl = "hagerready://",
                Items = GenerateElbridgeMaterialList(productReferenceQuantityList)
            };

            // Ignoring nulls removes the many unset strings and the null ValidityEnd.
            // FloatFormatHandling.String makes the serializer write NaN or infinite doubles as
            // quoted strings.
            return JsonConvert.SerializeObject(exchangeFormat, new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
                FloatFormatHandling = FloatFormatHandling.String
            });
        }

        private IList<ElbridgeItem> GenerateElbridgeMaterialList(List<KeyValuePair<string, int>> productReferenceQuantityList)
        {
            IList<ElbridgeItem> materialList = new List<ElbridgeItem>();

            foreach (KeyValuePair<string, int> product in productReferenceQuantityList)
            {
                // Example: ("R1", 2) becomes an item with the fixed supplier id, ManufacturerPid
                // "R1", OrderUnit "C62" and Quantity 2.0. Every other item field stays null.
                ElbridgeItem elbridgeMaterial = new ElbridgeItem
                {
                    SupplierId = "4399901534063",
                    ManufacturerPid = product.Key,
                    OrderUnit = "C62",
                    Quantity = product.Value
                };

                materialList.Add(elbridgeMaterial);
            }

            return materialList;
        }
        #endregion
    }
}
