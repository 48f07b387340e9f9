/*
 * Flattens a meter board configuration into kit models and field models, in enclosure, then kit,
 * then field order, and uses the given factory to create each field model. It then selects the
 * distribution fields and preselects the first of them that has rails. All lists are built once in
 * the constructor, and only SelectedFieldModel can change afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using DataLayer.Portable.Installation;
using RenroFen.Models.Factory;

namespace RenroFen.Models.MeterBoard
{
    public class MeterBoardConfigurationModel
    {
        public MeterBoardConfigurationModel(IMeterBoardConfiguration meterBoardConfiguration, IModelFactory<FieldModel, IMeterBoardField> fieldModelFactory)
        {
            Kits = meterBoardConfiguration.Enclosures
                .SelectMany(enclosure => enclosure.Kits)
                .Select(kit =>
                {
                    var kitModel = new KitModel
                    {
                        ColumnCount = kit.MeterEnclosureKitProduct?.ColumnCount ?? kit.Fields.Count,
                    };

                    kitModel.Fields = kit.Fields
                        .Select(field => fieldModelFactory.CreateInstance(field))
                        .ToList();

                    return kitModel;
                })
                .ToList();

            Fields = Kits
                .SelectMany(kit => kit.Fields)
                .ToList();

            var distributionFields = Fields.Where(field => field.IsDistributionField);
            // If no field is flagged as a distribution field, every field is used instead, so this
            // list is empty only when there are no fields at all.
            DistributionFields = distributionFields.Any() ? distributionFields.ToList() : Fields.ToList();
            
            // Stays null when no distribution field has a non-empty rail list; a null Rails counts
            // as no rails.
            SelectedFieldModel = DistributionFields
                .FirstOrDefault(field => field
                    .Rails?
                    .Any() == true);
        }

        public FieldModel SelectedFieldModel { get; set; }
        
        public List<FieldModel> Fields { get; private set; }
        public List<FieldModel> DistributionFields { get; private set; }
        public List<KitModel> Kits { get; private set; }
        
    }
}
