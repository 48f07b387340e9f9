/*
 * Implements a row control whose content grid slides left to reveal a strip of tappable action
 * icons, one for each visible entry in SwipeViews. OnApplyTemplate fetches the gesture view and
 * both grids, so it has to run before any gesture, swipe or reset touches them. A left swipe
 * records the bound item in CurrentSwipedItem, rebuilds the action strip and translates the
 * content. A timer then slides it back after three seconds. A right swipe, a tap on an open row,
 * or any change to ResetSwipedItem closes the row, while a tap on a closed row runs Command with
 * the binding context. When the binding context equals InitialSwipedItem, the row opens briefly
 * once and then closes again.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using FFImageLoading.Svg.Forms;
using MvvmCross;
using RenroFen.Forms.Helpers;
using RenroFen.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GenericSwipeView : ContentView
    {
        /// <summary>
        /// Width of each action column in the strip; the revealed width is a multiple of it.
        /// </summary>
        private const int ConstItemWidth = 64;
        /// <summary>
        /// Icon width and height inside each action column.
        /// </summary>
        private const int ConstIconWidth = 30;
        private const int ConstantAnimationDelay = 1000;
        /// <summary>
        /// Milliseconds an opened row stays open before the timer closes it.
        /// </summary>
        private const int ConstantResetSwipeTimeout = 3000;
        /// <summary>
        /// One grid per SwipeViews entry, in the same order, so index i here matches SwipeViews[i]
        /// when BuildRightSideItems applies visibility.
        /// </summary>
        private readonly System.Collections.Generic.List<Grid> _itemsGrid = new System.Collections.Generic.List<Grid>();
        private double _swipeViewWidth;
        /// <summary>
        /// Next free column in the swipe strip; column 0 holds the leading separator, so the first
        /// item goes in column 1.
        /// </summary>
        private int _columnIndex;
        private SwipeGestureView _mainSwipeGestureView;
        private Grid _contentGrid;
        private Grid _swipeViewsGrid;
        /// <summary>
        /// Timer for the current open swipe; it is replaced on every swipe, and a non-null value
        /// also stops the initial demo swipe from running.
        /// </summary>
        private IAdvancedTimerService _timerService;

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(
                nameof(Command),
                typeof(ICommand),
                typeof(GenericSwipeView),
                null,
                BindingMode.OneWay);

        public static readonly BindableProperty CurrentSwipedItemProperty =
            BindableProperty.Create(
                nameof(CurrentSwipedItem),
                typeof(object),
                typeof(GenericSwipeView),
                null,
                BindingMode.OneWay);

        /// <summary>
        /// Any change to this value, whatever it is, closes this row with animation, so one bound
        /// value can close every row that shares it.
        /// </summary>
        public static readonly BindableProperty ResetSwipedItemProperty =
            BindableProperty.Create(
                nameof(ResetSwipedItem),
                typeof(object),
                typeof(GenericSwipeView),
                null,
                BindingMode.OneWay,
                propertyChanged: OnResetSwipedItemPropertyChanged);

        public static readonly BindableProperty InitialSwipedItemProperty =
            BindableProperty.Create(
                nameof(InitialSwipedItem),
                typeof(object),
                typeof(GenericSwipeView),
                null,
                BindingMode.OneWay);

        public static readonly BindableProperty SwipeViewsProperty =
            BindableProperty.Create(
                nameof(SwipeViews),
                typeof(ObservableCollection<SwipeItemView>),
                typeof(GenericSwipeView),
                null,
                BindingMode.OneWay);

        public GenericSwipeView()
        {
            // Set per instance before InitializeComponent so the collection is non-null and is not
            // shared, since the registered default is null.
            SwipeViews = new ObservableCollection<SwipeItemView>();

            InitializeComponent();
        }

        #region Command Property

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        #endregion

        #region SwipedItem Property
        public object CurrentSwipedItem
        {
            get => GetValue(CurrentSwipedItemProperty);
            set => SetValue(CurrentSwipedItemProperty, value);
        }
        #endregion

        #region ResetSwipedItem Property
        public object ResetSwipedItem
        {
            get => GetValue(ResetSwipedItemProperty);
            set => SetValue(ResetSwipedItemProperty, value);
        }
        #endregion

        #region InitialSwipedItem Property
        public object InitialSwipedItem
        {
            get => GetValue(InitialSwipedItemProperty);
            set => SetValue(InitialSwipedItemProperty, value);
        }
        #endregion

        #region SwipeViews Property
        public ObservableCollection<SwipeItemView> SwipeViews
        {
            get => (ObservableCollection<SwipeItemView>)GetValue(SwipeViewsProperty);
            set => SetValue(SwipeViewsProperty, value);
        }
        #endregion

        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _mainSwipeGestureView = (SwipeGestureView)GetTemplateChild("mainSwipeGestureView");
            // The handlers are attached here rather than in the constructor because the gesture
            // view only exists once the template is applied.
            _mainSwipeGestureView.Tapped += MainSwipeGestureGrid_Tapped;
            _mainSwipeGestureView.SwipeLeft += MainSwipeGestureGrid_SwipeLeft;
            _mainSwipeGestureView.SwipeRight += MainSwipeGestureGrid_SwipeRight;

            _contentGrid = (Grid)GetTemplateChild("contentGrid");
            _swipeViewsGrid = (Grid)GetTemplateChild("swipeViewsGrid");

            InitializeSwipeViewsGrid();

        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // A rebound row starts closed unless it is the item meant to play the initial swipe.
            if (InitialSwipedItem == null)
            {
                ResetSwipe();
            }

            if (Content != null)
            {
                // These handlers are detached before being attached on every binding-context change,
                // so each rebind keeps a single subscription.
                Content.SizeChanged -= OnPresentedContent_SizeChanged;
                Content.SizeChanged += OnPresentedContent_SizeChanged;
                DeviceDisplay.MainDisplayInfoChanged -= OnMainDisplayInfoChanged;
                DeviceDisplay.MainDisplayInfoChanged += OnMainDisplayInfoChanged;
            }


            // Not awaited: the demo swipe runs on its own while binding continues.
            DoPerformInitialSwipeAsync();
        }

        private static void OnResetSwipedItemPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var swipeView = ((GenericSwipeView)bindable);
            // Passing true animates the close rather than snapping back.
            swipeView.ResetSwipe(true);
        }

        private void MainSwipeGestureGrid_Tapped(object sender, EventArgs e)
        {
            // A nonzero offset means the row is open, so a tap only closes it and does not run
            // Command.
            if (_contentGrid.TranslationX != 0)
            {
                ResetSwipe(true);
            }
            else
            {
                if (Command != null && Command.CanExecute(BindingContext))
                {
                    Command.Execute(BindingContext);
                }
            }
        }

        private void MainSwipeGestureGrid_SwipeLeft(object sender, EventArgs e)
        {
            // Recorded before the swipe so listeners see which item is open.
            CurrentSwipedItem = BindingContext;
            PerformSwipe();
        }

        private void MainSwipeGestureGrid_SwipeRight(object sender, EventArgs e)
        {
            ResetSwipe(true);
        }

        private async Task DoPerformInitialSwipeAsync()
        {
            // Waits 300 ms, then checks again, because the row may have been rebound to another
            // item during the delay. A non-null timer means a swipe has already happened, and then
            // the demo is skipped.
            if (BindingContext != null && BindingContext.Equals(InitialSwipedItem))
            {
                await Task.Delay(300).ConfigureAwait(true);

                if (BindingContext.Equals(InitialSwipedItem) && _timerService == null)
                {
                    PerformSwipe();
                    await Task.Delay(ConstantAnimationDelay).ConfigureAwait(true);
                    ResetSwipe(true);
                    // Cleared so later rebinds of this row do not repeat the demo.
                    InitialSwipedItem = null;
                }
            }
        }

        private void BuildRightSideItems()
        {
            // Rebuilt from scratch on every swipe, so changes to SwipeViews or to item visibility
            // take effect on the next open.
            _columnIndex = 1;
            _itemsGrid.Clear();

            InitializeSwipeViewsGrid();
            foreach (var swipeItem in SwipeViews)
            {
                _swipeViewsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ConstItemWidth) });
                var itemGrid = new Grid { BackgroundColor = Color.White, ColumnSpacing = 0 };
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1) });
                _swipeViewsGrid.Children.Add(itemGrid);
                Grid.SetRow(itemGrid, 0);
                Grid.SetColumn(itemGrid, _columnIndex);
                Grid.SetRowSpan(itemGrid, 2);

                // The icon is loaded as an embedded SVG resource named after swipeItem.Image,
                // which also forms the automation id.
                var imageControl = new SvgCachedImage {AutomationId = "projectListItem" + swipeItem.Image};
                itemGrid.Children.Add(imageControl);
                imageControl.BackgroundColor = Color.White;
                imageControl.WidthRequest = ConstIconWidth;
                imageControl.HeightRequest = ConstIconWidth;
                imageControl.HorizontalOptions = LayoutOptions.Center;
                imageControl.Source = SvgImageSource.FromResource("RenroFen.Forms.SVG." + swipeItem.Image + ".svg");
                Grid.SetColumn(imageControl, 0);

                var seporatorView = new BoxView();
                // Each item grid has a 1-unit right column holding a grey separator after the
                // icon.
                seporatorView.BackgroundColor = (Color)pageResourceDictionary["SmokeGreyColor"];
                itemGrid.Children.Add(seporatorView);
                Grid.SetColumn(seporatorView, 1);

                TapHelper.SetCommand(itemGrid,
                    swipeItem.Command);

                TapHelper.SetCommandParameter(itemGrid,
                    BindingContext);

                _itemsGrid.Add(itemGrid);
                _columnIndex++;
            }

            int swipeViewIndex = 0;
            int swipeViewVisibleIndex = 0;

            if (_itemsGrid != null)
            {
                foreach (var item in _itemsGrid)
                {
                    // Each SwipeItemView gets the row's binding context before IsItemVisible is
                    // read, so visibility can depend on the item. Hidden items keep their grid but
                    // their column is collapsed to width 0, at index + 1 because column 0 is the
                    // separator.
                    SwipeViews[swipeViewIndex].BindingContext = BindingContext;
                    if (!SwipeViews[swipeViewIndex].IsItemVisible)
                        _swipeViewsGrid.ColumnDefinitions[swipeViewIndex + 1].Width = new GridLength(0);
                    else
                    {
                        TapHelper.SetCommandParameter(item,
                            BindingContext);

                        swipeViewVisibleIndex++;
                    }
                    swipeViewIndex++;
                }

                // A white filler sits in the column after the last item, and a grey line in row 1
                // spans every column before it.
                var fillerGrid = new Grid { BackgroundColor = Color.White };
                fillerGrid.ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = new GridLength(1)
                });

                _swipeViewsGrid.Children.Add(fillerGrid);
                Grid.SetRow(fillerGrid, 0);
                Grid.SetColumn(fillerGrid, _columnIndex);
                Grid.SetRowSpan(fillerGrid, 2);
                var boxView = new BoxView();
                boxView.BackgroundColor = (Color)pageResourceDictionary["SmokeGreyColor"];
                _swipeViewsGrid.Children.Add(boxView);
                Grid.SetColumn(boxView, 0);
                Grid.SetRow(boxView, 1);
                Grid.SetColumnSpan(boxView, _columnIndex);

                // Only visible items count. For example, three items with two visible give 64 * 2
                // + 2 = 130, and that becomes the width of the content grid's second column.
                _swipeViewWidth = ConstItemWidth * swipeViewVisibleIndex + 2;
                _contentGrid.ColumnDefinitions[1].Width = _swipeViewWidth;
            }
        }

        private void InitializeSwipeViewsGrid()
        {
            // Clears the strip and leaves only column 0, a 1-unit separator spanning both rows.
            _swipeViewsGrid.Children.Clear();
            _swipeViewsGrid.ColumnDefinitions.Clear();
            _swipeViewsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1) });

            var seporatorView = new BoxView();
            seporatorView.BackgroundColor = (Color)pageResourceDictionary["SmokeGreyColor"];
            _swipeViewsGrid.Children.Add(seporatorView);
            Grid.SetColumn(seporatorView, 0);
            Grid.SetRow(seporatorView, 0);
            Grid.SetRowSpan(seporatorView, 2);
        }

        void OnTimerElapsed(object o, EventArgs e)
        {
            ResetSwipe(true);
        }

        /// <summary>
        /// Builds the strip first, because the slide distance comes from the width it computes.
        /// </summary>
        private void PerformSwipe()
        {
            BuildRightSideItems();

            // A width of 2 or less means no visible item, so nothing slides and no timer starts.
            if (_swipeViewWidth > 2)
            {
                // The move is not awaited, so the close timer starts while the 250 ms slide is
                // still running.
                _contentGrid.TranslateTo(-_swipeViewWidth, 0, 250);

                // Any earlier timer is stopped and disposed so that repeated swipes keep only one
                // pending close.
                if (_timerService != null)
                {
                    _timerService.StopTimer();
                    _timerService.Dispose();
                }

                // A fresh timer is resolved from the MvvmCross container on each swipe; the
                // null-conditional calls allow resolution to yield null.
                _timerService = Mvx.IoCProvider.Resolve<IAdvancedTimerService>();
                _timerService?.InitTimer(ConstantResetSwipeTimeout, OnTimerElapsed);
                _timerService?.StartTimer();
            }
        }

        private void ResetSwipe(bool animated = false)
        {
            // Runs on the main thread because the timer callback and property changes can call
            // this from elsewhere.
            Device.InvokeOnMainThreadAsync(async () =>
            {
                // A row that is already closed is left alone, and CurrentSwipedItem is not cleared
                // in that case.
                if (_contentGrid.TranslationX != 0)
                {
                    if (animated)
                        await _contentGrid.TranslateTo(0, 0, 250).ConfigureAwait(true);
                    else
                        _contentGrid.TranslationX = 0;

                    // The timer is only stopped here; PerformSwipe disposes it when it replaces
                    // it. CurrentSwipedItem is cleared after the slide back finishes.
                    _timerService?.StopTimer();
                    CurrentSwipedItem = null;
                }
            });
        }

        private void OnPresentedContent_SizeChanged(object sender, EventArgs e)
        {
            // Sets the content column to the screen width in device-independent units. For
            // example, 1080 px at density 2.625 gives about 411.4, so the action column lies just
            // past it until the grid is translated.
            _contentGrid.ColumnDefinitions[0].Width = DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density;
        }

        private void OnMainDisplayInfoChanged(object sender, DisplayInfoChangedEventArgs e)
        {
            // Display changes such as rotation recompute the width on the main thread and force a
            // layout so the new width applies at once.
            Device.BeginInvokeOnMainThread(() =>
            {
                _contentGrid.ColumnDefinitions[0].Width = DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density;
                _contentGrid.ForceLayout();
            });
        }
    }
}
