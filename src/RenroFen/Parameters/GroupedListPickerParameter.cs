/*
 * Configures a grouped list picker with the values offered, a title, a silent mode flag and a
 * close option. It also carries an async delegate for extra work.
 */
using System.Collections.Generic;
using RenroFen.Models;
using RenroFen.ViewModels.Options;

namespace RenroFen.Parameters
{
    public class GroupedListPickerParameter
    {
        public IEnumerable<GroupedListPickerValueModel> AvailableValues { get; set; }

        public string Title { get; set; }

        public bool IsSilentModeEnabled { get; set; }

        public DoExtraWorkAsyncDelegate DoExtraWorkAsync { get; set; }

        public bool CanUseClose { get; set; }
    }
}
