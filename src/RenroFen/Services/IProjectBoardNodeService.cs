/*
 * Answers questions about one distribution board node: the main switch, main surge protection
 * device, vision or consumer unit product and communication box material it holds, its power
 * network type and norm name, how many rails and user products it has, and whether its space
 * reserve meets the minimum. It also runs validation in two groups, real-time and delayed, each
 * returning a FluentValidation ValidationResult.
 */
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using FluentValidation.Results;

namespace RenroFen.Services
{
    public interface IProjectBoardNodeService
    {
        void CreateValidators();

        IMaterial GetCommunicationBoxMaterial(ProjectDistributionBoardNode distributionBoardNode);

        ISurgeProtectionProduct GetMainSurgeProtectionDevice(ProjectDistributionBoardNode distributionBoardNode);
        IProduct GetMainSwitch(ProjectDistributionBoardNode distributionBoardNode);
        PowerNetworkType GetPowerNetworkType(ProjectDistributionBoardNode distributionBoardNode);

        IVisionCabinetProduct GetVisionProduct(ProjectDistributionBoardNode distributionBoardNode);
        IConsumerUnitProduct GetConsumerUnitProduct(ProjectDistributionBoardNode distributionBoardNode);

        /// <summary>
        /// Vision board and consumer unit are tested by separate predicates, so a caller needing
        /// the board kind checks both.
        /// </summary>
        bool CheckIsVisionBoard(ProjectDistributionBoardNode distributionBoardNode);

        bool CheckIsConsumerUnit(ProjectDistributionBoardNode distributionBoardNode);

        bool CheckIsDistributionBoardCreated(ProjectDistributionBoardNode distributionBoardNode);

        bool CheckIsMeterBoardConfigurationCreated(ProjectDistributionBoardNode distributionBoardNode);

        int CountRails(ProjectDistributionBoardNode distributionBoardNode);

        int CountUserProducts(ProjectDistributionBoardNode distributionBoardNode);

        bool HasMinimumSpaceReserve(ProjectDistributionBoardNode distributionBoardNode);

        string GetNormName(ProjectDistributionBoardNode distributionBoardNode);

        ValidationResult ValidateRealTimeRules(ProjectDistributionBoardNode distributionBoardNode);

        ValidationResult ValidateDelayedRules(ProjectDistributionBoardNode distributionBoardNode);
    }
}
