/*
 * Shows a popup that slides up from below while a backdrop fades in when IsPopupVisible becomes
 * true, and reverses both when it becomes false. The property's changing callback drives every
 * animation, calling SetupListeners only after the slide-in ends and RemoveListeners before the
 * slide-out starts.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CreateNewProjectPopupView : ContentView
	{
		private const int ConstantPopupAppearingDelay = 300;

		private const int ConstantBackgroundOpacityFadeInDelay = 1000;

		private const int ConstantBackgroundOpacityFadeOutDelay = 100;

		private const double ConstantPopupVisibleBackgroundOpacity = 0.85;

		public static readonly BindableProperty IsPopupVisibleProperty =
			BindableProperty.Create(
				"IsPopupVisible",
				typeof(bool),
				typeof(ContentView),
				default(bool),
				BindingMode.TwoWay,
				propertyChanging: HandleIsPopupVisiblePropertyChanging);

		public static readonly BindableProperty TitleProperty =
			BindableProperty.Create(nameof(Title), typeof(string), typeof(GeneralHeaderView), defaultBindingMode: BindingMode.OneWay);

		public bool IsPopupVisible
		{
			get { return (bool)GetValue(IsPopupVisibleProperty); }
			set { SetValue(IsPopupVisibleProperty, value); }
		}

		public string Title
		{
			get { return (string) GetValue(TitleProperty); }
			set { SetValue(TitleProperty, value); }
		}
		public CreateNewProjectPopupView()
		{
			InitializeComponent();
			IsVisible = false;
			// Starts one main-page height below its place, or at 0 if no main page exists yet.
			TranslationY = Application.Current?.MainPage?.Height ?? 0;
		}

		public void SetupListeners()
		{
			NameEntryView.SetFocus();
		}

		public void RemoveListeners()
		{
			NameEntryView.RemoveEventHandlers();
		}

		/// <summary>
		/// Async void, so the binding does not wait for the animations to finish.
		/// </summary>
		private static async void HandleIsPopupVisiblePropertyChanging(BindableObject bindable, object oldValue, object newValue)
		{
			var popupView = (CreateNewProjectPopupView)bindable;
			if (bindable is ContentView && newValue is bool newVisibility && newVisibility)
			{
				popupView.IsVisible = true;
				// Not awaited: the 1000 ms fade runs alongside the 300 ms slide and keeps going
				// after it.
				popupView.BackOpacityView.FadeTo(ConstantPopupVisibleBackgroundOpacity, ConstantBackgroundOpacityFadeInDelay);
				await popupView.TranslateTo(0, 0, ConstantPopupAppearingDelay);
				popupView.SetupListeners();
			}
			else if (bindable is ContentView && newValue is bool newValue1 && !newValue1)
			{
				popupView.RemoveListeners();
				await popupView.TranslateTo(0, popupView.Height, ConstantPopupAppearingDelay);
				popupView.BackOpacityView.FadeTo(0, ConstantBackgroundOpacityFadeOutDelay);
				// Hidden only after the slide-out ends, while the unawaited 100 ms fade may still
				// be running.
				popupView.IsVisible = false;
			}
		}
	}
}
