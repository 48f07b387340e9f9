/*
 * Builds the page's layout in code: it merges the global resources, defines label styles, and
 * shows a header, a bound description and one of two card panels, chosen by IsMeterBoard.
 * Resources are merged first because later lookups depend on them.
 */
using RenroFen.Forms.CustomControls;
using RenroFen.Forms.Helpers;
using RenroFen.Forms.MarkupExtensions;
using RenroFen.Forms.ResourceDictionaries;
using RenroFen.ViewModels.Projects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects
{
	public partial class BoardCreationModePage : BasePage<BoardCreationModeViewModel>
	{

		void InitializeComponent()
		{
			var pageResources = new ResourceDictionary();
			pageResources.MergedDictionaries.Add(new GlobalResourceDictionary());
			Resources.Add(pageResources);

			var titleStyle = new Style(typeof(Label));
			titleStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 16d });
			titleStyle.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold });
			titleStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
			titleStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
			titleStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = GetStaticResource("DarkGreyColor") });
			Resources.Add("TitleStyle", titleStyle);

			var descriptionStyle = new Style(typeof(Label));
			descriptionStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 14d });
			descriptionStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(16d, 0d) });
			descriptionStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
			descriptionStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
			descriptionStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = GetStaticResource("MediumGreyColor") });
			descriptionStyle.Setters.Add(new Setter { Property = Label.MaxLinesProperty, Value = 5 });
			Resources.Add("DescriptionStyle", descriptionStyle);

			var rootGrid = new Grid
			{
				RowSpacing = 0d,
			};
			rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

			var generalHeaderView = new GeneralHeaderView();
			Grid.SetRow(generalHeaderView, 0);
			generalHeaderView.SetBinding(GeneralHeaderView.TitleProperty, "Title");
			generalHeaderView.SetBinding(GeneralHeaderView.BackCommandProperty, "CloseCommand");
			generalHeaderView.SetValue(GeneralHeaderView.IsBackVisibleProperty, true);
			rootGrid.Children.Add(generalHeaderView);

			var descriptionLabel = new Label();
			Grid.SetRow(descriptionLabel, 1);
			descriptionLabel.Style = (Style)GetStaticResource("BigBlueLabelStyle");
			descriptionLabel.SetBinding(Label.TextProperty, "Description");
			descriptionLabel.Margin = new Thickness(16d, 24d, 16d, 0d);
			rootGrid.Children.Add(descriptionLabel);

			var meterBoardGrid = new Grid
			{
				Margin = new Thickness(16d),
				ColumnSpacing = 16d,
				RowSpacing = 16d,
			};
			Grid.SetRow(meterBoardGrid, 2);
			meterBoardGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			meterBoardGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			meterBoardGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(180d) });
			meterBoardGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(148d) });
			meterBoardGrid.SetBinding(VisualElement.IsVisibleProperty, "IsMeterBoard");

			var manualCard = new CardView();
			manualCard.SetBinding(CardView.OnTapCommandProperty, "ManualCommand");
			manualCard.SetBinding(CardView.CardTitleProperty, TranslateBinding("MeterboardCreationModeScreenManual"));
			manualCard.SetBinding(CardView.CardDescriptionProperty, TranslateBinding("MeterboardCreationModeScreenManualDescription"));
			manualCard.IconSource = LoadImage("ManualMode");
			meterBoardGrid.Children.Add(manualCard);

			var automaticCard = new CardView();
			Grid.SetColumn(automaticCard, 1);
			automaticCard.SetBinding(CardView.OnTapCommandProperty, "RcdComputingCommand");
			automaticCard.SetBinding(CardView.CardTitleProperty, TranslateBinding("MeterboardCreationModeScreenAutomatic"));
			automaticCard.SetBinding(CardView.CardDescriptionProperty, TranslateBinding("MeterboardCreationModeScreenAutomaticDescription"));
			automaticCard.IconSource = LoadImage("RCDMode");
			meterBoardGrid.Children.Add(automaticCard);

			var automaticComputingCard = new CardView();
			Grid.SetRow(automaticComputingCard, 1);
			Grid.SetColumnSpan(automaticComputingCard, 2);
			automaticComputingCard.SetBinding(VisualElement.IsVisibleProperty, "IsAutomaticCalculationVisible");
			automaticComputingCard.SetBinding(CardView.OnTapCommandProperty, "AutomaticCalculationCommand");
			automaticComputingCard.SetBinding(CardView.CardTitleProperty, TranslateBinding("MeterboardCreationModeScreenAutomaticComputing"));
			automaticComputingCard.SetBinding(CardView.CardDescriptionProperty, TranslateBinding("MeterboardCreationModeScreenAutomaticComputingDescription"));
			automaticComputingCard.IconSource = LoadImage("AutomaticCalculationMode");
			meterBoardGrid.Children.Add(automaticComputingCard);

			rootGrid.Children.Add(meterBoardGrid);

			var boardStackLayout = new StackLayout
			{
				Margin = new Thickness(16d),
				Spacing = 16d,
			};
			Grid.SetRow(boardStackLayout, 2);
			boardStackLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsMeterBoard", converter: (IValueConverter)GetStaticResource("InverseBoolConverter")));

			var wizardGrid = new Grid
			{
				BackgroundColor = Color.Transparent,
			};
			wizardGrid.SetBinding(VisualElement.IsVisibleProperty, "IsBoardWizardVisible");
			wizardGrid.SetBinding(TapHelper.CommandProperty, "BoardWizardCommand");

			var wizardBackground = new BoxView
			{
				CornerRadius = new CornerRadius(10d),
				BackgroundColor = (Color)GetStaticResource("LightGreyColor"),
			};
			wizardGrid.Children.Add(wizardBackground);

			var wizardStackLayout = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				Spacing = 0d,
			};

			var wizardLabel = new Label
			{
				FontSize = 14d,
				Margin = new Thickness(20d),
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Center,
			};
			wizardLabel.SetBinding(Label.TextProperty, TranslateBinding("DistributionBoardSummaryScreenConfigureInstallation"));
			wizardLabel.TextColor = (Color)GetStaticResource("DarkOrangeColor");
			wizardStackLayout.Children.Add(wizardLabel);

			wizardGrid.Children.Add(wizardStackLayout);
			boardStackLayout.Children.Add(wizardGrid);

			var boardManualCard = new CardView();
			boardManualCard.SetBinding(CardView.OnTapCommandProperty, "ManualCommand");
			boardManualCard.SetBinding(CardView.CardTitleProperty, TranslateBinding("DistributionBoardSummaryScreenManual"));
			boardManualCard.IconSource = LoadImage("ManualMode");
			boardStackLayout.Children.Add(boardManualCard);

			var rcdComputingCard = new CardView();
			rcdComputingCard.SetBinding(VisualElement.IsVisibleProperty, "IsRCDComputingVisible");
			rcdComputingCard.SetBinding(CardView.OnTapCommandProperty, "RcdComputingCommand");
			rcdComputingCard.SetBinding(CardView.CardTitleProperty, TranslateBinding("DistributionBoardSummaryScreenRCDComputing"));
			rcdComputingCard.IconSource = LoadImage("RCDMode");
			boardStackLayout.Children.Add(rcdComputingCard);

			var automaticCalculationCard = new CardView();
			automaticCalculationCard.SetBinding(VisualElement.IsVisibleProperty, "IsAutomaticCalculationVisible");
			automaticCalculationCard.SetBinding(CardView.OnTapCommandProperty, "AutomaticCalculationCommand");
			automaticCalculationCard.SetBinding(CardView.CardTitleProperty, TranslateBinding("DistributionBoardSummaryScreenAutomaticCalculation"));
			automaticCalculationCard.IconSource = LoadImage("AutomaticCalculationMode");
			boardStackLayout.Children.Add(automaticCalculationCard);

			var applianceConfiguratorCard = new CardView();
			applianceConfiguratorCard.SetBinding(VisualElement.IsVisibleProperty, "IsApplianceConsumerUnitConfiguratorVisible");
			applianceConfiguratorCard.SetBinding(CardView.OnTapCommandProperty, "ApplianceConsumerUnitConfiguratorCommand");
			applianceConfiguratorCard.SetBinding(CardView.CardTitleProperty, TranslateBinding("DistributionBoardSummaryScreenAutomaticComputing"));
			applianceConfiguratorCard.IconSource = LoadImage("AutomaticCalculationMode");
			boardStackLayout.Children.Add(applianceConfiguratorCard);

			var visionConfiguratorCard = new CardView();
			visionConfiguratorCard.SetBinding(VisualElement.IsVisibleProperty, "IsVisionConfiguratorVisible");
			visionConfiguratorCard.SetBinding(CardView.OnTapCommandProperty, "VisionConfiguratorCommand");
			visionConfiguratorCard.SetBinding(CardView.CardTitleProperty, TranslateBinding("DistributionBoardSummaryScreenVisionConfigurator"));
			visionConfiguratorCard.IconSource = LoadImage("AutomaticCalculationMode");
			boardStackLayout.Children.Add(visionConfiguratorCard);

			rootGrid.Children.Add(boardStackLayout);

			Content = rootGrid;
		}

		object GetStaticResource(string key)
		{
			// Page resources, including the merged global dictionary, are checked first. Otherwise
			// the application dictionary is used, and its indexer throws if the key is absent.
			if (Resources.TryGetValue(key, out var value))
				return value;
			return Application.Current.Resources[key];
		}

		static BindingBase TranslateBinding(string text)
		{
			return ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = text }).ProvideValue(null);
		}

		static ImageSource LoadImage(string imageName)
		{
			return (ImageSource)((IMarkupExtension)new ImageExtension { ImageName = imageName }).ProvideValue(null);
		}
	}
}
