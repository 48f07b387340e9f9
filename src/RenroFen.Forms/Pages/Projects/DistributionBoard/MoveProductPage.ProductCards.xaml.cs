/*
 * Shows the products of one rail product group as tappable cards whenever the view model raises
 * its product-selected interaction. The bindable property's change callback subscribes
 * ProductSelected to whichever interaction gets bound, and InitializeBindings wires the header,
 * banner and mainView to the view model. For a request arriving on the main thread,
 * ProductSelected rebuilds productsStackLayout by filtering
 * DistributionRailModel.RailProductsGroups on the request's group id. It passes the result to
 * MakeList, which draws one card per product or falls back to MakeNoElementsMessage. Tapping any
 * card runs the field selector's close command.
 */
using System;
using System.Linq;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Forms.Views;
using MvvmCross.ViewModels;
using RenroFen.Forms.CustomControls;
using RenroFen.Forms.Helpers;
using RenroFen.Helpers;
using RenroFen.Localization;
using RenroFen.Models;
using RenroFen.ViewModels.Projects.DistributionBoard;
using Xamarin.Forms;
// ReSharper disable PossibleInvalidOperationException

namespace RenroFen.Forms.Pages.Projects.DistributionBoard
{
    public partial class MoveProductPage : BasePage<MoveProductViewModel>
    {
        /// <summary>
        /// Holds the interaction through which the view model asks the page to show a product
        /// group; one-way from the view model, null by default, with
        /// OnProductSelectedInteractionChanged reacting to each new value.
        /// </summary>
        public static readonly BindableProperty ProductSelectedInteractionProperty =
            BindableProperty.Create(nameof(ProductSelectedInteraction),
                typeof(IMvxInteraction<RailProductGroupModel>), typeof(MoveProductPage), null,
                defaultBindingMode: BindingMode.OneWay, propertyChanged: OnProductSelectedInteractionChanged);

        private static void OnProductSelectedInteractionChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Both type tests must pass, so a null or differently typed newValue leaves
            // subscriptions as they are.
            if (bindable is MoveProductPage page && newValue is IMvxInteraction<RailProductGroupModel> request)
            {
                page.ProductSelectedInteraction = request;
                EventHandler<MvxValueEventArgs<RailProductGroupModel>> productSelectedHandler = page.ProductSelected;

                // Removing before adding keeps this handler on the interaction at most once:
                // delegates built from the same method and target compare equal, so binding the
                // same interaction twice still runs ProductSelected once per request.
                page.ProductSelectedInteraction.Requested -= productSelectedHandler;
                page.ProductSelectedInteraction.Requested += productSelectedHandler;
            }
        }

        private void InitializeBindings()
        {
            // The set collects the bindings below and activates none of them until Apply.
            var set = this.CreateBindingSet<MoveProductPage, MoveProductViewModel>();

            set.Bind(header).For(h => h.CloseCommand).To(vm => vm.CloseCommand);
            set.Bind(header).For(h => h.SelectCommand).To(vm => vm.CancelSelectionCommand);
            // Both header conditions take the whole FieldSelectorViewModel through
            // CombinerConverter, so each is computed from that same source object.
            set.Bind(header).For(h => h.ShowSelectButtonConditions).To(vm => vm.FieldSelectorViewModel)
                .WithConversion<CombinerConverter>();
            set.Bind(header).For(h => h.ShowSelectionTopBarConditions).To(vm => vm.FieldSelectorViewModel)
                .WithConversion<CombinerConverter>();

            set.Bind(message).For(l => l.IsVisible).To(vm => vm.IsBannerVisible);
            set.Bind(message).For(l => l.Text).To(vm => vm.BannerText);

            // The mainView targets are named by these strings as they stand: the rail order and
            // its two collections, then the three move commands.
            set.Bind(mainView).For("left").To(vm => vm.DistributionRailModel.Order);
            set.Bind(mainView).For("first").To(vm => vm.DistributionRailModel.PlaceholderModules);
            set.Bind(mainView).For("second").To(vm => vm.DistributionRailModel.RailProductsGroups);
            set.Bind(mainView).For("third").To(vm => vm.MoveLeftCommand);
            set.Bind(mainView).For("fourth").To(vm => vm.InterRailCommand);
            set.Bind(mainView).For("fifth").To(vm => vm.MoveRightCommand);

            // Without this call none of the bindings above take effect.
            set.Apply();
        }

        private void ProductSelected(object sender, MvxValueEventArgs<RailProductGroupModel> e)
        {
            // A request raised off the main thread is dropped, not marshalled, because the steps
            // below change on-screen views; a null Value also ends here.
            if (e.Value == null || !Xamarin.Essentials.MainThread.IsMainThread)
            {
                return;
            }
            // The list is reset to the nothing-found state first; MakeList clears it again when
            // there are products to show.
            productsStackLayout.Children.Clear();
            MakeNoElementsMessage();

            var groupId = e.Value.ProductGroup.Id;
            // Every entry sharing the group id is taken, the selected one included: entries with
            // ids 7, 7 and 3 and a request for 7 give two products. The query is lazy, so Any and
            // foreach in MakeList each run it against the current collection.
            var products = ViewModel.DistributionRailModel.RailProductsGroups.Where(x => x.ProductGroup.Id == groupId).Select(x => x.Product);
            MakeList(products);
        }

