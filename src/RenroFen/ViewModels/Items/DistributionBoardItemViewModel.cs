/*
 * Builds the summary card for one distribution board node. The constructor queries the board node,
 * enclosure, market and product services once and stores the results in properties that only this
 * class sets, except IsVisionProduct. From these it derives vision, consumer unit and
 * communication box flags, rail, product and accessory counts, and, for multi-column enclosures,
 * readable row, column and multimedia column texts. Compliance text, the fully-configurable flag
 * and the button caption are computed on each read from those stored values and the base class
 * validation strings.
 */
using System.Linq;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using MvvmCross.ViewModels;
using RenroFen.Models.MeterBoard;
using RenroFen.Services;
using Message.Portable.Resources;

namespace RenroFen.ViewModels.Items
{
    public class DistributionBoardItemViewModel : BaseBoardItemViewModel
    {

        public DistributionBoardItemViewModel(
            ProjectDistributionBoardNode distributionBoardNode,
            IEnclosureService enclosureService,
            IProjectBoardNodeService projectBoardNodeService,
            IMarketFeatureService marketFeatureService,
            IProductRepository productRepository,
            IMultiColumnEnclosureProductRepository multiColumnEnclosureProductRepository) : base(distributionBoardNode, projectBoardNodeService)
        {
            // The vision and consumer unit products are null when the node has no such component;
            // the null-conditional access keeps that from throwing.
            IProduct visionComponent = projectBoardNodeService.GetVisionProduct(distributionBoardNode)?.Product;
            IProduct consumerUnitComponent = projectBoardNodeService.GetConsumerUnitProduct(distributionBoardNode)?.Product;
            IMaterial communicationBox = projectBoardNodeService.GetCommunicationBoxMaterial(distributionBoardNode);

            IsBoardEmpty = !projectBoardNodeService.CheckIsDistributionBoardCreated(distributionBoardNode);
            EnclosureFamilyRangeName = enclosureService.GetEnclosureFamilyRangeName(distributionBoardNode);
            // Multi-column requires both an enclosure computing service and a first enclosure
            // flagged as multi-column. A null enclosure makes the comparison false.
            IsMultiColumnEnclosureProduct = enclosureService.HasEnclosureComputingService(distributionBoardNode) && enclosureService?.GetFirstEnclosureOf(distributionBoardNode)?.IsMultiColumnEnclosureProduct == true;
            // A communication box counts only when there is no vision product. With a vision
            // product present, this is false even if a box material exists.
            HasCommunicationBox = visionComponent == null && communicationBox != null;

            NumberOfRailsOnTheBoard = projectBoardNodeService.CountRails(distributionBoardNode);
            NumberOfProducts = projectBoardNodeService.CountUserProducts(distributionBoardNode);
            // Sums the accessory quantities and casts the total to int. A null accessory list
            // gives 0.
            NumberOfVisionProductAccessories = (int)(distributionBoardNode.VisionCabinetProductAccessories?.Sum(accessory => accessory.Quantity) ?? 0);
            IsVisionProduct = visionComponent != null;
            VisionProductReference = visionComponent != null ? visionComponent.Reference : null;
            IsConsumerUnitProject = marketFeatureService.IsUnitedKingdomMarket;
            ConsumerUnitReference = consumerUnitComponent != null ? consumerUnitComponent.Reference : null;
            IsComplianceVisible = !marketFeatureService.IsNetherlandsMarket;

            // Defaults to false; only the vision-board branch below can set it to true.
            HasCommunicationBoxAndNoRails = false;

            // On a vision board, a communication box material decides the flag by its product's
            // row count. Otherwise, a multi-column enclosure with multimedia columns sets the flag
            // when it has any catalog complements.
            if (projectBoardNodeService.CheckIsVisionBoard(DistributionBoardNode))
            {
                if (communicationBox != null)
                {
                    var product = productRepository.FindById(communicationBox.IdProduct);
                    // True when the box product takes no rows: NumberRow 0 gives true, and
                    // NumberRow 2 gives false.
                    HasCommunicationBoxAndNoRails = product.NumberRow == 0;
                }
                else if (IsMultiColumnEnclosureProduct)
                {
                    IProduct enclosure = enclosureService?.GetFirstEnclosureOf(DistributionBoardNode);
                    var multicolumnEnclosure = multiColumnEnclosureProductRepository.FindByIdProduct(enclosure.Id);

                    if (multicolumnEnclosure != null && multicolumnEnclosure.MultimediaColumnCount != 0)
                    {
                        var complements = productRepository.GetComplementsForProduct(enclosure);
                        // A null complement list counts as having none.
                        HasCommunicationBoxAndNoRails = complements != null ? complements.Any() : false;
                    }
                }
            }

            if (IsMultiColumnEnclosureProduct)
            {

                IProduct enclosure = enclosureService?.GetFirstEnclosureOf(DistributionBoardNode);
                // A multi-column record must exist for this enclosure, because its counts are read
                // below without a null check.
                var multicolumnEnclosure = multiColumnEnclosureProductRepository.FindByIdProduct(enclosure.Id);

                // Picks the singular or plural resource word for each count. For example, RowCount
                // 1 and ColumnCount 3 give "1", the singular row word, " / ", "3" and the plural
                // columns word.
                var rowCountMessage = multicolumnEnclosure.RowCount == 1
                    ? $@"{multicolumnEnclosure.RowCount} {AppResources.DistributionBoardSummaryScreenRow}"
                    : $@"{multicolumnEnclosure.RowCount} {AppResources.DistributionBoardSummaryScreenRows}";

                var columnCountMessage = multicolumnEnclosure.ColumnCount == 1
                    ? $@"{multicolumnEnclosure.ColumnCount} {AppResources.DistributionBoardSummaryScreenColumn}"
                    : $@"{multicolumnEnclosure.ColumnCount} {AppResources.DistributionBoardSummaryScreenColumns}";

                NumberOfRowsAndColumnsText = rowCountMessage + " / " + columnCountMessage;
                // Hybrid means at least one multimedia column. When it is false,
                // NumberOfMultimediaColumnsText stays null.
                IsHybridMultiColumnEnclosureProduct = multicolumnEnclosure.MultimediaColumnCount > 0;

                if (IsHybridMultiColumnEnclosureProduct)
                {
                    NumberOfMultimediaColumnsText = multicolumnEnclosure.MultimediaColumnCount == 1
                        ? $@"{multicolumnEnclosure.MultimediaColumnCount} {AppResources.DistributionBoardSummaryScreenMultimediaColumn}"
                        : $@"{multicolumnEnclosure.MultimediaColumnCount} {AppResources.DistributionBoardSummaryScreenMultimediaColumns}";
                }

            }
            else
            {
                IsHybridMultiColumnEnclosureProduct = false;
            }
        }

