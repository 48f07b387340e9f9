/*
 * A white, vertically centred panel binds its two labels to its own Title and Message. It also
 * ties the activity indicator's spinning to its own IsVisible, so a page only has to show or hide
 * the view and set its texts.
 */
using Xamarin.Forms;

namespace RenroFen.Forms.CustomControls
{
    /// <summary>
    /// Covers the page while something is pending: an activity indicator, a title and a message.
    /// </summary>
    public class PendingView : ContentView
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(PendingView));

        public static readonly BindableProperty MessageProperty = BindableProperty.Create(nameof(Message), typeof(string), typeof(PendingView));

        public PendingView()
        {
            // The opaque white background hides whatever lies behind the view while it covers the
            // page.
            BackgroundColor = Color.White;
            var title = new Label { FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.Center };
            title.SetBinding(Label.TextProperty, new Binding(nameof(Title), source: this));
            var message = new Label { HorizontalTextAlignment = TextAlignment.Center };
            message.SetBinding(Label.TextProperty, new Binding(nameof(Message), source: this));
            var indicator = new ActivityIndicator();
            // Binding IsRunning to IsVisible stops the spinner whenever the view is hidden, so no
            // separate running flag is needed.
            indicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding(nameof(IsVisible), source: this));
            Content = new StackLayout { Padding = 32, VerticalOptions = LayoutOptions.Center, Children = { indicator, title, message } };
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public string Message
        {
            get => (string)GetValue(MessageProperty);
            set => SetValue(MessageProperty, value);
        }
    }
}
