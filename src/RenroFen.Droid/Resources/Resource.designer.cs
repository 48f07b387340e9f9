// Made by make-resource-designer.sh from aapt's R.java; do not edit.
namespace RenroFen.Droid
{
	public partial class Resource
	{
		public partial class Animation
		{
			public const int fade_in = 2130903040;
			public const int fade_out = 2130903041;
			public const int slide_in_left = 2130903042;
			public const int slide_in_right = 2130903043;
			public const int slide_out_right = 2130903044;
			public const int slide_out_top = 2130903045;
		}

		public partial class Attribute
		{
			public const int MvxBind = 2130771968;
		}

		public partial class Color
		{
			public const int dark_blue = 2131034172;
			public const int dark_grey = 2131034173;
			public const int gray = 2131034112;
			public const int light_blue = 2131034205;
			public const int light_grey = 2131034206;
			public const int medium_grey = 2131034219;
			public const int mine_dark_gray = 2131034113;
			public const int red = 2131034276;
			public const int smoke_grey = 2131034283;
			public const int white = 2131034293;
			public const int yellow = 2131034114;
		}

		public partial class Dimension
		{
			public const int roomOverviewDetailsHeaderHeight = 2131099648;
		}

		public partial class Drawable
		{
			public const int batch_notif_icon_jalberex = 2130837504;
			public const int DeleteIcon = 2130837505;
			public const int selector_tab_catalog = 2130837506;
			public const int selector_tab_folder = 2130837507;
			public const int selector_tab_help = 2130837508;
			public const int selector_tab_home = 2130837509;
			public const int selector_tab_showroom = 2130837510;
		}

		public partial class Id
		{
			public const int CancelButton = 2131230951;
			public const int DescriptionTextView = 2131230960;
			public const int FirstInput = 2131230948;
			public const int FirstInputTitle = 2131230947;
			public const int ImageDragGang = 2131230965;
			public const int ImageWiringAccessoryMechanismImage = 2131230966;
			public const int MainLayout = 2131230931;
			public const int OkButton = 2131230952;
			public const int RowGangListInformationImage = 2131230967;
			public const int SecondInput = 2131230950;
			public const int SecondInputTitle = 2131230949;
			public const int SubTitle = 2131230946;
			public const int TipImage = 2131230959;
			public const int Title = 2131230945;
			public const int TitleTextView = 2131230958;
			public const int WaitLayout = 2131230953;
			public const int WaitProgressBar = 2131230957;
			public const int WaitSubTitleTextView = 2131230955;
			public const int WaitTitleTextView = 2131230954;
			public const int additional_information_text_view = 2131230901;
			public const int bottom_navigation = 2131230937;
			public const int btnCancel = 2131230929;
			public const int btnNeutral = 2131230928;
			public const int btnOk = 2131230930;
			public const int buttonImageTipDialog = 2131230919;
			public const int buttonsContainer = 2131230887;
			public const int buttons_container = 2131230902;
			public const int checkBoxContainerView = 2131230942;
			public const int checkBoxTextView = 2131230943;
			public const int checkboxImageView = 2131230938;
			public const int confirm = 2131230981;
			public const int content = 2131230964;
			public const int contentFrame = 2131230982;
			public const int contentLayout = 2131230909;
			public const int content_frame = 2131230905;
			public const int data_sharing_screen = 2131230890;
			public const int description = 2131230978;
			public const int description_first_text_view = 2131230893;
			public const int description_second_text_view = 2131230895;
			public const int description_text = 2131230883;
			public const int downloadLottieAnimation = 2131230885;
			public const int download_progress = 2131230886;
			public const int first_check_box = 2131230898;
			public const int first_separator_view = 2131230897;
			public const int flProjectGeneratedDocuments = 2131230963;
			public const int frame = 2131230880;
			public const int frame_layout = 2131230908;
			public const int help_fragment_container = 2131230915;
			public const int imgImageTipDialog = 2131230918;
			public const int infoContainer = 2131230970;
			public const int infoImage = 2131230971;
			public const int initPanel = 2131230881;
			public const int itemImageView = 2131230921;
			public const int itemPlateCSKv = 2131230974;
			public const int itemPlateIcEdit = 2131230975;
			public const int itemPlateIcInfo = 2131230976;
			public const int itemTextTextView = 2131230923;
			public const int itemTitleTextView = 2131230922;
			public const int label_edit = 2131230973;
			public const int label_image = 2131230972;
			public const int learnMore = 2131230979;
			public const int learn_more_text_view = 2131230894;
			public const int loadingAnimation = 2131230956;
			public const int login_carousel_pager = 2131230920;
			public const int lottie_animation_view = 2131230891;
			public const int messageTextView = 2131230941;
			public const int no_button = 2131230904;
			public const int okButton = 2131230944;
			public const int plateImage = 2131230968;
			public const int popupInput_Bt_Cancel = 2131230913;
			public const int popupInput_Bt_Ok = 2131230914;
			public const int popupInput_Et_Input = 2131230912;
			public const int popupInput_Tv_SubTitle = 2131230911;
			public const int popupInput_Tv_Title = 2131230910;
			public const int popup_list_ItemsListView = 2131230961;
			public const int progressContainer = 2131230884;
			public const int railProduct = 2131230906;
			public const int refuse = 2131230980;
			public const int rockerImage = 2131230969;
			public const int second_check_box = 2131230900;
			public const int second_learn_more_text_view = 2131230896;
			public const int second_separator_view = 2131230899;
			public const int sign_in_btn = 2131230888;
			public const int sign_skip_btn = 2131230889;
			public const int subTitleTextView = 2131230940;
			public const int svgCanvasView = 2131230907;
			public const int tabCatalog = 2131230933;
			public const int tabHelp = 2131230936;
			public const int tabHome = 2131230932;
			public const int tabProjects = 2131230934;
			public const int tabShowroom = 2131230935;
			public const int title = 2131230977;
			public const int titleTextView = 2131230939;
			public const int title_text = 2131230882;
			public const int title_text_view = 2131230892;
			public const int trunkingRectangleLayoutGrayFieldView = 2131230924;
			public const int trunkingRectangleLayoutLabel = 2131230925;
			public const int txtImageTipDialogSubTitle = 2131230917;
			public const int txtImageTipDialogTitle = 2131230916;
			public const int txtViewSubTitle = 2131230927;
			public const int txtViewTitle = 2131230926;
			public const int viewPagerContainer = 2131230983;
			public const int webView = 2131230962;
			public const int yes_button = 2131230903;
		}

