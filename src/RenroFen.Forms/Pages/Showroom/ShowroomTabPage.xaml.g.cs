namespace RenroFen.Forms.Pages.Showroom {
    
    
    public partial class ShowroomTabPage : RenroFen.Forms.Pages.BasePage<RenroFen.ViewModels.Showroom.ShowroomTabViewModel> {
        
        private sealed partial class AlbumItemTemplate {
            
            internal object[] parentValues;
            
            internal object LoadDataTemplate() {
                global::Xamarin.Forms.Grid grid = new global::Xamarin.Forms.Grid();
                global::Xamarin.Forms.Internals.NameScope nameScope = new global::Xamarin.Forms.Internals.NameScope();
                global::Xamarin.Forms.Internals.NameScope.SetNameScope(grid, nameScope);
                ((global::Xamarin.Forms.Internals.INameScope)(nameScope)).RegisterName("grid", grid);
                if ((grid.StyleId == null)) {
                    grid.StyleId = "grid";
                }
                grid.SetValue(global::Xamarin.Forms.Grid.RowSpacingProperty, 0d);
                grid.SetBinding(RenroFen.Forms.Helpers.TapHelper.CommandProperty, new global::Xamarin.Forms.Binding("BindingContext.SelectAlbumCommand", source: FindByName("collectionView")));
                grid.SetBinding(RenroFen.Forms.Helpers.TapHelper.CommandParameterProperty, new global::Xamarin.Forms.Binding("."));
                grid.RowDefinitions.Add(new global::Xamarin.Forms.RowDefinition { Height = global::Xamarin.Forms.GridLength.Auto });
                grid.RowDefinitions.Add(new global::Xamarin.Forms.RowDefinition { Height = global::Xamarin.Forms.GridLength.Auto });
                grid.RowDefinitions.Add(new global::Xamarin.Forms.RowDefinition { Height = global::Xamarin.Forms.GridLength.Auto });

                global::Xamarin.Forms.StackLayout stackLayout1 = new global::Xamarin.Forms.StackLayout();
                stackLayout1.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(16, 0, 0, 0));
                stackLayout1.SetValue(global::Xamarin.Forms.StackLayout.SpacingProperty, 0d);

                global::Xamarin.Forms.Grid grid1 = new global::Xamarin.Forms.Grid();
                grid1.SetValue(global::Xamarin.Forms.Grid.RowProperty, 0);
                grid1.SetValue(global::Xamarin.Forms.VisualElement.WidthRequestProperty, 163d);
                grid1.SetValue(global::Xamarin.Forms.VisualElement.HeightRequestProperty, 120d);
                global::Xamarin.Forms.DataTrigger dataTrigger = new global::Xamarin.Forms.DataTrigger(typeof(global::Xamarin.Forms.Grid));
                dataTrigger.Binding = new global::Xamarin.Forms.Binding("ImagePath", converter: (global::Xamarin.Forms.IValueConverter)FindResource("ObjectNullityToBoolConverter"));
                dataTrigger.Value = "True";
                global::Xamarin.Forms.Setter setter = new global::Xamarin.Forms.Setter();
                setter.Property = global::Xamarin.Forms.VisualElement.BackgroundColorProperty;
                setter.Value = FindResource("LightGreyColor");
                dataTrigger.Setters.Add(setter);
                grid1.Triggers.Add(dataTrigger);

                FFImageLoading.Svg.Forms.SvgCachedImage svgCachedImage = new FFImageLoading.Svg.Forms.SvgCachedImage();
                svgCachedImage.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.CenterAndExpand);
                svgCachedImage.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.Binding("ImagePath", converter: (global::Xamarin.Forms.IValueConverter)FindResource("ObjectNullityToBoolConverter"), converterParameter: "false"));
                RenroFen.Forms.MarkupExtensions.ImageExtension imageExtension = new RenroFen.Forms.MarkupExtensions.ImageExtension();
                imageExtension.ImageName = "PicturesNotFound";
                svgCachedImage.Source = ((global::Xamarin.Forms.ImageSource)(((global::Xamarin.Forms.Xaml.IMarkupExtension)imageExtension).ProvideValue(null)));
                svgCachedImage.SetValue(global::Xamarin.Forms.VisualElement.HeightRequestProperty, 60d);
                svgCachedImage.SetValue(global::Xamarin.Forms.VisualElement.WidthRequestProperty, 54d);
                grid1.Children.Add(svgCachedImage);

                global::Xamarin.Forms.Image image = new global::Xamarin.Forms.Image();
                image.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.Binding("ImagePath", converter: (global::Xamarin.Forms.IValueConverter)FindResource("ObjectNullityToBoolConverter"), converterParameter: "true"));
                image.SetBinding(global::Xamarin.Forms.Image.SourceProperty, new global::Xamarin.Forms.Binding("ImagePath"));
                image.SetValue(global::Xamarin.Forms.Image.AspectProperty, global::Xamarin.Forms.Aspect.AspectFill);
                grid1.Children.Add(image);
                stackLayout1.Children.Add(grid1);

                global::Xamarin.Forms.Label label = new global::Xamarin.Forms.Label();
                label.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("Name"));
                label.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0, 8, 0, 0));
                label.SetValue(global::Xamarin.Forms.Label.FontAttributesProperty, global::Xamarin.Forms.FontAttributes.Bold);
                label.TextColor = ((global::Xamarin.Forms.Color)(FindResource("DarkGreyColor")));
                label.SetValue(global::Xamarin.Forms.Label.FontSizeProperty, 16d);
                label.SetValue(global::Xamarin.Forms.Grid.RowProperty, 1);
                label.SetValue(global::Xamarin.Forms.Label.LineBreakModeProperty, global::Xamarin.Forms.LineBreakMode.TailTruncation);
                label.SetValue(global::Xamarin.Forms.Label.MaxLinesProperty, 1);
                stackLayout1.Children.Add(label);

                global::Xamarin.Forms.Label label3 = new global::Xamarin.Forms.Label();
                label3.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("Description"));
                label3.TextColor = ((global::Xamarin.Forms.Color)(FindResource("MediumGreyColor")));
                label3.SetValue(global::Xamarin.Forms.Label.FontSizeProperty, 16d);
                label3.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0, 2, 0, 16));
                label3.SetValue(global::Xamarin.Forms.Grid.RowProperty, 2);
                stackLayout1.Children.Add(label3);
                grid.Children.Add(stackLayout1);
                return grid;
            }
            
            private object FindByName(string name) {
                foreach (object parent in parentValues) {
                    if (parent is global::Xamarin.Forms.BindableObject bindable) {
                        global::Xamarin.Forms.Internals.INameScope scope = global::Xamarin.Forms.Internals.NameScope.GetNameScope(bindable);
                        object found = scope?.FindByName(name);
                        if (found != null) {
                            return found;
                        }
                    }
                }
                return null;
            }
            
            private object FindResource(string key) {
                foreach (object parent in parentValues) {
                    if (parent is global::Xamarin.Forms.VisualElement element && element.Resources.TryGetValue(key, out object value)) {
                        return value;
                    }
                }
                global::Xamarin.Forms.Application application = global::Xamarin.Forms.Application.Current;
                if (application != null && application.Resources.TryGetValue(key, out object applicationValue)) {
                    return applicationValue;
                }
                return null;
            }
        }
    }
}
