/*
 * Builds, in code rather than XAML, the row template for the projects list. Each row is a swipe
 * container holding five action buttons and a grid that shows the project picture, name, date,
 * sync or conflict state, contributors or owner, and one trailing icon. Display values bind by
 * name against the row's own binding context, using member names of ProjectTabItemViewModel. Every
 * command and the swipe-state properties bind instead to paths under collectionView's
 * BindingContext, so all rows share one set of commands. Colours and converters come through
 * GetStaticResource, which checks page resources before application resources.
 */
using System;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using RenroFen.Forms.CustomControls;
using RenroFen.Forms.Helpers;
using RenroFen.Forms.MarkupExtensions;
using RenroFen.ViewModels.Projects;
using ProjectViewModel = RenroFen.ViewModels.Items.ProjectTabItemViewModel;
using SwipeItemView = RenroFen.Forms.CustomControls.SwipeItemView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects
{
    public partial class ProjectsTabPage : BasePage<ProjectsTabViewModel>
    {
		/// <summary>
		/// Returns a template whose factory lambda builds a new swipe view and grid with their own
		/// bindings and triggers each time the template creates content. Only resources looked up
		/// by key are shared between rows. collectionView must be set before a row is created,
		/// because every command binding uses it as its Source.
		/// </summary>
		private DataTemplate LoadDataTemplate()
        {
			return new DataTemplate(() =>
            {
                var grid = new Grid();
                // The row's root view; the grid built below becomes its Content at the end of the
                // factory. StyleId gives each row's swipe container a fixed identifier.
                var genericSwipeView = new GenericSwipeView
                {
                    StyleId = "genericSwipeView"
                };

                // Commands resolve through collectionView rather than the row, because a plain
                // path here would look them up on the row item.
                genericSwipeView.SetBinding(GenericSwipeView.CommandProperty, new Binding { 
                    Source = collectionView, Path = "BindingContext.GoToProjectToolsCommand" });

                // TwoWay lets the list's binding context choose which row starts swiped and also
                // receive changes made by the control.
                genericSwipeView.SetBinding(GenericSwipeView.InitialSwipedItemProperty, new Binding
                {
                    Source = collectionView,
                    Path = "BindingContext.InitialSwipedItem",
                    Mode = BindingMode.TwoWay
                });

                // OneWayToSource only pushes the control's current swiped item out to the list's
                // binding context; values set on the source never flow back into the control.
                genericSwipeView.SetBinding(GenericSwipeView.CurrentSwipedItemProperty, new Binding
                {
                    Source = collectionView,
                    Path = "BindingContext.CurrentSwipedItem",
                    Mode = BindingMode.OneWayToSource
                });

                // Default binding mode, so values flow from the list's binding context into the
                // control.
                genericSwipeView.SetBinding(GenericSwipeView.ResetSwipedItemProperty, new Binding
                {
                    Source = collectionView,
                    Path = "BindingContext.ResetSwipedItem"
                });

                // Each swipe button takes its visibility from a flag on the row item and its
                // command from the list's binding context. The five buttons are added in the order
                // info, contributors, sync, duplicate, delete.
                var projectInfoButton = new SwipeItemView { Image = "ProjectInfo" };
                projectInfoButton.SetBinding(SwipeItemView.IsItemVisibleProperty, nameof(ProjectViewModel.IsProjectInfoButtonVisible));
                projectInfoButton.SetBinding(SwipeItemView.CommandProperty, new Binding
                {
                    Source = collectionView,
                    Path = "BindingContext.ShowProjectInfoCommand"
                });

                genericSwipeView.SwipeViews.Add(projectInfoButton);

                var projectContributorsButton = new SwipeItemView { Image = "ProjectContributors" };
                projectContributorsButton.SetBinding(SwipeItemView.IsItemVisibleProperty, nameof(ProjectViewModel.IsProjectContributorsButtonVisible));
                projectContributorsButton.SetBinding(SwipeItemView.CommandProperty, new Binding
                {
                    Source = collectionView,
                    Path = "BindingContext.GoToProjectContributorsPageCommand"
                });

                genericSwipeView.SwipeViews.Add(projectContributorsButton);

                var projectSyncButton = new SwipeItemView { Image = "ProjectRefresh" };
                projectSyncButton.SetBinding(SwipeItemView.IsItemVisibleProperty, nameof(ProjectViewModel.IsProjectSyncButtonVisible));
                projectSyncButton.SetBinding(SwipeItemView.CommandProperty, new Binding
                {
                    Source = collectionView,
                    Path = "BindingContext.SynchroniseProjectItemCommand"
                });

                genericSwipeView.SwipeViews.Add(projectSyncButton);

                var projectDuplicateButton = new SwipeItemView { Image = "ProjectDuplicate" };
                projectDuplicateButton.SetBinding(SwipeItemView.IsItemVisibleProperty, nameof(ProjectViewModel.IsProjectDuplicateButtonVisible));
                projectDuplicateButton.SetBinding(SwipeItemView.CommandProperty, new Binding
                {
                    Source = collectionView,
                    Path = "BindingContext.DuplicateProjectCommand"
                });

                genericSwipeView.SwipeViews.Add(projectDuplicateButton);

                var projectDeleteButton = new SwipeItemView { Image = "ProjectDelete" };
                projectDeleteButton.SetBinding(SwipeItemView.IsItemVisibleProperty, nameof(ProjectViewModel.IsProjectDeleteButtonVisible));
                projectDeleteButton.SetBinding(SwipeItemView.CommandProperty, new Binding
                {
                    Source = collectionView,
                    Path = "BindingContext.DeleteProjectCommand"
                });

                genericSwipeView.SwipeViews.Add(projectDeleteButton);

                // Fixed 100-unit row height. The two star rows share whatever the three Auto text
                // rows and the 1-unit separator leave over.
                grid.HeightRequest = 100;
                grid.RowSpacing = 0;
                grid.ColumnSpacing = 0;
                // Columns are picture, text, status icon and trailing icon. The 72-unit picture
                // column fits the 56-unit image plus its 16-unit left margin exactly, and the text
                // column takes the remaining width.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("72") });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") });
                //Error Hole width = 26
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("26") });
                //Arrow width = 41
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("41") });

                // Row 0 and row 4 are both star rows, so they split the spare height equally and
                // centre the three Auto text rows. For example, if the text rows need 60 units,
                // 100 − 60 − 1 leaves 39, giving 19.5 units above and 19.5 below.
                grid.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") });
                //Inside infos
                grid.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });
                grid.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });
                grid.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });
                // Row 4 is the lower centring row; bottomBoxView is placed in it.
                grid.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") });
                //Separator
                grid.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("1") });

                // SvgCachedImage derives from FFImageLoading's CachedImage, which is why
                // CachedImage.SourceProperty is used for it below.
                var projectImage = new SvgCachedImage
                {
                    Margin = new Thickness(16, 16, 0, 16),
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Aspect = Aspect.AspectFill,
                    WidthRequest = 56,
                    HeightRequest = 56
                };
                projectImage.SetValue(Grid.RowProperty, 0);
                projectImage.SetValue(Grid.ColumnProperty, 0);
                // Spanning rows 0 to 4 centres the picture over the whole row except the separator
                // line.
                projectImage.SetValue(Grid.RowSpanProperty, 5);
                projectImage.SetBinding(CachedImage.SourceProperty, "ImageUrl");
                // IsVisibleProperty is the static VisualElement field reached through the page's
                // base type, so it can be used on any view. The real picture and the placeholder
                // bind the same HasProjectPicture flag, the placeholder through
                // InverseBoolConverter, so they share one cell and switch on that flag.
                projectImage.SetBinding(IsVisibleProperty, nameof(ProjectViewModel.HasProjectPicture));

                // ProvideValue is called directly with no service provider, because the markup
                // extension is used here outside XAML parsing.
                var projectPictureBackground = new SvgCachedImage
                {
                    Source = (ImageSource)((IMarkupExtension)new ImageExtension { ImageName = "NoPictureFoundWithGreyBackgroundProjects" }).ProvideValue(null),
                    Margin = new Thickness(16, 0, 0, 0),
                    WidthRequest = 56,
                    HeightRequest = 56,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };
                projectPictureBackground.SetValue(Grid.RowProperty, 0);
                projectPictureBackground.SetValue(Grid.ColumnProperty, 0);
                projectPictureBackground.SetValue(Grid.RowSpanProperty, 5);
                projectPictureBackground.SetBinding(IsVisibleProperty, nameof(ProjectViewModel.HasProjectPicture), converter: (IValueConverter)GetStaticResource("InverseBoolConverter"));

                // Both images occupy the same cell, and their visibility bindings decide which one
                // is seen.
                grid.Children.Add(projectImage);
                grid.Children.Add(projectPictureBackground);

                // Spans all four columns of row 0, the upper centring row, starting 16 units in
                // from the left.
                var backgroundBoxView = new BoxView
                {
                    Margin = new Thickness(16, 0, 0, 0)
                };
                backgroundBoxView.SetValue(Grid.RowProperty, 0);
                backgroundBoxView.SetValue(Grid.ColumnProperty, 0);
                backgroundBoxView.SetValue(Grid.ColumnSpanProperty, 4);
                grid.Children.Add(backgroundBoxView);

                // The name is formatted text from FormattedName, limited to three lines at size
                // 16. The automation id lets UI tests find the label.
                var projectTitleLabel = new Label
                {
                    Margin = new Thickness(16, 0, 0, 0)
                };

                projectTitleLabel.SetValue(Label.MaxLinesProperty, 3);
                projectTitleLabel.FontSize = 16;
                projectTitleLabel.AutomationId = "projectNameLabel";

                // This trigger and the next set the name colour from IsDownloadNeeded:
                // MediumGreyColor when true and DarkGreyColor when false.
                projectTitleLabel.Triggers.Add(new DataTrigger(typeof(Label))
                {
                    Binding = new Binding { Path = nameof(ProjectViewModel.IsDownloadNeeded) },
                    Value = Boolean.TrueString,
                    Setters =
                    {
                        new Setter
                        {
                            Property = Label.TextColorProperty,
                            Value = GetStaticResource("MediumGreyColor")
                        }
                    }
                });

                projectTitleLabel.Triggers.Add(new DataTrigger(typeof(Label))
                {
                    Binding = new Binding { Path = nameof(ProjectViewModel.IsDownloadNeeded) },
                    Value = Boolean.FalseString,
                    Setters =
                    {
                        new Setter
                        {
                            Property = Label.TextColorProperty,
                            Value = GetStaticResource("DarkGreyColor")
                        }
                    }
                });

                // Row 1 is the first Auto row in the text column, so the name sits just below the
                // upper centring space.
                projectTitleLabel.SetValue(Grid.RowProperty, 1);
                projectTitleLabel.SetValue(Grid.ColumnProperty, 1);
                projectTitleLabel.SetBinding(Label.FormattedTextProperty, nameof(ProjectViewModel.FormattedName));
                grid.Children.Add(projectTitleLabel);

                // The date and the status markers form one horizontal line in row 2, each
                // separated by 6 units.
                var progressAndErrorStackLayout = new StackLayout
                {
                    Margin = new Thickness(16, 0, 0, 0),
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 6
                };
                progressAndErrorStackLayout.SetValue(Grid.RowProperty, 2);
                progressAndErrorStackLayout.SetValue(Grid.ColumnProperty, 1);

                // Always shown, bound to ModificationDateString.
                var projectModificationDateLabel = new Label();

                projectModificationDateLabel.SetValue(Label.TextColorProperty, GetStaticResource("MediumGreyColor"));
                projectModificationDateLabel.FontSize = 14;
                projectModificationDateLabel.SetBinding(Label.TextProperty, nameof(ProjectViewModel.ModificationDateString));

                progressAndErrorStackLayout.Children.Add(projectModificationDateLabel);

				// Fetched once and cast to Color for both the need-to-sync and error labels.
				var dotOrangeColor = GetStaticResource("DarkOrangeColor");

                // A thin 2-by-10 bar that divides the date from the status text.
                var projectNeedToSyncDot = new BoxView
                {
					Color = (Color)GetStaticResource("SmokeGreyColor"),
                    WidthRequest = 2,
                    HeightRequest = 10
                };
                // Bound to the combined flag, so the bar appears whenever either status label
                // below can be visible.
                projectNeedToSyncDot.SetBinding(IsVisibleProperty, nameof(ProjectViewModel.IsSyncNeededOrInConflict));

                progressAndErrorStackLayout.Children.Add(projectNeedToSyncDot);

                var projectNeedToSyncLabel = new Label
                {
                    TextColor = (Color)dotOrangeColor,
                    FontSize = 14
                };
                // TranslateExtension returns a binding rather than a string, so Text is bound to
                // that binding and not set once.
                projectNeedToSyncLabel.SetBinding(Label.TextProperty, ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = "ProjectNeedToSync" }).ProvideValue(null));
                projectNeedToSyncLabel.SetBinding(IsVisibleProperty, nameof(ProjectViewModel.IsSyncNeeded));

                progressAndErrorStackLayout.Children.Add(projectNeedToSyncLabel);

                var projectInErrorLabel = new Label
                {
                    TextColor = (Color)dotOrangeColor,
                    FontSize = 14
                };
                projectInErrorLabel.SetBinding(Label.TextProperty, ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = "ProjectError" }).ProvideValue(null));
                // Shows the error text from IsInConflict, the same flag that controls
                // errorHoleImage in column 2.
                projectInErrorLabel.SetBinding(IsVisibleProperty, nameof(ProjectViewModel.IsInConflict));

                progressAndErrorStackLayout.Children.Add(projectInErrorLabel);

                grid.Children.Add(progressAndErrorStackLayout);

                // Row 3 shows either a contributor count or the owner's name, with an icon; the
                // whole line is hidden when IsContributorsOrOwnerVisible is false.
                var contributorsStackLayout = new StackLayout
                {
                    Margin = new Thickness(16, 0, 0, 0),
                    Orientation = StackOrientation.Horizontal
                };
                contributorsStackLayout.SetValue(Grid.RowProperty, 3);
                contributorsStackLayout.SetValue(Grid.ColumnProperty, 1);
                contributorsStackLayout.SetBinding(IsVisibleProperty, nameof(ProjectViewModel.IsContributorsOrOwnerVisible));

                // No Source is set here; the two triggers below pick the icon.
                var contributorsIconImage = new SvgCachedImage
                {
                    HeightRequest = 14,
                    WidthRequest = 14
                };

                // Uses the contributors icon when IsContributorsIconVisible matches the trigger's
                // value.
                contributorsIconImage.Triggers.Add(new DataTrigger(typeof(SvgCachedImage))
                {
                    Binding = new Binding { Path = nameof(ProjectViewModel.IsContributorsIconVisible) },
                    Value = Boolean.TrueString,
                    Setters =
                    {
                        new Setter
                        {
                            Property = CachedImage.SourceProperty,
                            Value = ((IMarkupExtension)new ImageExtension { ImageName = "ProjectContributorsGray" }).ProvideValue(null)
                        }
                    }
                });

                // Uses the owner icon when IsOwnerIconVisible matches the trigger's value. If both
                // triggers are active, the one added later is applied last.
                contributorsIconImage.Triggers.Add(new DataTrigger(typeof(SvgCachedImage))
                {
                    Binding = new Binding { Path = nameof(ProjectViewModel.IsOwnerIconVisible) },
                    Value = "true",
                    Setters =
                    {
                        new Setter
                        {
                            Property = CachedImage.SourceProperty,
                            Value = ((IMarkupExtension)new ImageExtension { ImageName = "ProjectOwnerGray" }).ProvideValue(null)
                        }
                    }
                });

                contributorsStackLayout.Children.Add(contributorsIconImage);

                // A single label shows either the contributor count or the owner name, as supplied
                // by ContributorsNumberOrOwnerName.
                var contributorsLabel = new Label();
                contributorsLabel.SetBinding(Label.TextProperty, nameof(ProjectViewModel.ContributorsNumberOrOwnerName));
                contributorsLabel.SetValue(Label.TextColorProperty, GetStaticResource("MediumGreyColor"));
                contributorsLabel.FontSize = 14;
                contributorsStackLayout.Children.Add(contributorsLabel);

                grid.Children.Add(contributorsStackLayout);

                //Error hole
                var errorHoleImage = new SvgCachedImage
                {
                    Source = (ImageSource)((IMarkupExtension)new ImageExtension { ImageName = "ProjectError" }).ProvideValue(null)
                };
                // Placed in the 26-unit status column and spanning rows 0 to 4, so it is centred
                // vertically beside the text.
                errorHoleImage.SetValue(Grid.RowProperty, 0);
                errorHoleImage.SetValue(Grid.ColumnProperty, 2);
                errorHoleImage.SetValue(Grid.RowSpanProperty, 5);
                errorHoleImage.SetValue(View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
                errorHoleImage.SetValue(View.HorizontalOptionsProperty, LayoutOptions.CenterAndExpand);
                // TapHelper attaches a tap command to an image. The command comes from the list's
                // binding context, so one shared command serves every row.
                errorHoleImage.SetBinding(TapHelper.CommandProperty, new Binding { Source = collectionView, Path = "BindingContext.ResolveProjectConflictCommand" });
                // Path "." passes the row item itself as the parameter, which tells the shared
                // command which project was tapped.
                errorHoleImage.SetBinding(TapHelper.CommandParameterProperty, new Binding { Path = "." });
                errorHoleImage.SetBinding(IsVisibleProperty, nameof(ProjectViewModel.IsInConflict));
                errorHoleImage.SetValue(WidthRequestProperty, 26d);
                errorHoleImage.SetValue(HeightRequestProperty, 20d);

                grid.Children.Add(errorHoleImage);

                //Fail sync arrow
                var failSyncArrowImage = new SvgCachedImage
                {
                    Source = (ImageSource)((IMarkupExtension)new ImageExtension { ImageName = "ProjectRefresh" }).ProvideValue(null)
                };
                // Uses the same cell as errorHoleImage. IsSyncNeeded and IsInConflict decide which
                // one shows; if both are true, this image is drawn on top because it is added
                // later.
                failSyncArrowImage.SetValue(Grid.RowProperty, 0);
                failSyncArrowImage.SetValue(Grid.ColumnProperty, 2);
                failSyncArrowImage.SetValue(Grid.RowSpanProperty, 5);
                failSyncArrowImage.SetValue(View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
                failSyncArrowImage.SetValue(View.HorizontalOptionsProperty, LayoutOptions.CenterAndExpand);
                failSyncArrowImage.SetBinding(TapHelper.CommandProperty, new Binding { Source = collectionView, Path = "BindingContext.SynchroniseProjectItemCommand" });
                failSyncArrowImage.SetBinding(TapHelper.CommandParameterProperty, new Binding { Path = "." });
                // Same flag as projectNeedToSyncLabel, so the tap target and the status text
                // appear together.
                failSyncArrowImage.SetBinding(IsVisibleProperty, nameof(ProjectViewModel.IsSyncNeeded));
                failSyncArrowImage.SetValue(WidthRequestProperty, 26d);
                failSyncArrowImage.SetValue(HeightRequestProperty, 20d);

                grid.Children.Add(failSyncArrowImage);

                //Arrow go image
                var arrowGoRightImage = new SvgCachedImage
                {
                    Source = (ImageSource)((IMarkupExtension)new ImageExtension { ImageName = "ArrowGoRight" }).ProvideValue(null),
                    Margin = new Thickness(0, 0, 16, 0),
                    WidthRequest = 10,
                    HeightRequest = 20
                };
                // Column 3 holds either this arrow or the download icon. The arrow uses the
                // inverse of IsDownloadNeeded and the download icon uses the flag directly.
                arrowGoRightImage.SetValue(Grid.RowProperty, 0);
                arrowGoRightImage.SetValue(Grid.ColumnProperty, 3);
                arrowGoRightImage.SetValue(Grid.RowSpanProperty, 5);
                arrowGoRightImage.SetValue(View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
                arrowGoRightImage.SetValue(View.HorizontalOptionsProperty, LayoutOptions.CenterAndExpand);
                // Through InverseBoolConverter the arrow is hidden when a download is needed, the
                // same case in which the name turns MediumGreyColor.
                arrowGoRightImage.SetBinding(IsVisibleProperty, nameof(ProjectViewModel.IsDownloadNeeded), converter: (IValueConverter)GetStaticResource("InverseBoolConverter"));

                grid.Children.Add(arrowGoRightImage);

                //Download image
                var downloadImageUrl = new SvgCachedImage
                {
                    Source = (ImageSource)((IMarkupExtension)new ImageExtension { ImageName = "ProjectDownload" }).ProvideValue(null),
                    Margin = new Thickness(0, 0, 16, 0)
                };
                // The download icon shares the arrow's cell and margin but is 25 by 25.
                downloadImageUrl.SetValue(Grid.RowProperty, 0);
                downloadImageUrl.SetValue(Grid.ColumnProperty, 3);
                downloadImageUrl.SetValue(Grid.RowSpanProperty, 5);
                downloadImageUrl.SetBinding(IsVisibleProperty, nameof(ProjectViewModel.IsDownloadNeeded));
                downloadImageUrl.SetValue(WidthRequestProperty, 25d);
                downloadImageUrl.SetValue(HeightRequestProperty, 25d);
                downloadImageUrl.SetValue(View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
                downloadImageUrl.SetValue(View.HorizontalOptionsProperty, LayoutOptions.CenterAndExpand);
                // Tapping starts DownloadProjectCommand on the list's binding context with this
                // row's item as the parameter, the same pattern as the status icons.
                downloadImageUrl.SetBinding(TapHelper.CommandProperty, new Binding { Source = collectionView, Path = "BindingContext.DownloadProjectCommand" });
                downloadImageUrl.SetBinding(TapHelper.CommandParameterProperty, new Binding { Path = "." });

                grid.Children.Add(downloadImageUrl);

                // Row 4 counterpart of backgroundBoxView, also spanning all four columns.
                var bottomBoxView = new BoxView
                {
                    Margin = new Thickness(16, 0, 0, 0)
                };
                bottomBoxView.SetValue(Grid.RowProperty, 4);
                bottomBoxView.SetValue(Grid.ColumnProperty, 0);
                bottomBoxView.SetValue(Grid.ColumnSpanProperty, 4);

                grid.Children.Add(bottomBoxView);

                //Separator
                var mainBoxView = new BoxView
                {
                    Margin = new Thickness(16, 0, 16, 0),
                    Color = (Color)GetStaticResource("SmokeGreyColor")
                };
                // Row 5 is exactly 1 unit high, so this box draws a grey line under the row, inset
                // 16 units on both sides.
                mainBoxView.SetValue(Grid.RowProperty, 5);
                mainBoxView.SetValue(Grid.ColumnProperty, 0);
                mainBoxView.SetValue(Grid.ColumnSpanProperty, 4);

                grid.Children.Add(mainBoxView);

                // The grid is attached only after all children are added, and the swipe view, not
                // the grid, is returned as the row's root.
                genericSwipeView.Content = grid;

                return genericSwipeView;
            });
        }

        /// <summary>
        /// Looks a resource up by key for use in template code. Callers cast the result, such as to
        /// Color or IValueConverter, so a resource of another type throws at the cast.
        /// </summary>
        private object GetStaticResource(string key)
        {
            // The page's own dictionary is checked first, so a page-level resource overrides an
            // application resource with the same key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            // The ResourceDictionary indexer throws KeyNotFoundException when the key is in
            // neither dictionary, so a missing key fails when the row is built rather than
            // returning null.
            return Application.Current.Resources[key];
        }
    }
}