		public partial class Layout
		{
			public const int activity_initialisation_loading = 2131427328;
			public const int activity_initialization_app_launch = 2131427329;
			public const int base_content = 2131427330;
			public const int BaseView = 2131427490;
			public const int cell_rail_product = 2131427331;
			public const int forms_base = 2131427332;
			public const int fragment_container = 2131427333;
			public const int fragment_mvx_input_prompt_popup = 2131427334;
			public const int help_custom_prompts = 2131427335;
			public const int imagetip_dialog_layout = 2131427336;
			public const int initialization_login_carousel = 2131427337;
			public const int initialization_login_carousel_fragment = 2131427338;
			public const int item_trunking_rectangle_layout = 2131427339;
			public const int layout_multiple_select_prompt_popup = 2131427340;
			public const int main_nav_activity = 2131427341;
			public const int main_view = 2131427342;
			public const int MvxCheckBoxPopupView = 2131427343;
			public const int partial_popup_two_input_prompt = 2131427344;
			public const int partial_popup_wait_marketing_tip = 2131427345;
			public const int popup_list_view = 2131427346;
			public const int popup_view = 2131427347;
			public const int popup_view_transparent = 2131427348;
			public const int projectgenerateddocuments_view = 2131427349;
			public const int RestContent = 2131427350;
			public const int rowRoomsOverviewEmptyHeader = 2131427351;
			public const int rowRoomsOverviewGang = 2131427352;
			public const int rowRoomsOverviewGenericImageDetails = 2131427353;
			public const int rowRoomsOverviewNonPlate = 2131427354;
			public const int rowRoomsOverviewPlate = 2131427355;
			public const int rowRoomsOverviewSectionHeader = 2131427356;
			public const int view_dialog_consent_firebase = 2131427357;
			public const int view_fragment = 2131427358;
			public const int viewholder_generic_section = 2131427359;
			public const int viewholder_label = 2131427360;
			public const int viewholder_simple_list = 2131427361;
			public const int ViewPagerLayout = 2131427362;
		}

		public partial class Style
		{
			public const int SchemaAppThemeCompat = 2131165184;
			public const int Theme_AppCompat_Light_NoActionBar_FullScreen = 2131165185;
		}

		public partial class Xml
		{
			public const int file_paths = 2130968576;
		}
	}
}
