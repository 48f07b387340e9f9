/*
 * Builds, in code, the visual tree for one meter row: an outer three-column grid with a selection
 * bar behind a tappable inner grid that holds a lock or arrow icon, an electric symbol image and
 * title and description labels. LoadDataTemplate creates each element, places it in grid cells,
 * binds it to the row item's properties and resolves colours, images and a converter through
 * ProvideValue. ProvideValue gives each markup extension the element's ancestor chain, followed by
 * the loader's parentValues, so resource lookups can walk from the element outward.
 */
using FFImageLoading.Cache;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using RenroFen.Forms.Helpers;
using RenroFen.Forms.MarkupExtensions;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Internals;

namespace RenroFen.Forms.ResourceDictionaries {
    public partial class GlobalResourceDictionary : ResourceDictionary {
        private sealed partial class MeterItemLoader {
            /// <summary>
            /// Each call creates a new tree and name scope, so every row gets its own elements.
            /// </summary>
            internal object LoadDataTemplate() {
                var root = new Grid {
                    ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter ().ConvertFromInvariantString ("16,*,16"),
                    ColumnSpacing = 0d
                };
                // Attaching the scope to root and passing it to every ProvideValue call lets all
                // lookups in this row share one scope.
                var nameScope = new NameScope ();
                NameScope.SetNameScope (root, nameScope);

                // The bar sits in the middle column, the same cell as content, which is added
                // later and therefore draws over it, so the bar shows as the row background.
                var selectionBar = new BoxView ();
                selectionBar.SetValue (Grid.ColumnProperty, 1);
                selectionBar.BackgroundColor = (Color)ProvideValue (new StaticResourceExtension { Key = "SmokeGreyColor" }, nameScope, VisualElement.BackgroundColorProperty, selectionBar, root);
                // The bar, and so the grey background, is visible only while the item's IsSelected
                // is true.
                selectionBar.SetBinding (VisualElement.IsVisibleProperty, new Binding ("IsSelected"));
                root.Children.Add (selectionBar);

                var content = new Grid {
                    Padding = new Thickness (10d, 18d),
                    ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter ().ConvertFromInvariantString ("auto,auto, *"),
                    ColumnSpacing = 0d
                };
                content.SetValue (Grid.ColumnProperty, 1);
                // The command is read from the BindingContext of the nearest ScrollView ancestor,
                // so one command on the page serves all rows.
                content.SetBinding (TapHelper.CommandProperty, new Binding ("BindingContext.SelectMeterCommand", source: new RelativeBindingSource (RelativeBindingSourceMode.FindAncestor, typeof (ScrollView))));
                // The bound item itself, the "." path, is the command parameter, so the command
                // knows which meter was tapped.
                content.SetBinding (TapHelper.CommandParameterProperty, new Binding ("."));

                // The "*,32,*" rows centre a 32-unit-high middle row vertically for the icon.
                var lockColumn = new Grid {
                    WidthRequest = 15d,
                    RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter ().ConvertFromInvariantString ("*,32,*")
                };
                lockColumn.SetValue (Grid.ColumnProperty, 0);

                var lockImage = new SvgCachedImage {
                    WidthRequest = 50d,
                    HeightRequest = 50d,
                    Aspect = Aspect.AspectFit
                };
                lockImage.SetValue (Grid.RowProperty, 1);

                // The two triggers switch the icon on IsLocked: "true" shows Lock and "false"
                // shows MeterDownArrow.
                var lockedTrigger = new DataTrigger (typeof (SvgCachedImage)) {
                    Binding = new Binding ("IsLocked"),
                    Value = "true"
                };
                var lockedSetter = new Setter { Property = CachedImage.SourceProperty };
                // Parents are listed from the setter outward to root, in the order a XAML-built
                // tree would give them to the extension.
                lockedSetter.Value = ProvideValue (new ImageExtension { ImageName = "Lock" }, nameScope, null, lockedSetter, lockedTrigger, lockImage, lockColumn, content, root);
                lockedTrigger.Setters.Add (lockedSetter);
                lockImage.Triggers.Add (lockedTrigger);

