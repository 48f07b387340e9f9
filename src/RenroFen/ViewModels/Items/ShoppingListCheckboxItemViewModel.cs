/*
 * Bindable shopping list row with description texts, a text, a nullable IsChecked that allows null
 * besides true and false, enabled and editable flags, and checked and selected commands supplied
 * by the owner. Every property raises change notifications through SetProperty, so commands can be
 * replaced at runtime and bound controls will pick them up.
 */
using MvvmCross.ViewModels;
using System.Windows.Input;

namespace RenroFen.ViewModels.Items
{
	public class ShoppingListCheckboxItemViewModel : MvxNotifyPropertyChanged
	{
		private string _description;
		private string _obsoleteDescription;
		private string _text;
		private bool? _isChecked;
		private bool _isEnabled;
		private bool _isEditable;
		private ICommand _checkedCommand;
		private ICommand _selectedCommand;

		public string Description
		{
			get => _description;
			set => SetProperty(ref _description, value);
		}

		public string ObsoleteDescription
		{
			get => _obsoleteDescription;
			set => SetProperty(ref _obsoleteDescription, value);
		}

		public string Text
		{
			get => _text;
			set => SetProperty(ref _text, value);
		}

		public bool? IsChecked
		{
			get => _isChecked;
			set => SetProperty(ref _isChecked, value);
		}

		public bool IsEnabled
		{
			get => _isEnabled;
			set => SetProperty(ref _isEnabled, value);
		}

		public bool IsEditable 
		{
			get => _isEditable;
			set => SetProperty(ref _isEditable, value);
		}

		public ICommand CheckedCommand
		{
			get => _checkedCommand;
			set => SetProperty(ref _checkedCommand, value);
		}

		public ICommand SelectedCommand
		{
			get => _selectedCommand;
			set => SetProperty(ref _selectedCommand, value);
		}
	}
}
