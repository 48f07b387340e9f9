/*
 * Presentation hint that passes no bundle to its base and carries only a settable list of
 * MvxViewModel instances.
 */
using System.Collections.Generic;
using MvvmCross.ViewModels;

namespace RenroFen.Hints
{
    public class CloseViewModelsPresentationHint : MvxPresentationHint
    {
        public List<MvxViewModel> ViewModelsList { get; set; }

        public CloseViewModelsPresentationHint() : base((MvxBundle)null)
        {
        }
    }
}
