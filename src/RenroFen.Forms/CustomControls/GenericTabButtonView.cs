/*
 * Lays out a tab as a title label with a 16 horizontal margin above a 2-high underline that shows
 * only while IsSelected is true. It raises IsSelectedChanged, with the tab as sender, each time
 * IsSelected changes value.
 */
using System;
using Xamarin.Forms;

namespace RenroFen.Forms.CustomControls
{
    /// <summary>
    /// A tab of a tab strip: its title, underlined while selected. IsSelectedChanged lets the page
    /// scroll the strip to the tab just selected.
    /// </summary>
    public class GenericTabButtonView : ContentView
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(
            nameof(Title),
            typeof(string),
            typeof(GenericTabButtonView));

        public static readonly BindableProperty IsSelectedProperty = BindableProperty.Create(
            nameof(IsSelected),
            typeof(bool),
            typeof(GenericTabButtonView),
            propertyChanged: (bindable, oldValue, newValue) => ((GenericTabButtonView)bindable).IsSelectedChanged?.Invoke(bindable, EventArgs.Empty));

        public event EventHandler IsSelectedChanged;

        public GenericTabButtonView()
        {
            // CenterAndExpand lets the title take the height left above the underline and center
            // itself in it.
            var title = new Label { Margin = new Thickness(16, 0), VerticalOptions = LayoutOptions.CenterAndExpand };
            title.SetBinding(Label.TextProperty, new Binding(nameof(Title), source: this));
            var underline = new BoxView { HeightRequest = 2 };
            underline.SetBinding(IsVisibleProperty, new Binding(nameof(IsSelected), source: this));
            Content = new StackLayout { Spacing = 0, Children = { title, underline } };
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }
    }
}
