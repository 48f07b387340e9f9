/*
 * Wraps a Contributor with a bindable selection flag; the Contributor reference itself raises no
 * change notification.
 */
using MvvmCross.ViewModels;
using RenroFen.Models.MultiUser;

namespace RenroFen.ViewModels.Items
{
    public class SelectableContributorViewModel : MvxNotifyPropertyChanged
	{
		private bool _isSelected;

		public Contributor Contributor { get; set; }
		public bool IsSelected
		{
			get => _isSelected;
			set => SetProperty(ref _isSelected, value);
		}
	}
}
