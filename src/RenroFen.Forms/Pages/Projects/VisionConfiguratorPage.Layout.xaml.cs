/*
 * Builds the configurator page in code: six step views share one grid row, and each one's
 * visibility comes from converting CurrentStep with its own step-specific converter.
 */
namespace RenroFen.Forms.Pages.Projects
{
    using FFImageLoading.Svg.Forms;
    using RenroFen.Forms.Converters;
    using RenroFen.Forms.CustomControls;
    using RenroFen.Forms.CustomControls.VisionConfigurator;
    using RenroFen.Forms.Effects;
    using RenroFen.Forms.MarkupExtensions;
    using RenroFen.Forms.ResourceDictionaries;
    using RenroFen.ViewModels.Projects.VisionConfigurator;
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;
    using Xamarin.Forms.Xaml;

    public partial class VisionConfiguratorPage : BasePage<VisionConfiguratorViewModel>
    {
        private Grid container;

        /// <summary>
        /// Step bindings use container as source because each step's own binding context is one
        /// wizard step.
        /// </summary>
        private void InitializeComponent()
        {
            object FindResource(string key) => Resources.TryGetValue(key, out var value) ? value : null;

            BindingBase Translate(string text) =>
                ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = text }).ProvideValue(null);

            ImageSource Image(string imageName) =>
                (ImageSource)((IMarkupExtension)new ImageExtension { ImageName = imageName }).ProvideValue(null);

            var pageResources = new ResourceDictionary();
            pageResources.MergedDictionaries.Add(new GlobalResourceDictionary());
            Resources.Add(pageResources);
            Resources.Add("VisionEnclosureTypeConvertor", new TypeToBoolConvertor<VisionEnclosureTypeViewModel>());
            Resources.Add("VisionInstallationNeedsConvertor", new TypeToBoolConvertor<VisionInstallationNeedsViewModel>());
            Resources.Add("VisionOptionsConvertor", new TypeToBoolConvertor<VisionOptionsViewModel>());
            Resources.Add("VisionRccbRepartitionConvertor", new TypeToBoolConvertor<VisionRccbRepartitionViewModel>());
            Resources.Add("VisionSolutionsConvertor", new TypeToBoolConvertor<VisionSolutionsViewModel>());
            Resources.Add("VisionSolutionConvertor", new TypeToBoolConvertor<VisionSolutionViewModel>());

            container = new Grid { RowSpacing = 0.0 };
            var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("container", container);
            container.StyleId = container.StyleId ?? "container";

            container.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            container.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            container.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            container.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            container.Effects.Add(new KeyboardVisibilityEffect { IsEnabledOnAndroid = false });

            var header = new GeneralHeaderView();
            Grid.SetRow(header, 0);
            header.SetBinding(GeneralHeaderView.TitleProperty, "CurrentStep.Title");
            header.SetValue(GeneralHeaderView.IsCloseVisibleProperty, true);
            header.SetValue(GeneralHeaderView.IsBackVisibleProperty, false);
            header.SetBinding(GeneralHeaderView.CloseCommandProperty, "CloseCommand");
            container.Children.Add(header);

            void AddStep(View stepView, string convertorKey, int stepIndex, BindableProperty resetScrollPositionProperty)
            {
                Grid.SetRow(stepView, 1);
                stepView.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.CurrentStep", converter: FindResource(convertorKey) as IValueConverter, source: container));
                stepView.SetBinding(BindableObject.BindingContextProperty, $"WizardSteps[{stepIndex}]");
                stepView.SetBinding(resetScrollPositionProperty, new Binding("BindingContext.ResetScrollPosition", source: container));
                container.Children.Add(stepView);
            }

            AddStep(new VisionEnclosureTypeView(), "VisionEnclosureTypeConvertor", 0, VisionEnclosureTypeView.ResetScrollPositionProperty);
            AddStep(new VisionInstallationNeedsView(), "VisionInstallationNeedsConvertor", 1, VisionInstallationNeedsView.ResetScrollPositionProperty);
            AddStep(new VisionOptionsView(), "VisionOptionsConvertor", 2, VisionOptionsView.ResetScrollPositionProperty);
            AddStep(new VisionRccbRepartitionView(), "VisionRccbRepartitionConvertor", 3, VisionRccbRepartitionView.ResetScrollPositionProperty);
            AddStep(new VisionSolutionsView(), "VisionSolutionsConvertor", 4, VisionSolutionsView.ResetScrollPositionProperty);
            AddStep(new VisionSolutionView(), "VisionSolutionConvertor", 5, VisionSolutionView.ResetScrollPositionProperty);

