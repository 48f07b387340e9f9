/*
 * Drives the board summary page. It starts with the board frames, tenant table and house messages
 * hidden and only the hint frame shown, then reacts to view model events. ViewModel_OnStateChanged
 * maps each Status value to a handler. The handlers set visibility, find labels and buttons by
 * walking a frame's children to set their text and commands, and pass captured image paths to item
 * view models. The tenant meter table is rebuilt from TenantBoards on every change, with
 * ViewModel.TenantIterator as the shared row counter. Alphabet column options are checked when
 * metadata loads and whenever the column raises Grid, and failures go into the view model's error
 * list.
 */
using Acr.UserDialogs;
using FFImageLoading.Svg.Forms;
using FFImageLoading.Forms;
using MvvmCross;
using MvvmCross.Commands;
using RenroFen.ViewModels.Projects;
using Xamarin.Essentials;
using DataLayer.Valvovan.Data.Compliance;
using DataLayer.Valvovan;
using DataLayer.Valvovan.Data;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Linq;
using DataLayer.Valvovan.Data.Project;
using RenroFen.ViewModels.Projects.DistributionBoard;
using RenroFen.ViewModels.Projects.ComplianceBundle;
using RenroFen.ViewModels.MessageData.Projects;
using Message.Portable;
using RenroFen.ViewModels.Items;
using System.Collections.Generic;
using RenroFen.Converters;

