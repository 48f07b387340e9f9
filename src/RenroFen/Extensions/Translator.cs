using System.ComponentModel;

using Message.Portable.Resources;

namespace RenroFen.Extensions
{
	/// <summary>
	/// Translator class. This singleton class allows multilanguage translations by key.
	/// </summary>
	public class Translator : INotifyPropertyChanged
	{
		/// <summary>
		/// Gets the instance.
		/// </summary>
		/// <value>The instance.</value>
		public static Translator Instance { get; } = new Translator();

		/// <summary>
		/// Gets the <see cref="T:RenroFen.Extensions.Translator"/> with the specified text that will be translate in the current language.
		/// </summary>
		/// <returns>The translate string of the text given.</returns>
		/// <param name="text">The key to translate.</param>
		public string this[string text] => AppResources.ResourceManager.GetString(text, AppResources.Culture);

		/// <summary>
		/// Occurs when property changed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Invalidate this Translator instance and its texts. Prompt views to refresh their texts.
		/// </summary>
		public void Invalidate()
		{
			// A null property name tells bindings that every indexer value changed, so bound texts
			// reload after a language switch.
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
		}
	}
}
