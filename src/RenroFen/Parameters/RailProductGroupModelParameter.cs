using System;
using RenroFen.ViewModels.Projects.DistributionBoard;

namespace RenroFen.Parameters
{
    /// <summary>
    /// Parameter naming a rail product group by Guid within the given board view model.
    /// </summary>
    public class RailProductGroupModelParameter
    {
        public Guid Id { get; set; }

        /// <summary>
        /// Is used only for 4.5 boards where planning is done for multiple outgoings.
        /// In selected room mode, its value is always 0.
        /// </summary>
        public int OutgoingIndex { get; set; }

        /// <summary>
        /// Board view model handed over directly.
        /// </summary>
        public BaseRailedBoardMainViewModel DistributionViewModel { get; set; }
    }
}