            var solutionsButton = new Button { Margin = new Thickness(16.0) };
            Grid.SetRow(solutionsButton, 2);
            solutionsButton.SetBinding(Button.TextProperty, "SolutionsLabel");
            solutionsButton.Style = FindResource("WhiteOrangeButtonStyle") as Style;
            solutionsButton.SetBinding(Button.CommandProperty, "SolutionsCommand");
            solutionsButton.SetBinding(VisualElement.IsVisibleProperty, "CurrentStep.HasSolutions");
            container.Children.Add(solutionsButton);

            var navigationBar = new Grid
            {
                BackgroundColor = (Color)FindResource("DarkOrangeColor"),
                Padding = new Thickness(0.0),
                ColumnSpacing = 0.0,
                RowSpacing = 0.0,
                Margin = new Thickness(0.0),
            };
            Grid.SetRow(navigationBar, 3);
            navigationBar.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            navigationBar.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            navigationBar.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            navigationBar.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var backGrid = new Grid { HeightRequest = 48.0 };
            Grid.SetColumn(backGrid, 0);
            backGrid.SetBinding(VisualElement.IsVisibleProperty, "CurrentStep.HasBack");
            var backButton = new Button { Style = FindResource("OrangeButtonStyle") as Style };
            backButton.SetBinding(Button.TextProperty, Translate("GlobalPrevious"));
            backButton.SetBinding(Button.CommandProperty, "BackCommand");
            backButton.Padding = new Thickness(46.0, 0.0, 16.0, 0.0);
            backGrid.Children.Add(backButton);
            backGrid.Children.Add(new SvgCachedImage
            {
                InputTransparent = true,
                Source = Image("WhiteBack"),
                Margin = new Thickness(16.0, 0.0, 0.0, 0.0),
                HorizontalOptions = LayoutOptions.Start,
                WidthRequest = 20.0,
                HeightRequest = 20.0,
            });
            navigationBar.Children.Add(backGrid);

            var nextGrid = new Grid { HeightRequest = 48.0 };
            Grid.SetColumn(nextGrid, 2);
            nextGrid.SetBinding(VisualElement.IsVisibleProperty, "CurrentStep.HasNext");
            var nextButton = new Button { Style = FindResource("OrangeButtonStyle") as Style };
            nextButton.SetBinding(Button.TextProperty, Translate("GlobalNext"));
            nextButton.SetBinding(Button.CommandProperty, "NextCommand");
            nextButton.Padding = new Thickness(16.0, 0.0, 46.0, 0.0);
            nextGrid.Children.Add(nextButton);
            nextGrid.Children.Add(new SvgCachedImage
            {
                InputTransparent = true,
                Source = Image("WhiteNext"),
                Margin = new Thickness(0.0, 0.0, 16.0, 0.0),
                HorizontalOptions = LayoutOptions.End,
                WidthRequest = 20.0,
                HeightRequest = 20.0,
            });
            navigationBar.Children.Add(nextGrid);

            var selectSolutionButton = new Button();
            Grid.SetColumn(selectSolutionButton, 2);
            selectSolutionButton.SetBinding(VisualElement.IsVisibleProperty, "CurrentStep.HasSelectSolution");
            selectSolutionButton.Style = FindResource("OrangeButtonStyle") as Style;
            selectSolutionButton.SetBinding(Button.TextProperty, Translate("VisionConfigurationSolutionSelect"));
            selectSolutionButton.SetBinding(Button.CommandProperty, "SelectSolutionCommand");
            selectSolutionButton.Padding = new Thickness(16.0, 0.0);
            navigationBar.Children.Add(selectSolutionButton);

            container.Children.Add(navigationBar);
            Content = container;
        }
    }
}
