/*
 * Stacks a header view above a content view made from ContentTemplate. Setting Header moves the
 * shared tap recognizer from the old header to the new one, and each tap flips IsExpanded, which
 * is two-way and so also writes back to its binding. UpdateContent runs when IsExpanded or
 * ContentTemplate changes. It builds the content the first time the expander is expanded with a
 * template present, and after that it only toggles the content's visibility.
 */
using Xamarin.Forms;

namespace RenroFen.Forms.CustomControls
{
    /// <summary>
    /// The Expander the pages use, which Xamarin.Forms 5 no longer holds: a header that shows
    /// or hides, on each tap, the content built once from ContentTemplate.
    /// </summary>
    public class Expander : StackLayout
    {
        public static readonly BindableProperty HeaderProperty = BindableProperty.Create(nameof(Header), typeof(View), typeof(Expander),
            propertyChanged: (bindable, oldValue, newValue) => ((Expander)bindable).OnHeaderChanged((View)oldValue, (View)newValue));

        public static readonly BindableProperty ContentTemplateProperty = BindableProperty.Create(nameof(ContentTemplate), typeof(DataTemplate), typeof(Expander),
            propertyChanged: (bindable, oldValue, newValue) => ((Expander)bindable).UpdateContent());

        public static readonly BindableProperty IsExpandedProperty = BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(Expander), false, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((Expander)bindable).UpdateContent());

        /// <summary>
        /// One recognizer is reused across headers, so removing it from the old header stops taps
        /// on a replaced header from toggling the expander.
        /// </summary>
        private readonly TapGestureRecognizer _headerTap = new TapGestureRecognizer();
        private View _content;

        public Expander()
        {
            Spacing = 0;
            _headerTap.Tapped += (sender, e) => IsExpanded = !IsExpanded;
        }

        public View Header
        {
            get => (View)GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }

        public DataTemplate ContentTemplate
        {
            get => (DataTemplate)GetValue(ContentTemplateProperty);
            set => SetValue(ContentTemplateProperty, value);
        }

        public bool IsExpanded
        {
            get => (bool)GetValue(IsExpandedProperty);
            set => SetValue(IsExpandedProperty, value);
        }

        private void OnHeaderChanged(View oldHeader, View header)
        {
            if (oldHeader != null)
            {
                oldHeader.GestureRecognizers.Remove(_headerTap);
                Children.Remove(oldHeader);
            }
            if (header != null)
            {
                header.GestureRecognizers.Add(_headerTap);
                // Index 0 keeps the header above the content even when the content was added
                // before the header was set.
                Children.Insert(0, header);
            }
        }

        private void UpdateContent()
        {
            if (IsExpanded && _content == null && ContentTemplate != null)
            {
                // The content is built only once: a later ContentTemplate change neither rebuilds
                // nor replaces it. While the expander is collapsed and no content exists yet,
                // nothing is created.
                _content = (View)ContentTemplate.CreateContent();
                Children.Add(_content);
            }
            if (_content != null)
                _content.IsVisible = IsExpanded;
        }
    }
}
