/*
 * An album-rename popup that slides up over a dimmed background when IsPopupVisible turns true,
 * and slides back down when it turns false. A static property-changing callback runs the
 * animations, then focuses AlbumTitleEntryView or removes its handlers. AlbumTitle holds the title
 * text for binding.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.CodeDom.Compiler;
using System.Linq.Expressions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace RenroFen.Forms.CustomControls {
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class RenameAlbumPopupView : global::Xamarin.Forms.ContentView {
        /// <summary>
        /// These durations are in milliseconds and go to TranslateTo and FadeTo. The slide takes
        /// 300 ms each way; the background fades in over 1000 ms but out over 100 ms.
        /// </summary>
        private const int ConstantPopupAppearingDelay = 300;
        private const int ConstantBackgroundOpacityFadeInDelay = 1000;
        private const int ConstantBackgroundOpacityFadeOutDelay = 100;
        private const double ConstantPopupVisibleBackgroundOpacity = 0.85;
        /// <summary>
        /// TwoWay lets the popup push the flag back to a binding source. The callback runs on
        /// propertyChanging, before the new value is stored.
        /// </summary>
        public static readonly BindableProperty IsPopupVisibleProperty = BindableProperty.Create ("IsPopupVisible", typeof(bool), typeof(global::Xamarin.Forms.ContentView), default(
            bool), BindingMode.TwoWay, propertyChanging: HandleIsPopupVisiblePropertyChangingAsync);
        public bool IsPopupVisible {
            get {
                return (bool)GetValue (IsPopupVisibleProperty);
            }
            set {
                SetValue (IsPopupVisibleProperty, value);
            }
        }
        public static readonly BindableProperty AlbumTitleProperty = BindableProperty.Create ("AlbumTitle", typeof(string), typeof(GeneralHeaderView), default(
            string));
        public string AlbumTitle {
            get {
                return (string)GetValue (AlbumTitleProperty);
            }
            set {
                SetValue (AlbumTitleProperty, value);
            }
        }
        public RenameAlbumPopupView ()
        {
            InitializeComponent ();
            IsVisible = false;
            // The popup starts off-screen below, shifted by the page height, or at 0 if no main
            // page exists yet.
            TranslationY = Application.Current?.MainPage?.Height ?? 0;
        }
        public void SetupListeners()
        {
            AlbumTitleEntryView.SetFocus ();
        }
        public void RemoveListeners ()
        {
            AlbumTitleEntryView.RemoveEventHandlers ();
        }
        static async void HandleIsPopupVisiblePropertyChangingAsync(BindableObject bindable, object oldValue, object newValue)
        {
            var popupView = (RenameAlbumPopupView)bindable;

            // Showing runs in order: make the view visible, fade the background to 0.85, slide to
            // the origin, and only then focus the entry.
            if (bindable is ContentView && newValue is bool && (bool)newValue == true)
            {
                popupView.IsVisible = true;
                await popupView.BackOpacityBoxView.FadeTo (ConstantPopupVisibleBackgroundOpacity, ConstantBackgroundOpacityFadeInDelay);
                await popupView.TranslateTo (0, 0, ConstantPopupAppearingDelay);
                popupView.SetupListeners ();
            }

            else if (bindable is ContentView && newValue is bool && (bool)newValue == false)
            {
                // Handlers are removed first. The view then slides down by its own height, and the
                // background fades out.
                popupView.RemoveListeners ();
                await popupView.TranslateTo (0, popupView.Height, ConstantPopupAppearingDelay);
                await popupView.BackOpacityBoxView.FadeTo (0, ConstantBackgroundOpacityFadeOutDelay);
            } 
        }
    }
}
