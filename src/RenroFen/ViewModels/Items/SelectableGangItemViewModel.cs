/*
 * Bindable gang option made of a label, appliance text, image file path and enabled state. Each
 * property raises a change notification through SetProperty only when its value differs, and none
 * is derived from another.
 */
using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items
{
	public class SelectableGangItemViewModel : MvxNotifyPropertyChanged
	{
		private string _label;
		private string _appliance;
		private string _imageFilePath;
		private bool _isEnabled;

		public string Label
		{
			get => _label;
			set => SetProperty(ref _label, value);
		}

		public string Appliance
		{
			get => _appliance;
			set => SetProperty(ref _appliance, value);
		}

		public string ImageFilePath
		{
			get => _imageFilePath;
			set => SetProperty(ref _imageFilePath, value);
		}

		public bool IsEnabled
		{
			get => _isEnabled;
			set => SetProperty(ref _isEnabled, value);
		}
	}
}
