using System;
using System.Windows.Input;
using FFImageLoading.Svg.Forms;
using RenroFen.Forms.MarkupExtensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExpandableHeaderView : ContentView
    {
        // Field names
        #region Constants

        private const double ConstantMinimumHeight = 60;                        //Minimum height of header

        private const string ConstantNameSearchView = "searchView";             //Search view layout
        private const string ConstantNameSearchBar = "searchBar";               //Search bar
        private const string ConstantNameUserIcon = "userIcon";                 //User icon
        private const string ConstantNameSettingsIcon = "settingsIcon";         //Settings icon
        private const string ConstantNameCompressedTitle = "compressedTitle";   //Label that will be visible in the minimized header
        private const string ConstantNameExpandedTitle = "expandedTitle";       //Label that will be visible in the expanded header
        private const string ConstantNameBoxView = "boxView";                   //Box view to anchor expanded title 

        #endregion

        #region Properties

        //Field variables
        private readonly AbsoluteLayout _userIcon;                     //User icon
        private readonly StackLayout _settingsIcon;                    //Settings icon
        private readonly StackLayout _searchView;                      //Search view layout
        private readonly Label _expandedTitle;                  //Label that will be visible in the expanded header
        private readonly Label _compressedTitle;                //Label that will be visible in the minimized header
        private readonly GenericSearchBarView _searchBar;              //Search bar
        private readonly ContentPresenter _contentPresenter;    //Content presenter
        private readonly BoxView _boxView;                      //Box view to anchor expanded title 
        private double _expandedTitleTranslationX = 0;          //Default translation value in x Axis


        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
        public string SearchPlaceholder
        {
            get { return (string)GetValue(SearchPlaceholderProperty); }
            set { SetValue(SearchPlaceholderProperty, value); }
        }

        public bool IsUserVisible
        {
            get { return (bool)GetValue(IsUserVisibleProperty); }
            set { SetValue(IsUserVisibleProperty, value); }
        }

        public bool IsSettingsVisible
        {
            get { return (bool)GetValue(IsSettingsVisibleProperty); }
            set { SetValue(IsSettingsVisibleProperty, value); }
        }
        public ICommand UserCommand
        {
            get { return (ICommand)GetValue(UserCommandProperty); }
            set { SetValue(UserCommandProperty, value); }
        }

        public ICommand SettingsCommand
        {
            get { return (ICommand)GetValue(SettingsCommandProperty); }
            set { SetValue(SettingsCommandProperty, value); }
        }

        public bool IsNotificationVisible
        {
            get { return (bool)GetValue(IsNotificationVisibleProperty); }
            set { SetValue(IsNotificationVisibleProperty, value); }
        }

        public bool IsSearchVisible
        {
            get { return (bool)GetValue(IsSearchVisibleProperty); }
            set { SetValue(IsSearchVisibleProperty, value); }
        }

        public ICommand SearchCommand
        {
            get { return (ICommand)GetValue(SearchCommandProperty); }
            set { SetValue(SearchCommandProperty, value); }
        }

        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(ExpandableHeaderView), default(string), BindingMode.TwoWay);

        public static readonly BindableProperty SearchPlaceholderProperty =
            BindableProperty.Create(nameof(SearchPlaceholder), typeof(string), typeof(ExpandableHeaderView), default(string), BindingMode.TwoWay);

        public static readonly BindableProperty IsUserVisibleProperty =
            BindableProperty.Create(nameof(IsUserVisible), typeof(bool), typeof(ExpandableHeaderView), false, BindingMode.TwoWay);

        public static readonly BindableProperty IsSettingsVisibleProperty =
            BindableProperty.Create(nameof(IsSettingsVisible), typeof(bool), typeof(ExpandableHeaderView), false, BindingMode.TwoWay);

        public static readonly BindableProperty UserCommandProperty =
            BindableProperty.Create(nameof(UserCommand), typeof(ICommand), typeof(ExpandableHeaderView), null, BindingMode.TwoWay);

        public static readonly BindableProperty SettingsCommandProperty =
            BindableProperty.Create(nameof(SettingsCommand), typeof(ICommand), typeof(ExpandableHeaderView), null, BindingMode.TwoWay);

        public static readonly BindableProperty IsNotificationVisibleProperty =
            BindableProperty.Create(nameof(IsNotificationVisible), typeof(bool), typeof(ExpandableHeaderView), false, BindingMode.TwoWay);

        public static readonly BindableProperty IsSearchVisibleProperty =
            BindableProperty.Create(nameof(IsSearchVisible), typeof(bool), typeof(ExpandableHeaderView), false, BindingMode.TwoWay, propertyChanged: OnIsSearchVisiblePropertyChanged);

        public static readonly BindableProperty SearchCommandProperty =
            BindableProperty.Create(nameof(SearchCommand), typeof(ICommand), typeof(ExpandableHeaderView), null, BindingMode.TwoWay);


        #endregion

        // Constructors, static methods and operators overload
        #region Contructors

        /// <inheritdoc />
        public ExpandableHeaderView()
        {
            // Template parts are looked up by their x:Name in the control template applied in
            // XAML; a cast that fails or a renamed element leaves the field null, and
            // CompressHeader, ExpandHeader and ResetHeader dereference these fields without
            // checks.
            InitializeComponent();
            _userIcon = GetTemplateChild(ConstantNameUserIcon) as AbsoluteLayout;
            _settingsIcon = GetTemplateChild(ConstantNameSettingsIcon) as StackLayout;
            _searchView = GetTemplateChild(ConstantNameSearchView) as StackLayout;
            _expandedTitle = GetTemplateChild(ConstantNameExpandedTitle) as Label;
            _compressedTitle = GetTemplateChild(ConstantNameCompressedTitle) as Label;
            _searchBar = GetTemplateChild(ConstantNameSearchBar) as GenericSearchBarView;
            _boxView = GetTemplateChild(ConstantNameBoxView) as BoxView;
            // The content presenter's height is added to the 60 point minimum, so anything placed
            // in the header's content stays on screen when the header is fully compressed.
            _contentPresenter = GetTemplateChild("contentPresenter") as ContentPresenter;

        }

        #endregion

        // Public and override methods
        #region Methods

        public void CompressHeader(double translation)
        {
            // Called with each scroll delta, negative while scrolling down. The whole header moves
            // up by TranslationY while the icons move down by the same amount, so they appear to
            // stay pinned at the top.
            var height = Height;                                                                                                //Get the height of the header
            var minimumTop = ConstantMinimumHeight + _contentPresenter.Height;                                                  //Get the amount of points from the top where scrolling must stop for the header to be min
            // TranslationY is zero or negative here, so adding a negative delta and taking the
            // absolute value gives the total distance scrolled. Example: header 300 high,
            // TranslationY -100, delta -20 leaves 180.
            var remainingHeight = height - Math.Abs(TranslationY + translation);                                                //Get the remaining height from the current position in the header
            var endPositionHorizontalTitle = (Width - _compressedTitle.Width) / 2;                                              //Set value for end position of title when header is minimized
            // Vertical offset that places the title centred in the 60 point top bar after the
            // header has moved up by height - minimumTop. The bar is not always 60 high because of
            // the content presenter.
            var endPositionVerticalTitle = (height - minimumTop) - (ConstantMinimumHeight - _compressedTitle.Height) / 2 - _compressedTitle.Height;        //Set value for end position of title vertically when header is minimized 
            // The ratio of the two label widths gives the scale at which the large title matches
            // the compact title. Example: widths 80 and 200 give 0.4.
            var scalingValue = _compressedTitle.Width / _expandedTitle.Width;                                                  //Set value of scaling factor to shrink Title

            // The first call stores the resting X offset of the large title, which is 16 in the
            // XAML. ExpandHeader uses it as the lower bound and ResetHeader restores it. A resting
            // value of exactly 0 would be read again on every call.
            if (_expandedTitleTranslationX == 0)                                                                                //Set the value of _expandedTitleTranslationX if is equal to 0, just in case no data binding is provided for
            {
                _expandedTitleTranslationX = _expandedTitle.TranslationX;
            }

            //Anchor expanded title to top left corner for better animation and handling
            _expandedTitle.AnchorX = 0;     //Anchor X value set to Left
            // The scale origin sits at the top-left corner, so the scaled label stays aligned with
            // its TranslationX and TranslationY targets. If the origin moves, the end positions no
            // longer line up.
            _expandedTitle.AnchorY = 0;     //Anchor Y value set to Top

            //Compress header
            if (remainingHeight < minimumTop)
            {
                // Once this scroll step would pass the limit, every element is snapped to its
                // final compressed state instead of moving by the delta, so large flings do not
                // overshoot.
                TranslationY = -(height - minimumTop);
                _userIcon.TranslationY = height - minimumTop;
                _settingsIcon.TranslationY = height - minimumTop;
                _expandedTitle.TranslationX = endPositionHorizontalTitle;
                _expandedTitle.Scale = scalingValue;
                _expandedTitle.TranslationY = endPositionVerticalTitle; //initial vertical position of label - vertical position of the label once compressed

                // The divider is shown only while the header is fully compressed; ExpandHeader and
                // ResetHeader hide it again.
                _boxView.IsVisible = true;

                if(IsSearchVisible)
                {
                    _searchView.TranslationY = height - minimumTop;

                    _searchBar.Opacity = 0;
                    _searchBar.IsTapEnabled = false;
                }
            }
            else
            {
                // The title's end Y offset relative to the top bar. Each step moves the title by
                // the same fraction of this value as the scroll makes of the full travel distance.
                var endPositionVerticalTitleReference = -((ConstantMinimumHeight - _compressedTitle.Height) / 2) - _compressedTitle.Height; //Keep absolutle value 

                TranslationY += translation;
                _userIcon.TranslationY -= translation;
                _settingsIcon.TranslationY -= translation;
                // Each step adds endPosition * |delta| / travel, capped at the end position.
                // Example: end 120, travel 240, delta 20 adds 10.
                _expandedTitle.TranslationX = Math.Min(
                        _expandedTitle.TranslationX + (endPositionHorizontalTitle - 0) / ((height - minimumTop) / Math.Abs(translation))
                        , endPositionHorizontalTitle);
                // The scale falls in proportion to the scroll, but never below the compact ratio.
                _expandedTitle.Scale = Math.Max(_expandedTitle.Scale - (scalingValue * Math.Abs(translation) / (height - minimumTop)),
                    scalingValue);
                _expandedTitle.TranslationY -= (translation - endPositionVerticalTitleReference / ((height - minimumTop) / Math.Abs(translation)));

                if (IsSearchVisible)
                {
                    // After a quarter of the scrollable distance, the inline search bar is hidden
                    // and can no longer be tapped, and the small search icon in the top bar takes
                    // over.
                    if (Math.Abs(TranslationY) > (height - ConstantMinimumHeight) / 4)
                    {
                        _searchView.IsVisible = true;
                        _searchView.TranslationY -= translation;
                        _searchBar.Opacity = 0;

                        _searchBar.IsTapEnabled = false;
                    }
                    else
                    {
                        _searchView.IsVisible = false;
                        _searchView.TranslationY -= translation;
                        _searchBar.IsVisible = true;

                        // The fade step is 1 / (quarter / |delta|), which is |delta| / quarter.
                        // Example: height 300 gives a quarter of 60, so a delta of 15 removes 0.25
                        // opacity.
                        _searchBar.Opacity -= (Math.Abs(translation) / ((height - ConstantMinimumHeight) / 4));

                        _searchBar.IsTapEnabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// scrollY is the scroll position of the page. Nothing changes once scrollY has reached the
        /// full travel distance (height - minimumTop), so expansion begins only as the page returns
        /// within that range.
        /// </summary>
        public void ExpandHeader(double translation, double scrollY)
        {
            var height = Height;                                                                                                        //Get the height of the header
            var minimumTop = ConstantMinimumHeight + _contentPresenter.Height;                                                                          //Get the amount of points from the top where scrolling must stop for the header to be min
            var endPositionHorizontalTitle = (Width - _compressedTitle.Width) / 2; //Set value for end position of title when header is minimized

            //Anchor expanded title to top left corner for better animation and handling
            _expandedTitle.AnchorX = 0;     //Anchor X value set to Left
            _expandedTitle.AnchorY = 0;     //Anchor Y value set to Top

            if ((height - minimumTop) > scrollY)
            {
                // The icons' counter-translation shrinks as the header comes back down, but never
                // below zero.
                _userIcon.TranslationY = Math.Max(_userIcon.TranslationY - translation, 0);
                _settingsIcon.TranslationY = Math.Max(_settingsIcon.TranslationY - translation, 0);
                _boxView.IsVisible = false;

                // At the top of the page, every value is restored exactly, so that rounding left
                // over from many small steps does not leave the header slightly misaligned.
                if (scrollY == 0)
                {
                    TranslationY = 0;
                    _userIcon.TranslationY = 0;
                    _settingsIcon.TranslationY = 0;
                    _expandedTitle.TranslationX = _expandedTitleTranslationX;
                    _expandedTitle.TranslationY = 0;
                    _expandedTitle.Scale = 1;
                    _searchView.TranslationY = 0;

                    _searchBar.Opacity = 1;
                    _searchBar.IsTapEnabled = true;
                }
                else
                {
                    var endPositionVerticalTitle = -((ConstantMinimumHeight - _compressedTitle.Height) / 2) - _compressedTitle.Height; //Keep absolutle value 

                    TranslationY += translation;
                    // The title moves back toward its resting X offset, clamped between that
                    // resting offset and the compressed end position.
                    _expandedTitle.TranslationX = Math.Max(_expandedTitleTranslationX, Math.Min(Math.Max(_expandedTitleTranslationX,
                          _expandedTitle.TranslationX)
                          - (endPositionHorizontalTitle - 0) / ((height - minimumTop) / Math.Abs(translation)), endPositionHorizontalTitle));
                    // The scale increases by |delta| / height and not by the travel distance, so
                    // it changes at a different rate than it did while compressing. It is capped
                    // at 1.
                    _expandedTitle.Scale = Math.Min(_expandedTitle.Scale + Math.Abs(translation) / height, 1);
                    _expandedTitle.TranslationY -= (translation + endPositionVerticalTitle / ((height - minimumTop) / Math.Abs(translation)));

                    if (IsSearchVisible)
                    {
                        if (Math.Abs(TranslationY) > (height - ConstantMinimumHeight) / 4)
                        {
                            _searchView.IsVisible = true;
                            _searchView.TranslationY -= translation;
                            _searchBar.Opacity = 0;

                            _searchBar.IsTapEnabled = false;
                        }
                        else
                        {
                            _searchView.IsVisible = false;
                            _searchView.TranslationY -= translation;
                            _searchBar.IsVisible = true;

                            _searchBar.Opacity += (Math.Abs(translation) / ((height - ConstantMinimumHeight) / 4));

                            _searchBar.IsTapEnabled = true;
                        }
                    }
                }

            }
        }

        public void ResetHeader()
        {
            TranslationY = 0;
            _userIcon.TranslationY = 0;
            _settingsIcon.TranslationY = 0;
            _searchView.TranslationY = 0;
            // 16 matches the TranslationX set on expandedTitle in the XAML; if one changes, the
            // other must change with it.
            _expandedTitle.TranslationX = 16;
            _expandedTitle.TranslationY = 0;
            _expandedTitle.Scale = 1;
            _boxView.IsVisible = false;
            // Like ExpandHeader at scrollY 0, this turns IsTapEnabled back on.
            _searchBar.Opacity = 1;
            _searchBar.IsTapEnabled = true;
        }
        
        /// <summary>
        /// IsVisible on the search bar is also set by a TemplateBinding; this handler applies the
        /// same change directly. A non-bool value, or a missing template part, is ignored.
        /// </summary>
        static void OnIsSearchVisiblePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var header = bindable as ExpandableHeaderView;

            if (header != null)
            {
                var searchBar = header.GetTemplateChild(ConstantNameSearchBar) as GenericSearchBarView;

                if (newValue is bool && (bool) newValue && searchBar is object)
                {
                    searchBar.IsVisible = true;
                }
                else if (newValue is bool && !(bool) newValue && searchBar is object)
                {
                    searchBar.IsVisible = false;
                }
            }
        }

        #endregion
    }
}