        public bool IsBoardEmpty { get; private set; }

        /// <summary>
        /// Consumer unit (UK market) projects get the UK validation string; all other projects get
        /// the general one.
        /// </summary>
        public override string ComplianceMessage
        {
            get
            {
                if (!IsConsumerUnitProject)
                {
                    return ValidationString;
                }
                return UnitedKingdomValidationString;
            }
        }

        public bool IsComplianceVisible { get; private set; }

        public string EnclosureFamilyRangeName { get; private set; }

        public string NumberOfRowsAndColumnsText { get; private set; }

        public int NumberOfRailsOnTheBoard { get; private set; }

        public int NumberOfProducts { get; private set; }

        public int NumberOfVisionProductAccessories { get; private set; }

        /// <summary>
        /// A board is fully configurable only when it has been created, is not a vision product and
        /// is not in a consumer unit market.
        /// </summary>
        public bool IsFullyConfigurableDistributionBoard => !IsBoardEmpty && !IsVisionProduct && !IsConsumerUnitProject;

        private bool _isVisionProduct;
        public bool IsVisionProduct
        {
            get { return _isVisionProduct; }
            // Also raises IsFullyConfigurableDistributionBoard, because that value reads
            // IsVisionProduct. It is raised even when the value did not change.
            set { SetProperty(ref _isVisionProduct, value); RaisePropertyChanged(() => IsFullyConfigurableDistributionBoard); }
        }

        public string VisionProductReference { get; private set; }


        public string ConsumerUnitReference { get; private set; }

        public bool IsMultiColumnEnclosureProduct { get; private set; }

        public string NumberOfMultimediaColumnsText { get; private set; }

        public bool IsHybridMultiColumnEnclosureProduct { get; private set; }

        public bool HasCommunicationBox { get; private set; }

        public bool HasCommunicationBoxAndNoRails { get; private set; }

        public bool IsConsumerUnitProject { get; private set; }

        /// <summary>
        /// An empty board offers the complete-board caption; a created one offers view and edit.
        /// </summary>
        public string CompleteOrModifyButtonText => IsBoardEmpty ? AppResources.MeterboardSummaryScreenCompleteMeterboard : AppResources.DistributionBoardSummaryScreenViewAndEditBoard;
    }
}