        /// <summary>
        /// Either shows the nothing-found card or replaces the list with one card per product,
        /// switching which scroll view is visible.
        /// </summary>
        private void MakeList(System.Collections.Generic.IEnumerable<ProductModel> products)
        {
            if (!products.Any())
            {
                MakeNoElementsMessage();
            }
            else
            {
                // Removes the placeholder card added before this call, so only product cards
                // remain.
                productsStackLayout.Children.Clear();
                // The placeholder scroll view is hidden only on this branch; the empty branch
                // keeps it showing.
                placeholderScrollView.IsVisible = false;

                foreach (var product in products)
                {
                    var productCard = new FrameExpanded
                    {
                        Padding = CalculateUIHelper.CalculatePadding(32, 16, 32, 16),
                        BackgroundColor = Color.White,
                        CornerRadius = 40,
                        Margin = new Thickness(32, 16, 32, 4),
                        HeightRequest = DvScreenHelper.GetSize(100),
                        Content = new StackLayout
                        {
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Spacing = 10,
                            Orientation = StackOrientation.Horizontal,
                            Children =
                            {
                                new Label
                                {
                                    // The name label fills the remaining width, pushing the length
                                    // and the "MM" label to the card's right edge.
                                    Text = product.Name,
                                    VerticalTextAlignment = TextAlignment.Center,
                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                    HorizontalTextAlignment = TextAlignment.Start,
                                    FontAttributes = FontAttributes.None,
                                    TextColor = (Color)Application.Current.Resources["MainDarkGreyColor"],
                                    FontSize = FontContainerSizes.FontSizeS
                                },
                                new Label
                                {
                                    Text = product.Length.ToString(),
                                    VerticalTextAlignment = TextAlignment.Center,
                                    HorizontalOptions = LayoutOptions.End,
                                    HorizontalTextAlignment = TextAlignment.End,
                                    FontAttributes = FontAttributes.None,
                                    TextColor = (Color)Application.Current.Resources["MainLightGreyColor"],
                                    FontSize = FontContainerSizes.FontSizeS
                                },
                                new Label
                                {
                                    Text = "MM",
                                    VerticalTextAlignment = TextAlignment.Center,
                                    HorizontalOptions = LayoutOptions.End,
                                    HorizontalTextAlignment = TextAlignment.End,
                                    FontAttributes = FontAttributes.None,
                                    TextColor = (Color)Application.Current.Resources["MainLightGreyColor"],
                                    FontSize = FontContainerSizes.FontSizeS
                                }
                            }
                        }
                    };

                    var tapGestureRecognizer = new TapGestureRecognizer();
                    // The handler ignores which card was tapped; each card runs the same close
                    // command, and the async lambda lets the tap event return before the command
                    // finishes.
                    tapGestureRecognizer.Tapped += async (s, e) =>
                    {
                        await ViewModel.FieldSelectorViewModel.CloseCommand.ExecuteAsync();
                    };
                    productCard.GestureRecognizers.Add(tapGestureRecognizer);
                    productsStackLayout.Children.Add(productCard);
                }

                // The products scroll view is made visible only here, once at least one card has
                // been added.
                productsScrollView.IsVisible = true;
            }
        }

        /// <summary>
        /// Appends a card without clearing, so callers that need a fresh list must clear
        /// productsStackLayout first.
        /// </summary>
        private void MakeNoElementsMessage()
        {
            var nothingFoundCard = new FrameExpanded
            {
                Padding = CalculateUIHelper.CalculatePadding(32, 16, 32, 16),
                BackgroundColor = Color.White,
                CornerRadius = 40,
                Margin = new Thickness(32, 16, 32, 4),
                HeightRequest = DvScreenHelper.GetSize(100),
                Content = new StackLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Spacing = 10,
                    Orientation = StackOrientation.Horizontal,
                    Children =
                    {
                        new Label
                        {
                            // The title comes from the localization lookup, so it follows the
                            // current language.
                            Text = this.Lang()[LanguageKeys.NothingFoundTitle],
                            VerticalTextAlignment = TextAlignment.Center,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            HorizontalTextAlignment = TextAlignment.Start,
                            FontAttributes = FontAttributes.None,
                            TextColor = (Color)Application.Current.Resources["MainDarkGreyColor"],
                            FontSize = FontContainerSizes.FontSizeS
                        },
                        new Label
                        {
                            Text = "MM",
                            VerticalTextAlignment = TextAlignment.Center,
                            HorizontalOptions = LayoutOptions.End,
                            HorizontalTextAlignment = TextAlignment.End,
                            FontAttributes = FontAttributes.None,
                            TextColor = (Color)Application.Current.Resources["MainLightGreyColor"],
                            FontSize = FontContainerSizes.FontSizeS
                        }
                    }
                }
            };

            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += async (s, e) =>
            {
                // Selection mode is switched off before closing; tapping a product card closes
                // without touching SelectionMode.
                ViewModel.FieldSelectorViewModel.SelectionMode = false;
                await ViewModel.FieldSelectorViewModel.CloseCommand.ExecuteAsync();

            };
            nothingFoundCard.GestureRecognizers.Add(tapGestureRecognizer);

            productsStackLayout.Children.Add(nothingFoundCard);

            // Only the placeholder scroll view is made visible here; productsScrollView keeps
            // whatever visibility it had.
            placeholderScrollView.IsVisible = true;
        }
    }
}
