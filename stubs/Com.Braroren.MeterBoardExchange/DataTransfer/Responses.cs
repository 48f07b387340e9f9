// Stand-in for Com.Braroren.MeterBoardExchange (the maker's library, not served here): the configurator's answers, written from the app's callers.
using System;
using Com.Braroren.MeterBoardExchange.Helper;
using Com.Braroren.Restful;

namespace Com.Braroren.MeterBoardExchange.DataTransfer
{
    /// <summary>The product trees of one configured meter board project.</summary>
    public class ProductTreeResponse : RestResponse<ProductTree>
    {
        public static ProductTreeResponse Deserialize(string json) => ExchangeJson.Deserialize<ProductTreeResponse>(json);
    }

    /// <summary>The headers of the user's meter board projects.</summary>
    public class ProjectHeaderResponse : RestResponse<ProjectHeader>
    {
        public static ProjectHeaderResponse Deserialize(string json) => ExchangeJson.Deserialize<ProjectHeaderResponse>(json);
    }

    public class ProjectHeader
    {
        public string Guid { get; set; }
        public string Name { get; set; }
        public DateTime ModificationDate { get; set; }
        public bool HasEnergyManagementSystem { get; set; }
    }
}