                var unlockedTrigger = new DataTrigger (typeof (SvgCachedImage)) {
                    Binding = new Binding ("IsLocked"),
                    Value = "false"
                };
                var unlockedSetter = new Setter { Property = CachedImage.SourceProperty };
                unlockedSetter.Value = ProvideValue (new ImageExtension { ImageName = "MeterDownArrow" }, nameScope, null, unlockedSetter, unlockedTrigger, lockImage, lockColumn, content, root);
                unlockedTrigger.Setters.Add (unlockedSetter);
                lockImage.Triggers.Add (unlockedTrigger);

                lockColumn.Children.Add (lockImage);
                content.Children.Add (lockColumn);

                // CacheType.None stops FFImageLoading from caching the symbol image.
                var symbolImage = new SvgCachedImage {
                    CacheType = CacheType.None,
                    Margin = new Thickness (16d, 0d, 16d, 0d),
                    HeightRequest = 50d,
                    WidthRequest = 50d
                };
                symbolImage.SetValue (Grid.ColumnProperty, 1);
                // The converter is resolved once per row and maps ElectricSymbolFileName to an
                // image source.
                var symbolConverter = (IValueConverter)ProvideValue (new StaticResourceExtension { Key = "ElectricSymbolConverter" }, nameScope, null, symbolImage, content, root);
                symbolImage.SetBinding (CachedImage.SourceProperty, new Binding ("ElectricSymbolFileName", converter: symbolConverter));
                content.Children.Add (symbolImage);

                var textStack = new StackLayout { Orientation = StackOrientation.Vertical };
                textStack.SetValue (Grid.ColumnProperty, 2);

                var titleLabel = new Label ();
                titleLabel.SetBinding (Label.TextProperty, new Binding ("Title"));
                // Colours are looked up through the label's ancestors, so a key defined closer to
                // the label is found before one defined further out.
                titleLabel.TextColor = (Color)ProvideValue (new StaticResourceExtension { Key = "DarkGreyColor" }, nameScope, Label.TextColorProperty, titleLabel, textStack, content, root);
                titleLabel.FontSize = 16d;
                titleLabel.MaxLines = 3;
                textStack.Children.Add (titleLabel);

                var descriptionLabel = new Label ();
                descriptionLabel.SetBinding (Label.TextProperty, new Binding ("Description"));
                descriptionLabel.FontSize = 12d;
                descriptionLabel.TextColor = (Color)ProvideValue (new StaticResourceExtension { Key = "MediumGreyColor" }, nameScope, Label.TextColorProperty, descriptionLabel, textStack, content, root);
                descriptionLabel.MaxLines = 3;
                textStack.Children.Add (descriptionLabel);

                content.Children.Add (textStack);
                root.Children.Add (content);
                return root;
            }

            /// <summary>
            /// The combined array puts parents first, then parentValues: with 3 parents and 2
            /// parentValues it has 5 entries, with parents at indexes 0–2 and parentValues at 3–4.
            /// </summary>
            object ProvideValue(IMarkupExtension extension, INameScope nameScope, object targetProperty, params object[] parents) {
                var objectAndParents = new object[parents.Length + parentValues.Length];
                parents.CopyTo (objectAndParents, 0);
                parentValues.CopyTo (objectAndParents, parents.Length);
                var valueTargetProvider = new SimpleValueTargetProvider (objectAndParents, targetProperty, nameScope);
                var serviceProvider = new XamlServiceProvider ();
                // One provider is registered under both interfaces, so a markup extension can get
                // the target chain and the name-scope lookup from the same object.
                serviceProvider.Add (typeof (IProvideValueTarget), valueTargetProvider);
                serviceProvider.Add (typeof (IReferenceProvider), valueTargetProvider);
                return extension.ProvideValue (serviceProvider);
            }
        }
    }
}
