/*
 * Numbered rail slot whose Order and IsSelected raise change notifications through SetProperty,
 * only when a value actually changes.
 */
using MvvmCross.ViewModels;

namespace RenroFen.Models
{
	public class PlaceholderModule : MvxNotifyPropertyChanged
	{
	    private int _order;
	    private bool _isSelected;

        public int Order
	    {
	        get => _order;
	        set => SetProperty(ref _order, value);
	    }

	    public bool IsSelected
	    {
	        get => _isSelected;
	        set => SetProperty(ref _isSelected, value);
	    }
	}
}
