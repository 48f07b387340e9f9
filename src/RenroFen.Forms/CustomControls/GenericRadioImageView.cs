/*
 * Lays out a radio choice between optional top and bottom separators: a touch-ignoring checkbox
 * mirroring IsSelected, an SVG image, the label and description stacked, and an information sign.
 * UpdateImage runs whenever ImageFilePath or ReplaceStringMap is set and decides how the SVG is
 * loaded. A plain path goes straight to the image, while an embedded-resource path with
 * replacements is read as text, rewritten and drawn from the resulting string. IsSelected is
 * two-way by default, so setting it here also writes back to a bound source.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using FFImageLoading.Svg.Forms;
using Xamarin.Forms;

namespace RenroFen.Forms.CustomControls
{
    /// <summary>
    /// A radio choice illustrated by an SVG: radio, image, label, description, information sign
    /// and optional separators. ReplaceStringMap rewrites the SVG markup before it is drawn, as
    /// the plate pictures put their gang quantity in.
    /// </summary>
    public class GenericRadioImageView : ContentView
    {
        public static readonly BindableProperty IsSelectedProperty = BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(GenericRadioImageView), defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty IsInformationVisibleProperty = BindableProperty.Create(nameof(IsInformationVisible), typeof(bool), typeof(GenericRadioImageView));

        public static readonly BindableProperty ImageFilePathProperty = BindableProperty.Create(nameof(ImageFilePath), typeof(string), typeof(GenericRadioImageView),
            propertyChanged: (bindable, oldValue, newValue) => ((GenericRadioImageView)bindable).UpdateImage());

        /// <summary>
        /// The callback fires only when a different dictionary is set. Adding or changing entries
        /// in the same dictionary does not redraw the image.
        /// </summary>
        public static readonly BindableProperty ReplaceStringMapProperty = BindableProperty.Create(nameof(ReplaceStringMap), typeof(Dictionary<string, string>), typeof(GenericRadioImageView),
            propertyChanged: (bindable, oldValue, newValue) => ((GenericRadioImageView)bindable).UpdateImage());

        /// <summary>
        /// The image size starts at 40 by 40, and each bound size can change on its own.
        /// </summary>
        public static readonly BindableProperty ImageWidthProperty = BindableProperty.Create(nameof(ImageWidth), typeof(double), typeof(GenericRadioImageView), 40d);

        public static readonly BindableProperty ImageHeightProperty = BindableProperty.Create(nameof(ImageHeight), typeof(double), typeof(GenericRadioImageView), 40d);

        public static readonly BindableProperty LabelProperty = BindableProperty.Create(nameof(Label), typeof(string), typeof(GenericRadioImageView));

        public static readonly BindableProperty DescriptionProperty = BindableProperty.Create(nameof(Description), typeof(string), typeof(GenericRadioImageView));

        public static readonly BindableProperty IsTopSeparatorVisibleProperty = BindableProperty.Create(nameof(IsTopSeparatorVisible), typeof(bool), typeof(GenericRadioImageView));

        /// <summary>
        /// The bottom separator shows by default and the top one does not, so stacked items get one
        /// line under each item.
        /// </summary>
        public static readonly BindableProperty IsBottomSeparatorVisibleProperty = BindableProperty.Create(nameof(IsBottomSeparatorVisible), typeof(bool), typeof(GenericRadioImageView), true);

        /// <summary>
        /// Kept as a field because UpdateImage sets its source after construction, outside the
        /// constructor's local views.
        /// </summary>
        private readonly SvgCachedImage _image = new SvgCachedImage();

        public GenericRadioImageView()
        {
            // InputTransparent lets taps pass to the containing view, so the box only reflects
            // IsSelected.
            var radio = new CheckBox { InputTransparent = true };
            radio.SetBinding(CheckBox.IsCheckedProperty, new Binding(nameof(IsSelected), source: this));
            _image.SetBinding(WidthRequestProperty, new Binding(nameof(ImageWidth), source: this));
            _image.SetBinding(HeightRequestProperty, new Binding(nameof(ImageHeight), source: this));
            var label = new Xamarin.Forms.Label();
            label.SetBinding(Xamarin.Forms.Label.TextProperty, new Binding(nameof(Label), source: this));
            var description = new Xamarin.Forms.Label();
            description.SetBinding(Xamarin.Forms.Label.TextProperty, new Binding(nameof(Description), source: this));
            var information = new Image { Source = "Information", WidthRequest = 22 };
            information.SetBinding(IsVisibleProperty, new Binding(nameof(IsInformationVisible), source: this));
            var line = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 16,
                Padding = new Thickness(16, 10),
                Children = { radio, _image, new StackLayout { Spacing = 0, HorizontalOptions = LayoutOptions.FillAndExpand, Children = { label, description } }, information }
            };
            Content = new StackLayout { Spacing = 0, Children = { CreateSeparator(nameof(IsTopSeparatorVisible)), line, CreateSeparator(nameof(IsBottomSeparatorVisible)) } };
        }

        /// <summary>
        /// A 1-high line that shows while the named boolean property of this view is true.
        /// </summary>
        private BoxView CreateSeparator(string isVisiblePath)
        {
            var separator = new BoxView { HeightRequest = 1 };
            separator.SetBinding(IsVisibleProperty, new Binding(isVisiblePath, source: this));
            return separator;
        }

        /// <summary>
        /// A "resource://Name?assembly=Assembly" path with replacements is read and rewritten;
        /// any other path is handed to the image as it is.
        /// </summary>
        private void UpdateImage()
        {
            var path = ImageFilePath;
            if (path == null || ReplaceStringMap == null || ReplaceStringMap.Count == 0 || !path.StartsWith("resource://", StringComparison.Ordinal))
            {
                _image.Source = path;
                return;
            }

            var parts = path.Substring("resource://".Length).Split(new[] { "?assembly=" }, StringSplitOptions.None);
            // Assembly.Load throws if that name cannot be loaded, and any text after a second
            // ?assembly= is ignored.
            var assembly = parts.Length > 1 ? Assembly.Load(parts[1]) : GetType().Assembly;
            using (var stream = assembly.GetManifestResourceStream(parts[0]))
            {
                // A missing resource of that name leaves the image empty rather than throwing.
                if (stream == null)
                {
                    _image.Source = null;
                    return;
                }
                var svg = new StreamReader(stream).ReadToEnd();
                // Each key replaces every occurrence in the markup, in the dictionary's
                // enumeration order, so a later key can also match text that an earlier value
                // inserted. string.Replace throws on an empty key.
                foreach (var replacement in ReplaceStringMap)
                    svg = svg.Replace(replacement.Key, replacement.Value);
                // The image is drawn from the rewritten string, so the embedded resource itself
                // stays unchanged for other views.
                _image.Source = SvgImageSource.FromSvgString(svg);
            }
        }

        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }

        public bool IsInformationVisible
        {
            get => (bool)GetValue(IsInformationVisibleProperty);
            set => SetValue(IsInformationVisibleProperty, value);
        }

        public string ImageFilePath
        {
            get => (string)GetValue(ImageFilePathProperty);
            set => SetValue(ImageFilePathProperty, value);
        }

        public Dictionary<string, string> ReplaceStringMap
        {
            get => (Dictionary<string, string>)GetValue(ReplaceStringMapProperty);
            set => SetValue(ReplaceStringMapProperty, value);
        }

        public double ImageWidth
        {
            get => (double)GetValue(ImageWidthProperty);
            set => SetValue(ImageWidthProperty, value);
        }

        public double ImageHeight
        {
            get => (double)GetValue(ImageHeightProperty);
            set => SetValue(ImageHeightProperty, value);
        }

        public string Label
        {
            get => (string)GetValue(LabelProperty);
            set => SetValue(LabelProperty, value);
        }

        public string Description
        {
            get => (string)GetValue(DescriptionProperty);
            set => SetValue(DescriptionProperty, value);
        }

        public bool IsTopSeparatorVisible
        {
            get => (bool)GetValue(IsTopSeparatorVisibleProperty);
            set => SetValue(IsTopSeparatorVisibleProperty, value);
        }

        public bool IsBottomSeparatorVisible
        {
            get => (bool)GetValue(IsBottomSeparatorVisibleProperty);
            set => SetValue(IsBottomSeparatorVisibleProperty, value);
        }
    }
}
