/*
 * Builds a tappable card in code: an icon, a bold title and a description, stacked inside a Frame.
 * Each child is bound to one of the card's own bindable properties, so setting CardTitle,
 * CardDescription or IconSource, directly or through a binding, updates the matching child. A tap
 * on the card runs OnTapCommand with a null parameter, and only when the command exists and can
 * execute.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace RenroFen.Forms.CustomControls
{
    /// <summary>
    /// A tappable card: icon, title and description; a tap runs OnTapCommand.
    /// </summary>
    public class CardView : ContentView
    {
        /// <summary>
        /// None of the four properties is given a default value or binding mode, so each starts as
        /// null and binds one way.
        /// </summary>
        public static readonly BindableProperty CardTitleProperty = BindableProperty.Create(
            nameof(CardTitle),
            typeof(string),
            typeof(CardView));

        public static readonly BindableProperty CardDescriptionProperty = BindableProperty.Create(
            nameof(CardDescription),
            typeof(string),
            typeof(CardView));

        public static readonly BindableProperty IconSourceProperty = BindableProperty.Create(
            nameof(IconSource),
            typeof(ImageSource),
            typeof(CardView));

        public static readonly BindableProperty OnTapCommandProperty = BindableProperty.Create(
            nameof(OnTapCommand),
            typeof(ICommand),
            typeof(CardView));

        public CardView()
        {
            var icon = new Image { HeightRequest = 40, HorizontalOptions = LayoutOptions.Start };
            // The binding source is the card itself, not its BindingContext. The children
            // therefore follow the card's properties, while those properties can still be bound to
            // a view model by whoever uses the card.
            icon.SetBinding(Image.SourceProperty, new Binding(nameof(IconSource), source: this));
            var title = new Label { FontAttributes = FontAttributes.Bold };
            title.SetBinding(Label.TextProperty, new Binding(nameof(CardTitle), source: this));
            var description = new Label();
            description.SetBinding(Label.TextProperty, new Binding(nameof(CardDescription), source: this));
            Content = new Frame { Content = new StackLayout { Children = { icon, title, description } } };

            var tap = new TapGestureRecognizer();
            tap.Tapped += (sender, e) =>
            {
                // Comparing with true covers both cases: a null command gives null and one that
                // cannot execute gives false, and either way nothing runs.
                if (OnTapCommand?.CanExecute(null) == true)
                    OnTapCommand.Execute(null);
            };
            // The recognizer is attached to the card itself rather than to the Frame or its
            // children.
            GestureRecognizers.Add(tap);
        }

        public string CardTitle
        {
            get => (string)GetValue(CardTitleProperty);
            set => SetValue(CardTitleProperty, value);
        }

        public string CardDescription
        {
            get => (string)GetValue(CardDescriptionProperty);
            set => SetValue(CardDescriptionProperty, value);
        }

        public ImageSource IconSource
        {
            get => (ImageSource)GetValue(IconSourceProperty);
            set => SetValue(IconSourceProperty, value);
        }

        public ICommand OnTapCommand
        {
            get => (ICommand)GetValue(OnTapCommandProperty);
            set => SetValue(OnTapCommandProperty, value);
        }
    }
}
