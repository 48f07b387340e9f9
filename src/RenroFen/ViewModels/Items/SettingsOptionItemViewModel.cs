/*
 * Option list item that also records its settings option choice.
 */
namespace RenroFen.ViewModels.Items
{
	public class SettingsOptionItemViewModel : OptionItemViewModel
	{
		public SettingsOptionChoice OptionChoice { get; set; }
	}
}
