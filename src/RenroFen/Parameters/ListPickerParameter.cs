/*
 * Configures a flat list picker with the values offered, a title, a silent mode flag, a close
 * option and an async extra-work delegate. A further flag asks for bindings to be unapplied when
 * the view disappears.
 */
using System.Collections.Generic;
using RenroFen.Models;
using RenroFen.ViewModels.Options;

namespace RenroFen.Parameters
{
    public class ListPickerParameter
    {
        public IEnumerable<ListPickerValueModel> AvailableValues { get; set; }

        public string Title { get; set; }

        public bool IsSilentModeEnabled { get; set; }

        public DoExtraWorkAsyncDelegate DoExtraWorkAsync { get; set; }

        public bool CanUseClose { get; set; }

        public bool IsUnapplyBindingsNeededOnDisappearing { get; set; }
    }
}
