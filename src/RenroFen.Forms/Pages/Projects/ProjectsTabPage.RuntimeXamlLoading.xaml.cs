namespace RenroFen.Forms.Pages.Projects {
    using System.CodeDom.Compiler;
    using RenroFen.Forms;
    using RenroFen.ViewModels.Projects;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    public partial class ProjectsTabPage : BasePage<ProjectsTabViewModel> {

        public static readonly Xamarin.Forms.BindableProperty ExpandHeaderInteractionProperty = Xamarin.Forms.BindableProperty.Create("ExpandHeaderInteraction", typeof(MvvmCross.ViewModels.IMvxInteraction), typeof(ProjectsTabPage), null, Xamarin.Forms.BindingMode.OneWay, null, OnExpandHeaderInteractionChanged, null, null, null);
        
        [GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private void __InitComponentRuntime() {
            Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(ProjectsTabPage));
            noProjectsTopContentView = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.ContentView>(this, "noProjectsTopContentView");
            noProjectsTitleLabel = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Label>(this, "noProjectsTitleLabel");
            noProjectsBannerView = Xamarin.Forms.NameScopeExtensions.FindByName<RenroFen.Forms.CustomControls.ConnectionBannerView>(this, "noProjectsBannerView");
            gridForHeight = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Grid>(this, "gridForHeight");
            collectionView = Xamarin.Forms.NameScopeExtensions.FindByName<RenroFen.Forms.CustomControls.CustomCollectionView>(this, "collectionView");
            topContentView = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.ContentView>(this, "topContentView");
            titleLabel = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Label>(this, "titleLabel");
            searchBarContainer = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.StackLayout>(this, "searchBarContainer");
            searchBar = Xamarin.Forms.NameScopeExtensions.FindByName<RenroFen.Forms.CustomControls.GenericSearchBarView>(this, "searchBar");
            bannerView = Xamarin.Forms.NameScopeExtensions.FindByName<RenroFen.Forms.CustomControls.ConnectionBannerView>(this, "bannerView");
            bottomContentView = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.ContentView>(this, "bottomContentView");
            headerView = Xamarin.Forms.NameScopeExtensions.FindByName<RenroFen.Forms.CustomControls.GenericSmallHeader>(this, "headerView");
        }
    }
}
