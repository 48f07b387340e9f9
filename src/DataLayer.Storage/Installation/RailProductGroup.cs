/*
 * A group of rail products on a distribution rail, tied to one appliance and carrying its marking
 * (sort plus number), location, ribbon colour and outgoing appliances. Only IdAppliance reaches
 * the JSON, because Appliance is ignored by Json.NET.
 */
using System.Collections.Generic;
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure.DistributionBoard;
using DataLayer.Portable.Installation;
using Newtonsoft.Json;

namespace DataLayer.Storage.Installation
{
    public class RailProductGroup : BaseDataObject, IRailProductGroup
    {
        private IAppliance _appliance;

        [JsonIgnore]
        public IAppliance Appliance
        {
            get => this._appliance;
            // Assigning an appliance copies its Id into IdAppliance. Assigning null leaves the
            // previous IdAppliance unchanged, so the stored link survives.
            set
            {
                this._appliance = value;
                if (this._appliance != null)
                {
                    this.IdAppliance = this._appliance.Id;
                }
            }
        }
        
        public int IdAppliance { get; set; }

        public IList<OutgoingApplianceData> OutgoingAppliances { get; set; }
        
        public string ApplianceText { get; set; }

        public string Location { get; set; }
        
        public IList<string> OutgoingLocations { get; set; }

        public RibbonColor RibbonColor { get; set; }

        public string MarkingSort { get; set; }

        public int MarkingNumber { get; set; }

        public List<IRailProduct> RailProducts { get; set; }

        public bool IsPreequipped { get; set; }

        public ZPlanBehaviourType ZPlanBehaviourType { get; set; }
    }
}
