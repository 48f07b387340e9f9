/*
 * Renders a notice about an obsolete product whose Description may contain anchor tags. Setting
 * Description runs a static changing callback. Text containing href is split by ProcessString into
 * plain and link sections, and CreateSpan turns these into styled spans shown as formatted text.
 * Any other text is shown as HTML. Link targets are pushed out through ReplacementLink, and the
 * callback uses the label and color that OnApplyTemplate fetches, so that method must run before
 * Description changes.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Input;
using RenroFen.Forms.ResourceDictionaries;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ObsoleteProductReplacementView : ContentView
    {
        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(
                "Title",
                typeof(string),
                typeof(ObsoleteProductReplacementView),
                null);

        /// <summary>
        /// The callback runs on propertyChanging, so it renders from the incoming newValue before
        /// the property stores it.
        /// </summary>
        public static readonly BindableProperty DescriptionProperty =
            BindableProperty.Create(
                "Description",
                typeof(string),
                typeof(ObsoleteProductReplacementView),
                null,
                propertyChanging: OnDescriptionPropertyChanging);

        public static readonly BindableProperty ReplacementProperty =
            BindableProperty.Create(
                "Replacement",
                typeof(string),
                typeof(ObsoleteProductReplacementView),
                null);

        /// <summary>
        /// OneWayToSource means the view writes this value out to the bound source; it is filled
        /// from link targets parsed out of Description.
        /// </summary>
        public static readonly BindableProperty ReplacementLinkProperty =
            BindableProperty.Create(
                "ReplacementLink",
                typeof(string),
                typeof(ObsoleteProductReplacementView),
                null,
                BindingMode.OneWayToSource);

        public static readonly BindableProperty GoToProductReplacementCommandProperty =
            BindableProperty.Create(
                "GoToProductReplacementCommand",
                typeof(ICommand),
                typeof(ObsoleteProductReplacementView),
                null);

        public static readonly BindableProperty GoToLinkCommandProperty =
            BindableProperty.Create(
                    "GoToLinkCommand",
                    typeof(ICommand),
                    typeof(ObsoleteProductReplacementView),
                    null);

        private string _replacementLink;

        private Color _linkColor = Color.Blue; //fallback color

        private Label _descriptionLabel;

        public ObsoleteProductReplacementView()
        {
            InitializeComponent();
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public string Description
        {
            get => (string)GetValue(DescriptionProperty);
            set => SetValue(DescriptionProperty, value);
        }

        public string Replacement
        {
            get => (string)GetValue(ReplacementProperty);
            set => SetValue(ReplacementProperty, value);
        }

        public string ReplacementLink
        {
            get => (string)GetValue(ReplacementLinkProperty);
            set => SetValue(ReplacementLinkProperty, value);
        }

        public ICommand GoToProductReplacementCommand
        {
            get => (ICommand)GetValue(GoToProductReplacementCommandProperty);
            set => SetValue(GoToProductReplacementCommandProperty, value);
        }

        public ICommand GoToLinkCommand
        {
            get => (ICommand)GetValue(GoToLinkCommandProperty);
            set => SetValue(GoToLinkCommandProperty, value);
        }

        /// <summary>
        /// Looks up the link color in this view's own resources, keeping blue when the key is
        /// absent, and caches the named template child that the description callback writes to.
        /// </summary>
        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (Resources.TryGetValue("DarkOrangeColor", out var darkOrange))
                _linkColor = (Color)darkOrange;

            _descriptionLabel = (Label)GetTemplateChild("descriptionLabel");
        }

        private static void OnDescriptionPropertyChanging(BindableObject bindable, object oldValue, object newValue)
        {
            // Returns without rendering when the new value is null or not a string, so clearing
            // Description leaves the previous label contents in place.
            if (!(bindable is ObsoleteProductReplacementView replacementView) ||
                !(newValue is string description))
                return;

            // Only the substring href is tested, so any text mentioning it takes the span path.
            if (description.Contains("href"))
            {
                var formattedString = new FormattedString();
                foreach (var stringSection in ProcessString(description))
                {
                    // With several anchors each one overwrites ReplacementLink, so the last
                    // non-empty target wins.
                    if (!string.IsNullOrEmpty(stringSection.Link))
                        replacementView.ReplacementLink = stringSection.Link;

                    formattedString.Spans.Add(CreateSpan(replacementView.GoToLinkCommand, stringSection, replacementView._linkColor));
                }

                replacementView._descriptionLabel.FormattedText = formattedString;
                // The margin is applied only on the link path; the HTML path leaves the label
                // margin as it was.
                replacementView._descriptionLabel.Margin =  new Thickness(0, 8, 0, 16);
                return;
            }

            replacementView._descriptionLabel.Text = description;
            replacementView._descriptionLabel.TextType = TextType.Html;
        }

        private static Span CreateSpan(ICommand goToLinkCommand, StringSection section, Color linkColor)
        {
            var span = new Span
            {
                Text = section.Text,
            };

            // Plain sections keep the label's default styling; only linked sections get the
            // highlight color, underline, bold weight and size 16.
            if (string.IsNullOrEmpty(section.Link)) return span;

            span.TextColor = linkColor;
            span.TextDecorations = TextDecorations.Underline;
            span.FontAttributes = FontAttributes.Bold;
            span.FontSize = 16;

            return span;
        }

        private static IEnumerable<StringSection> ProcessString(string rawText)
        {
            // Lazy quantifiers with Singleline make each match stop at the first closing anchor
            // tag, even across line breaks.
            var match = Regex.Matches(rawText, "(<a.*?>.*?</a>)", RegexOptions.Singleline);
            var sections = new List<StringSection>();
            var pos = 0;
            foreach (Match m in match)
            {
                // Adds the text between the previous position and this match; a leading anchor or
                // two adjacent anchors produce an empty section here.
                sections.Add(new StringSection
                {
                    Text = rawText.Substring(pos, m.Index - pos)
                });

                pos = (m.Index + m.Length);
                // Example: the match <a href='x'>new</a> yields Link x, with any double quotes
                // stripped, and Text new once every tag is removed.
                var section = new StringSection
                {
                    Link = Regex.Match(m.Value, "href='(.*)'").Groups[1].Value.Replace("\"", string.Empty),
                    Text = Regex.Replace(m.Value, "<.*?>", string.Empty)
                };

                sections.Add(section);
            }

            // Trailing text closes the list, or the whole string when nothing matched, so "See <a
            // href='x'>new</a> now" gives "See ", the link "new", then " now".
            sections.Add(new StringSection
            {
                Text = rawText.Substring(pos)
            });

            return sections;
        }

        /// <summary>
        /// Link stays null for plain text and is empty for an anchor without a single-quoted href.
        /// </summary>
        private struct StringSection
        {
            public string Text { get; set; }

            public string Link { get; set; }
        }
    }
}
