/*
 * A Xamarin.Forms popup that slides up from below and dims a backdrop when its bindable boolean
 * turns true, and slides back down and hides when it turns false. The property's changing callback
 * runs the animations, calling SetupListeners once the slide-in ends and RemoveListeners before
 * the slide-out starts. The constructor starts the view hidden and pushed down by the main page's
 * height.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls {
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class CreateNewAlbumPopupView : ContentView {
    /// <summary>
    /// Durations are milliseconds; the one slide duration serves both showing and hiding.
    /// </summary>
    private const int ConstantPopupAppearingDelay = 300;
    private const int ConstantBackgroundOpacityFadeInDelay = 1000;
    private const int ConstantBackgroundOpacityFadeOutDelay = 100;
    private const double ConstantPopupVisibleBackgroundOpacity = 0.85;

    #region Constructor

    public CreateNewAlbumPopupView() {
      InitializeComponent();

      // Setup added popup view invisible and outside of window.
      IsVisible = false;
      // With no application or main page yet, the offset falls back to 0, so the view is only
      // hidden.
      TranslationY = Application.Current?.MainPage?.Height ?? 0;
    }

    #endregion

    #region Properties and attributes

    /// <summary>
    /// Changes run the animation callback before the new value is stored.
    /// </summary>
    public static readonly BindableProperty IsPopupVisibleProperty =
        BindableProperty.Create(nameof(IsPopupVisible), typeof(bool), typeof(ContentView), false,
            BindingMode.TwoWay, propertyChanging: HandleIsPopupVisiblePropertyChanging);

    public bool IsPopupVisible {
      get { return (bool) GetValue(IsPopupVisibleProperty); }
      set { SetValue(IsPopupVisibleProperty, value); }
    }

    public readonly static BindableProperty TitleProperty =
        BindableProperty.Create(nameof(Title), typeof(string), typeof(GeneralHeaderView), null,
            BindingMode.OneWay, null);

    public string Title {
      get { return (string) GetValue(TitleProperty); }
      set { SetValue(TitleProperty, value); }
    }

    #endregion

    #region Public methods
    public void SetupListeners() {
      NameEntryView.SetFocus();
    }

    public void RemoveListeners() {
      NameEntryView.RemoveEventHandlers();
    }

    #endregion

    #region Private methods
    /// <summary>
    /// FadeTo calls are not awaited, so each backdrop fade runs alongside the slide rather than
    /// after it.
    /// </summary>
    private async static void HandleIsPopupVisiblePropertyChanging(BindableObject bindable, object oldValue, object newValue) {

      var popupView = (CreateNewAlbumPopupView) bindable;

      // A non-bool new value matches neither branch and changes nothing.
      if (bindable is ContentView && newValue is bool && (bool) newValue) {
        popupView.IsVisible = true;
        popupView.BackOpacityView.FadeTo(ConstantPopupVisibleBackgroundOpacity, ConstantBackgroundOpacityFadeInDelay);
        await popupView.TranslateTo(0, 0, ConstantPopupAppearingDelay);
        popupView.SetupListeners();
      } else if (bindable is ContentView && newValue is bool && !(bool) newValue) {
        popupView.RemoveListeners();
        // Slides down by the popup's own current height, taking it off-screen below its resting
        // place.
        await popupView.TranslateTo(0, popupView.Height, ConstantPopupAppearingDelay);
        popupView.BackOpacityView.FadeTo(0, ConstantBackgroundOpacityFadeOutDelay);
        popupView.IsVisible = false;
      }
    }
    #endregion
  }
}