namespace RenroFen.Forms.Pages.Projects
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BoardsSummaryPage : BasePage<BoardsSummaryViewModel>
    {
        /// <summary>
        /// ViewModel must already be set here, because its events are subscribed and its command
        /// read before any binding happens.
        /// </summary>
        public BoardsSummaryPage()
        {
            // Named XAML elements are null until InitializeComponent runs, so every visibility
            // line below depends on it running first.
            InitializeComponent();

            CaptionLabel.IsVisible = false;

            MeterBoardFrame.IsVisible = false;
            MainDistributionBoardTitleLabel.IsVisible = false;

            SubDistributionBoardFrame.IsVisible = false;
            SubDistributionBoardTitleLabel.IsVisible = false;

            MetersForTenantsFrame.IsVisible = false;
            MetersForTenantsTitleLabel.IsVisible = false;

            ApartmentAndHouseMessageLabel.IsVisible = false;
            HouseMessageLabel.IsVisible = false;
            // Only the hint frame starts visible. Later state events decide whether each board
            // section appears.
            MeterBoardHintFrame.IsVisible = true;

            // Handlers are attached after the defaults are set, so any state event raised later
            // overrides these initial values.
            ViewModel.OnStateChanged += ViewModel_OnStateChanged;
            ViewModel.MetadataLoad += ViewModel_MetadataLoad;
            ViewModel.DataUpdateRequired += SetPageSummaryViewModel;

            UnderstandButton.Command = ViewModel.ToggleHintModalCommand;
            // The column raises Grid for a single option, and that option goes through the same
            // check that metadata loading runs.
            AlphabetColumn.Grid += AlphabetGrid_Grid;
        }

        /// <summary>
        /// Binds the column, checks every incoming option one by one, then asks the column to
        /// validate all of them. Each failing option adds its own error entry and triggers
        /// UpdateState.
        /// </summary>
        private void ViewModel_MetadataLoad()
        {
            AlphabetColumn.BindingContext = ViewModel.AlphabetColumn;

            foreach (var item in ViewModel.AlphabetColumn.IncomingBoard)
            {
                AlphabetGrid_Grid(item);
            }

            AlphabetColumn.ValidateAll();
        }

        /// <summary>
        /// An option already marked valid returns early. An unanswered option records a "Not
        /// Completed" error, and an answered one with no Image1 records "Missing Images". Both set
        /// IsErrorValid false, while an answered option with an image sets it true. UpdateState
        /// then runs in all three cases.
        /// </summary>
        private async void AlphabetGrid_Grid(AlphabetComponentOption alphabetComponentOption)
        {
            if (alphabetComponentOption.IsValid)
                return;

            // The answer is checked before the image, so an option lacking both only gets the "Not
            // Completed" entry.
            if (!alphabetComponentOption.HasAnswer)
            {
                ViewModel.AddToErrorList(this, $"{alphabetComponentOption.Title} Not Completed",
                    "Could not go to next page until this is completed");

                alphabetComponentOption.IsErrorValid = false;
            }

            else if (!alphabetComponentOption.Image1.IsNotNullOrEmpty())
            {
                ViewModel.AddToErrorList(this, $"{alphabetComponentOption.Title} Missing Images",
                    "Could not go to next page until image is captured");

                alphabetComponentOption.IsErrorValid = false;
            }
            else
                alphabetComponentOption.IsErrorValid = true;

            ViewModel.UpdateState();
        }

        /// <summary>
        /// Tenant statuses carry the tenant's position as text in index. If it does not parse as an
        /// integer, including the default empty string, the event is ignored.
        /// </summary>
        private void ViewModel_OnStateChanged(Status status, string index = "")
        {
            if (ViewModel == null)
                return;

            // The shed view model is fetched on every status, but only the shed visibility case
            // uses it.
            var Shed = ViewModel.GetViewModel<ShedViewModel>();

            switch (status)
            {
                #region Meter Boards

                case Status.MetersInOneLocationMeterBoardDetailViewModelChanged:
                    HandleSummaryViewModel();
                    break;

                case Status.MainBoardImagesSummaryViewModelChanged:
                    // No index is passed, so the handler takes its main board path (index -1).
                    HandleSummaryImages(ref MeterBoardFrame);
                    break;

                case Status.MainBoardViewModelCommandsChanged:
                    HandleMorePhotoCommand(ref MeterBoardFrame);
                    break;

                case Status.MainBoardViewModelSmartMeterChanged:
                    HandleSmartMeterCategory(ref MeterBoardFrame, ref MeterBoardErrorLabel);
                    break;

                #endregion

                #region Sub Bord

                case Status.HasSubMainBoardChanged:
                    // Passing the grid field by ref lets the handler replace
                    // SubDistributionBoardGrid with the grid it finds inside the frame.
                    HandleHasSubBoard(ref SubDistributionBoardFrame, ref SubDistributionBoardGrid);
                    break;

                case Status.SubMainBoardImagesSummaryViewModelChanged:
                    HandleSummaryImages(ref SubDistributionBoardFrame);
                    break;

                case Status.SubMainBoardViewModelCommandsChanged:
                    HandleMorePhotoCommand(ref SubDistributionBoardFrame);
                    break;

                case Status.SubMainBoardViewModelSmartMeterChanged:
                    HandleSmartMeterCategory(ref SubDistributionBoardFrame, ref SubDistributionBoardErrorLabel);
                    break;

                #endregion

                #region Meters

                case Status.TenantBoardsChanged:
                    HandleHasTenantMeters(ref MetersForTenantsFrame, ref MetersForTenantsGrid);
                    break;

                case Status.FirstTenantViewModelChanged:
                    // For example, index "2" refreshes the images of the tenant at position 2, the
                    // third one.
                    if (int.TryParse(index, out int i))
                        HandleSummaryImages(ref MetersForTenantsFrame, i);
                    break;

                case Status.FirstTenantViewModelCommandsChanged:
                    if (int.TryParse(index, out int j))
                        HandleMorePhotoCommand(ref MetersForTenantsFrame, j);
                    break;

                case Status.FirstTenantViewModelSmartMeterChanged:
                    if (int.TryParse(index, out int k))
                        HandleSmartMeterCategory(ref MetersForTenantsFrame, ref MetersForTenantErrorLabel, k);
                    break;

                #endregion

                #region Meter board hint

                case Status.ShowMeterBoardHintFrameChanged:
                    MeterBoardHintFrame.IsVisible = ViewModel.ShowMeterBoardHintFrame;
                    break;

                case Status.ShowApartmentAndHouseMessageLabelChanged:
                // Both statuses refresh both labels, so either change keeps the two messages in
                // step.
                case Status.ShowHouseMessageLabelChanged:
                    ApartmentAndHouseMessageLabel.IsVisible = ViewModel.ShowApartmentAndHouseMessageLabel;
                    HouseMessageLabel.IsVisible = ViewModel.ShowHouseMessageLabel;
                    break;

                case Status.ShowTheShedComponentChanged:
                    Shed.IsVisible = ViewModel.ShowTheShedComponent;
                    break;

                #endregion
            }
        }

        /// <summary>
        /// The main meter board frame and its title both follow ShowMainMeterBoard.
        /// </summary>
        public void HandleSummaryViewModel()
        {
            MeterBoardFrame.IsVisible = ViewModel.ShowMainMeterBoard;
            MainDistributionBoardTitleLabel.IsVisible = ViewModel.ShowMainMeterBoard;
        }

        #region Methods

        /// <summary>
        /// Walks the frame content's children until it reaches the first StackLayout. From there it
        /// resolves the nested layout holding the image items and hands it to SetImages, with the
        /// tenant index if one is given. A CachedImage visited before that StackLayout gets the
        /// main meter board photo summary only if its StyleId equals the name of the
        /// MetersInOneLocationMeterBoardDetailViewModelChanged status.
        /// </summary>
        private void HandleSummaryImages(ref Frame containerFrame, int index = -1)
        {
            foreach (var view in containerFrame.Content.GetChildren(true))
            {
                if (view is StackLayout imageable)
                {
                    var stackLayout = GetStackChildHolder(imageable);

                    if (index >= 0)
                        SetImages(ref stackLayout, index);
                    else
                        SetImages(ref stackLayout);

                    // The walk stops here, so any matching CachedImage after the first StackLayout
                    // is left unchanged.
                    break;
                }
                else if (view is CachedImage image && image.StyleId.EqualsIgnoreCase(Status.MetersInOneLocationMeterBoardDetailViewModelChanged.ToString()))
                    image.Source = ViewModel.MainMeterBoardPhotoSummary;
            }
        }

        /// <summary>
        /// An index of 0 or more selects the tenant at that position. Any other value uses the main
        /// board's command text in the meter board frame and the sub main board's elsewhere.
        /// </summary>
        private void HandleMorePhotoCommand(ref Frame containerFrame, int index = -1)
        {
            // Finds the first label whose StyleId matches MORE_PHOTOS. Splitting on
            // ImagesModule.Separator and concatenating the pieces removes every separator from the
            // command text before it is shown.
            foreach (var view in containerFrame.Content.GetChildren(true))
            {
                if (view is Label label &&
                    label.StyleId.EqualsIgnoreCase(BoardsSummaryViewModel.MORE_PHOTOS))
                {
                    // The index is not range-checked here, so it must be a valid position in
                    // FirstTenantViewModel.
                    if (index >= 0)
                        label.Text = string.Concat(ViewModel.FirstTenantViewModel[index].MorePhotoCommand.Split(ImagesModule.Separator));
                    else
                        label.Text = string.Concat((containerFrame == MeterBoardFrame ? ViewModel.MainBoardViewModel : ViewModel.SubMainBoardViewModel).MorePhotoCommand.Split(ImagesModule.Separator));
                    break;
                }
            }
        }

        /// <summary>
        /// Only the first button whose text contains the "not added" marker gets the command. Any
        /// later matches keep theirs. Without an index, the board is the main one in the meter board
        /// frame and the sub main one elsewhere.
        /// </summary>
        private void HandleSmartMeterCategory(ref Frame containerFrame, ref Label errorLabel, int index = -1)
        {
            // The search runs over the frame itself, not its Content, and matches buttons by their
            // current text rather than by StyleId.
            foreach (var item in containerFrame.GetChildren(true).OfType<Button>())
            {
                if (item.Text.Contains(BoardsSummaryViewModel.SMART_METER_NOT_ADDED))
                {
                    if (index >= 0)
                        item.Command = ViewModel.FirstTenantViewModel[index].SmartMeterCategoryCommand;
                    else
                        item.Command = (containerFrame == MeterBoardFrame ? ViewModel.MainBoardViewModel : ViewModel.SubMainBoardViewModel).SmartMeterCategoryCommand;

                    break;
                }
            }

            // Without an index, the error label follows the page-level IsSmartMeterValid, for the
            // main board and the sub main board alike.
            if (index < 0)
            {
                errorLabel.IsVisible = !ViewModel.IsSmartMeterValid;
                return;
            }

            // An empty tenant list or an out-of-range index is reported through Logger, and the
            // label's visibility is left as it was.
            if (!ViewModel.FirstTenantViewModel.HasAny() || index >= ViewModel.FirstTenantViewModel.Count)
            {
                Logger.Report(new Exception($"The error label {errorLabel.Text} can't check {nameof(ViewModel.IsSmartMeterValid)} whereas the ViewModel.FirstTenantViewModel is null."));
                return;
            }

            errorLabel.IsVisible = !ViewModel.FirstTenantViewModel[index].IsSmartMeterValid;
        }

        /// <summary>
        /// The frame and its title follow HasSubMainBoard. The inner grid is then found through the
        /// first StackLayout and GetStackChildHolder. First throws if there is no StackLayout or
        /// Grid, and a null holder fails when its Children are read.
        /// </summary>
        private void HandleHasSubBoard(ref Frame containerFrame, ref Grid grid)
        {
            containerFrame.IsVisible = ViewModel.HasSubMainBoard;
            SubDistributionBoardTitleLabel.IsVisible = ViewModel.HasSubMainBoard;

            var stackLayout = GetStackChildHolder((StackLayout)containerFrame.Content.GetChildren(true).First(x => x is StackLayout));

            // This overwrites the caller's field through ref, so later code holding
            // SubDistributionBoardGrid sees this grid.
            grid = (Grid)stackLayout.Children.First(x => x is Grid);
            grid.IsVisible = ViewModel.HasSubMainBoard;
        }

        private void HandleHasTenantMeters(ref Frame containerFrame, ref Grid grid)
        {
            // Clearing first keeps repeated TenantBoards changes from stacking duplicate rows.
            // With no boards, the grid stays empty and the frame and title are hidden.
            grid.Children.Clear();

            if (ViewModel.TenantBoards.Count == 0)
            {
                containerFrame.IsVisible = false;
                MetersForTenantsTitleLabel.IsVisible = false;
                return;
            }

            containerFrame.IsVisible = true;
            MetersForTenantsTitleLabel.IsVisible = true;

            // Clear Iterator
            ViewModel.TenantIterator = 0;

            // Set Column Headers
            SetColumnHeaders(ref grid);
            ViewModel.TenantIterator++;

            foreach (var item in ViewModel.TenantBoards)
            {
                var meterBordBoardViewModel = item;

                var nameLabel = new Label
                {
                    Text = meterBordBoardViewModel.Name,
                    HorizontalOptions = LayoutOptions.Start,
                    FontSize = (double)Application.Current.Resources["MicroFontSize"],
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    LineBreakMode = LineBreakMode.WordWrap
                };

                // The image source binds to path ".", so it shows the image's whole binding
                // context, which here is inherited rather than set.
                CachedImage CreateInstance()
                {
                    var image = new CachedImage();
                    image.SetBinding(CachedImage.SourceProperty, ".");
                    return image;
                }

                var imageHolder = new Grid
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    RowSpacing = 10
                };

                // Each holder gets exactly one image, created fresh for each board.
                imageHolder.Children.Add(CreateInstance());
                imageHolder.WrapContentInScrollable(Orientation.Horizontal);

                var metersNumberLabel = new Label
                {
                    StyleId = "MetersLabel",
                    Text = meterBordBoardViewModel.MetersSmcbSpd,
                    FontSize = (double)Application.Current.Resources["MicroFontSize"],
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start
                };

                var meterTypeLabel = new Label
                {
                    FontSize = (double)Application.Current.Resources["MicroFontSize"],
                    Text = meterBordBoardViewModel.ModularProducts,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start
                };

                var railLabel = new Label
                {
                    Text = meterBordBoardViewModel.ModularRails,
                    FontSize = (double)Application.Current.Resources["MicroFontSize"],
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start
                };

                var moreImagesLabel = new Label
                {
                    FontSize = (double)Application.Current.Resources["MicroFontSize"],
                    TextDecorations = TextDecorations.Underline,
                    Text = meterBordBoardViewModel.MorePhotoCommand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start
                };

                var tapRecognizer = new TapGestureRecognizer();

                // The binding has no explicit source, so it resolves MorePhotoCommand against the
                // recognizer's inherited binding context, not the loop item.
                tapRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, nameof(meterBordBoardViewModel.MorePhotoCommand));

                moreImagesLabel.GestureRecognizers.Add(tapRecognizer);

                var viewDetailButton = new Button
                {
                    Text = null,
                    FontSize = (double)Application.Current.Resources["MicroFontSize"],
                    Image = "eye.png",
                    IsVisible = !meterBordBoardViewModel.IsMeterBoardEmpty,
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    BackgroundColor = (Color)Application.Current.Resources["TransparentBackgroundColor"]
                };

                // Like the tap binding, this resolves by name against the inherited binding
                // context.
                viewDetailButton.SetBinding(Button.CommandProperty, nameof(meterBordBoardViewModel.MainMeterBoardCompleteCommand));

                // Each board fills seven cells in its row, with the column taken from the Columns
                // enum so data rows line up with the headers.
                grid.Children.Add(nameLabel, (int)Columns.Name, ViewModel.TenantIterator);
                grid.Children.Add(imageHolder, (int)Columns.Images, ViewModel.TenantIterator);
                grid.Children.Add(metersNumberLabel, (int)Columns.Meters, ViewModel.TenantIterator);
                grid.Children.Add(meterTypeLabel, (int)Columns.Type, ViewModel.TenantIterator);
                grid.Children.Add(railLabel, (int)Columns.Rails, ViewModel.TenantIterator);
                grid.Children.Add(moreImagesLabel, (int)Columns.Details, ViewModel.TenantIterator);
                grid.Children.Add(viewDetailButton, (int)Columns.Buttons, ViewModel.TenantIterator);

                ViewModel.TenantIterator++;
            }
        }

        /// <summary>
        /// Adds one caption label per Columns value, all in row 0, above the tenant rows that
        /// HandleHasTenantMeters adds from row 1.
        /// </summary>
        private void SetColumnHeaders(ref Grid grid)
        {
            var iterator = 0;

            var nameColumnTop = new Label
            {
                Text = "Location",
                TextColor = (Color)Application.Current.Resources["ButtonBackgroundColor"],
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = (double)Application.Current.Resources["MicroFontSize"]
            };

            var imageColumnTop = new Label
            {
                Text = "Photo",
                TextColor = (Color)Application.Current.Resources["ButtonBackgroundColor"],
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = (double)Application.Current.Resources["MicroFontSize"]
            };

            var meterColumnTop = new Label
            {
                Text = "Meter",
                TextColor = (Color)Application.Current.Resources["ButtonBackgroundColor"],
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = (double)Application.Current.Resources["MicroFontSize"]
            };

            var meterTypeColumnTop = new Label
            {
                Text = "Types",
                TextColor = (Color)Application.Current.Resources["ButtonBackgroundColor"],
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = (double)Application.Current.Resources["MicroFontSize"]
            };

            var railColumnTop = new Label
            {
                Text = "Rails",
                TextColor = (Color)Application.Current.Resources["ButtonBackgroundColor"],
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = (double)Application.Current.Resources["MicroFontSize"]
            };

            var detailsColumnTop = new Label
            {
                Text = "Details",
                TextColor = (Color)Application.Current.Resources["ButtonBackgroundColor"],
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = (double)Application.Current.Resources["MicroFontSize"]
            };

            var buttonColumnTop = new Label
            {
                Text = "View | Complete",
                TextColor = (Color)Application.Current.Resources["ButtonBackgroundColor"],
                FontSize = (double)Application.Current.Resources["MicroFontSize"],
                HorizontalTextAlignment = TextAlignment.Center
            };

            grid.Children.Add(nameColumnTop, (int)Columns.Name, iterator);
            grid.Children.Add(imageColumnTop, (int)Columns.Images, iterator);
            grid.Children.Add(meterColumnTop, (int)Columns.Meters, iterator);
            grid.Children.Add(meterTypeColumnTop, (int)Columns.Type, iterator);
            grid.Children.Add(railColumnTop, (int)Columns.Rails, iterator);
            grid.Children.Add(detailsColumnTop, (int)Columns.Details, iterator);
            grid.Children.Add(buttonColumnTop, (int)Columns.Buttons, iterator);
        }

        /// <summary>
        /// Follows the path StackLayout, then its first Grid, then that grid's first Layout, then
        /// that layout's first Layout&lt;View&gt;. It returns null as soon as any step is missing.
        /// </summary>
        private Layout<View> GetStackChildHolder(StackLayout imageable)
        {
            return (imageable.GetChildren().FirstOrDefault(x => x is Grid) is Grid grid &&
                    grid.GetChildren().FirstOrDefault(x => x is Layout) is Layout layout &&
                    layout.GetChildren().FirstOrDefault(x => x is Layout<View>) is Layout<View> stackLayout)
                    ?
                    stackLayout : null;
        }

        /// <summary>
        /// A null holder is ignored. With index -1, the first Layout child is chosen. Otherwise
        /// only the Layout at that position among the holder's direct children is chosen. For
        /// example, index 2 picks the third direct child if it is a Layout. Only one item is
        /// processed.
        /// </summary>
        private static void SetImages(ref Layout<View> stackLayout, int index = -1)
        {
            if (stackLayout == null)
                return;

            foreach (var item in stackLayout.GetChildren(true))
            {
                // IndexOf looks only at direct children, so a nested item gets -1 and can never
                // match a non-negative index.
                if (item is Layout && (index == -1 || stackLayout.GetChildren().IndexOf(item) == index))
                {
                    SetImages(item);

                    break;
                }
            }
        }

        /// <summary>
        /// Collects the binding context of each CachedImage among the item's parent's children and
        /// assigns the list to the item's MeterBoardItemViewModel. The item's binding context must
        /// be that view model, otherwise the assignment fails.
        /// </summary>
        private static void SetImages(Element item)
        {
            var imagePaths = new List<string>();
            var meterBoardItemViewModel = item.BindingContext as MeterBoardItemViewModel;
            foreach (var view in item.Parent.GetChildren(true))
            {
                if (view is CachedImage cachedImage)
                {
                    // A context that is not a string is added as null, so the list keeps one entry
                    // per image.
                    imagePaths.Add(cachedImage.BindingContext as string);
                }
            }
            meterBoardItemViewModel.ImageSources = imagePaths;
        }

        /// <summary>
        /// Values 0 to 6 are used directly as grid column indexes for both the header row and the
        /// tenant rows.
        /// </summary>
        enum Columns
        {
            Name,
            Images,
            Meters,
            Type,
            Rails,
            Details,
            Buttons
        }

#endregion
    }
}
