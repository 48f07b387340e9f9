/*
 * Code-behind for a showroom tab page that keeps the album list's spacer views and footer sized to
 * the header, and drives an embedded inspiration web view. The constructor wires the album item
 * template, the header size listener and the web view navigation handlers. Each binding-context
 * change rebinds two view-model interactions and a footer-height multibinding. Interaction setters
 * move their `Requested` handlers to the new instance, so a reload request reassigns the web view
 * source and an expand request resets the header. Navigation handlers route PDF links to a
 * download command and track the loading and connection flags on the view model.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;
using MvvmCross.ViewModels;
using RenroFen.Forms.Converters;
using RenroFen.Forms.CustomControls;
using RenroFen.ViewModels.Showroom;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Showroom
{
    [SuppressMessage("ReSharper", "UnusedMethodReturnValue.Local")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShowroomTabPage : BasePage<ShowroomTabViewModel>
    {
        /// <summary>
        /// Current reload interaction; only the property setter changes it, so its handler is
        /// detached before a new instance is stored.
        /// </summary>
        private IMvxInteraction _interaction;
        private IMvxInteraction _expandedHeaderInteraction;

        public ShowroomTabPage()
        {
            InitializeComponent();
            // The item template is built with this page among its parent values.
            collectionView.ItemTemplate = new DataTemplate(new AlbumItemTemplate { parentValues = new object[] { this } }.LoadDataTemplate);
            headerView.PropertyChanged += HeaderView_PropertyChanged;
            // Removing each handler before adding it keeps exactly one subscription per event.
            inspirationWebView.Navigated -= InspirationWebView_Navigated;
            inspirationWebView.Navigated += InspirationWebView_Navigated;
            inspirationWebView.Navigating -= InspirationWebView_Navigating;
            inspirationWebView.Navigating += InspirationWebView_Navigating;
        }

        private void HeaderView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only height or vertical translation changes affect the spacers; other header
            // property changes are ignored.
            if (e.PropertyName != HeightProperty.PropertyName && e.PropertyName != TranslationYProperty.PropertyName) return;
            var headerHeight = headerView.Height;
            // Example: a header 200 high moved up by 50 (TranslationY -50) gives both spacers 150;
            // moved down by 30 gives the top spacer 170 and the no-albums spacer 230.
            topContentView.HeightRequest = headerHeight - Math.Abs(headerView.TranslationY);
            noAlbumsTopContentView.HeightRequest = headerHeight + headerView.TranslationY;
        }

        public IMvxInteraction Interaction
        {
            get => _interaction;
            set
            {
                // The old interaction is unsubscribed so its requests no longer reach this page.
                if (_interaction != null)
                {
                    _interaction.Requested -= Interaction_Requested;
                }

                _interaction = value;
                // A null value leaves no handler attached after the old handler is removed.
                if (_interaction != null)
                {
                    _interaction.Requested += Interaction_Requested;
                }
            }
        }

        public IMvxInteraction ExpandHeaderInteraction
        {
            get => _expandedHeaderInteraction;
            // Same handler swap as Interaction, for header-expand requests.
            set
            {
                if (_expandedHeaderInteraction != null)
                {
                    _expandedHeaderInteraction.Requested -= ExpandHeaderInteraction_Requested;
                }

                _expandedHeaderInteraction = value;
                if (_expandedHeaderInteraction != null)
                {
                    _expandedHeaderInteraction.Requested += ExpandHeaderInteraction_Requested;
                }
            }
        }

        public double FooterHeight
        {
            get => (double)GetValue(FooterHeightProperty);
            set => SetValue(FooterHeightProperty, value);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // These paths resolve against the new binding context, so each view model's
            // interactions replace the previous ones through the bindable-property callbacks.
            var interactionBinding = new Binding { Path = nameof(ViewModel.ReloadInspirationInteraction) };
            SetBinding(InteractionProperty, interactionBinding);
            var expandHeaderInteractionBinding = new Binding { Path = nameof(ViewModel.ExpandHeaderInteraction) };
            SetBinding(ExpandHeaderInteractionProperty, expandHeaderInteractionBinding);

            // Combines the grid height, the item count turned into a height, and the header
            // height; the converted result becomes FooterHeight, which the change callback turns
            // into a collection view footer.
            var multiBinding = new MultiBinding
            {
                Converter = new BottomContentHeightConverter(),
                Bindings = new Collection<BindingBase>
                {
                    new Binding{Source = gridForHeight, Path = nameof(Grid.Height)},
                    new Binding
                    {
                        Source = collectionView, Path = $"{nameof(collectionView.ItemsSource)}.Count",
                        Converter = new CollectionViewHeightConverter()
                    },
                    new Binding { Source = headerView, Path = nameof(headerView.Height)}
                }
            };
            
            SetBinding(FooterHeightProperty, multiBinding);
        }

        /// <summary>
        /// Assigning through the property rather than the field makes the handler swap happen.
        /// </summary>
        private static void OnInteractionChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as ShowroomTabPage).Interaction = (IMvxInteraction) newValue;
        }

        private static void OnExpandHeaderInteractionChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as ShowroomTabPage).ExpandHeaderInteraction = (IMvxInteraction)newValue;
        }

        private static void OnFooterHeightChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(bindable is ShowroomTabPage page))
                return;
            var collectionView = page.collectionView;

            // A value of exactly 0.1 removes the footer; any other value creates a new spacer
            // footer, e.g. 250 gives a ContentView with HeightRequest 250.
            if (newValue is double d && d == 0.1 && collectionView != null)
            {
                collectionView.Footer = null;
            }
            else if (!(newValue is double) || (double)newValue != 0.1)
            {
                if (collectionView != null)
                {
                    collectionView.Footer = new ContentView() {HeightRequest = (double)newValue};
                }
            }
        }

        private void InspirationWebView_Navigating(object sender, WebNavigatingEventArgs e)
        {
            // Back, forward and refresh navigations pass through untouched.
            if (e.NavigationEvent != WebNavigationEvent.NewPage)
                return;

            // Matches ".pdf" anywhere in the URL, ignoring case; the web view stays on its page
            // and the URL goes to the download command, and navigation is cancelled even when the
            // command is null.
            if (Regex.IsMatch(e.Url, Regex.Escape(".pdf"), RegexOptions.IgnoreCase))
            {
                ViewModel.DownloadDocumentCommand?.Execute(e.Url);
                e.Cancel = true;
            }
            else
            {
                // Slashes are stripped from both sides, so a URL with or without a trailing slash
                // still matches the inspiration source.
                var urlWithoutSlashes = e.Url.Replace("/", string.Empty);
                var source = ViewModel.ShowRoomInspirationSource.Replace("/", string.Empty);
                if (urlWithoutSlashes.Equals(source, StringComparison.InvariantCulture))
                {
                    // Set only for the inspiration source itself; InspirationWebView_Navigated
                    // clears it.
                    ViewModel.IsInspirationDataLoading = true;
                }
            }
        }

        private void InspirationWebView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            _ = headerView.Height;
            // Cleared for every result, success or failure.
            ViewModel.IsInspirationDataLoading = false;
            // Only timeout or failure changes the connection flag; a successful load does not set
            // it back to true here.
            if (e.Result == WebNavigationResult.Timeout || e.Result == WebNavigationResult.Failure)
            {
                ViewModel.HasInternetConnection = false;
            }
        }

        private void Interaction_Requested(object sender, EventArgs eventArgs)
        {
            // Reassigning the source reloads the page, and the matching URL then sets the loading
            // flag in InspirationWebView_Navigating.
            inspirationWebView.Source = ViewModel.ShowRoomInspirationSource;
        }

        private void ExpandHeaderInteraction_Requested(object sender, EventArgs eventArgs)
        {
            // The reset is not awaited, so the sort menu snaps back at once while the header may
            // still be animating.
            headerView.ResetHeaderAsync();
            sortMenu.TranslationY = 0;
        }

        private void GenericTabButtonView_IsSelectedChanged(object sender, EventArgs e)
        {
            // Deselection events are ignored; only a newly selected tab button is scrolled,
            // animated, to the centre of the mini tab strip.
            if (!(sender is GenericTabButtonView tabButton) || !tabButton.IsSelected)
                return;
            miniTabScrollView.ScrollToAsync(tabButton, ScrollToPosition.Center, true);
        }
    }
}
