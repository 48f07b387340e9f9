/*
 * Connects the project info page's header, client card and site address card to properties of its
 * ProjectInfoViewModel. The constructor loads the XAML layout, and the bindings are set later,
 * when a binding context arrives, through the base page's BindingContextChangedOneTime helper.
 * Every binding names its source by a property-name string, and most text fields upper-case the
 * value.
 */
using RenroFen.Forms.CustomControls;
using RenroFen.Forms.CustomControls.InputViews;
using RenroFen.Models.Projects;
using RenroFen.ViewModels.Projects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProjectInfoPage : BasePage<ProjectInfoViewModel>
    {
        public ProjectInfoPage()
        {
            // This creates the named controls from the XAML, so it has to run before
            // OnBindingContextChanged touches header or any label.
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            // The base handling runs first, so the page's normal binding-context work happens
            // before the bindings below are added.
            base.OnBindingContextChanged();
            // The vm parameter appears only inside nameof, so each path is just the property name.
            // For example, nameof(vm.CloseCommand) gives "CloseCommand", which is then looked up
            // on the binding context.
            BindingContextChangedOneTime(vm =>
            {
                // The header's click closes the page, its add action opens the project edit page,
                // and its title shows the project name.
                header.SetBinding(nameof(header.ClickCommand), nameof(vm.CloseCommand));
                header.SetBinding(nameof(header.AddCommand), nameof(vm.GoToProjectEditPageCommand));
                header.SetBinding(nameof(header.Title), nameof(vm.ProjectName));

                // The whole client card is hidden when the view model reports the client info as
                // missing.
                cardClientInfo.SetBinding(nameof(cardClientInfo.IsHidden), nameof(vm.IsClientInfoMissing));
                // Each client field is bound twice, to a control and to its numbered copy, so a
                // change to one source property has to be made in both places.
                labelClientName.SetBinding(nameof(labelClientName.Text), nameof(vm.ClientName), textTransform: TextTransform.UpperCase);
                labelClientName2.SetBinding(nameof(labelClientName2.Text), nameof(vm.ClientName), textTransform: TextTransform.UpperCase);
                labelClientStreetAddress.SetBinding(nameof(labelClientStreetAddress.Text), nameof(vm.ClientAddress), textTransform: TextTransform.UpperCase);
                labelClientStreetAddress2.SetBinding(nameof(labelClientStreetAddress2.Text), nameof(vm.ClientAddress), textTransform: TextTransform.UpperCase);
                labelClientStreetAddress2Second.SetBinding(nameof(labelClientStreetAddress2Second.Text), nameof(vm.ClientSecondaryAddress), textTransform: TextTransform.UpperCase);
                labelClientStreetAddress2Second2.SetBinding(nameof(labelClientStreetAddress2Second2.Text), nameof(vm.ClientSecondaryAddress), textTransform: TextTransform.UpperCase);
                labelClientPostalCodeAndCity.SetBinding(nameof(labelClientPostalCodeAndCity.Text), nameof(vm.ClientPostalCodeAndCity), textTransform: TextTransform.UpperCase);
                labelClientPostalCodeAndCity2.SetBinding(nameof(labelClientPostalCodeAndCity2.Text), nameof(vm.ClientPostalCodeAndCity), textTransform: TextTransform.UpperCase);
                // The email and phone links keep their text as given, without the upper-case
                // transform.
                linkLabelClientEmail.SetBinding(nameof(linkLabelClientEmail.Text), nameof(vm.Email));
                linkLabelClientEmail2.SetBinding(nameof(linkLabelClientEmail2.Text), nameof(vm.Email));
                // Phone and Phone2 show MobilePhone, while Phone3 and Phone4 show Phone, so the
                // numbering does not follow the source property.
                linkLabelClientPhone.SetBinding(nameof(linkLabelClientPhone.Text), nameof(vm.MobilePhone));
                linkLabelClientPhone2.SetBinding(nameof(linkLabelClientPhone2.Text), nameof(vm.MobilePhone));
                linkLabelClientPhone3.SetBinding(nameof(linkLabelClientPhone3.Text), nameof(vm.Phone));
                linkLabelClientPhone4.SetBinding(nameof(linkLabelClientPhone4.Text), nameof(vm.Phone));

                // The site card follows the client card's hide-when-missing pattern, with no
                // contact links.
                cardSiteAddressInfo.SetBinding(nameof(cardSiteAddressInfo.IsHidden), nameof(vm.IsSiteAddressInfoMissing));
                labelSiteStreetAddress.SetBinding(nameof(labelSiteStreetAddress.Text), nameof(vm.SiteAddress), textTransform: TextTransform.UpperCase);
                labelSiteStreetAddress2.SetBinding(nameof(labelSiteStreetAddress2.Text), nameof(vm.SiteAddress), textTransform: TextTransform.UpperCase);
                labelSiteStreetAddress2Second.SetBinding(nameof(labelSiteStreetAddress2Second.Text), nameof(vm.SiteSecondaryAddress), textTransform: TextTransform.UpperCase);
                labelSiteStreetAddress2Second2.SetBinding(nameof(labelSiteStreetAddress2Second2.Text), nameof(vm.SiteSecondaryAddress), textTransform: TextTransform.UpperCase);
                labelSitePostalCodeAndCity.SetBinding(nameof(labelSitePostalCodeAndCity.Text), nameof(vm.SitePostalCodeAndCity), textTransform: TextTransform.UpperCase);
                labelSitePostalCodeAndCity2.SetBinding(nameof(labelSitePostalCodeAndCity2.Text), nameof(vm.SitePostalCodeAndCity), textTransform: TextTransform.UpperCase);
                // Country appears only in the site card, again in two upper-cased copies.
                labelSiteCountry.SetBinding(nameof(labelSiteCountry.Text), nameof(vm.SiteCountry), textTransform: TextTransform.UpperCase);
                labelSiteCountry2.SetBinding(nameof(labelSiteCountry2.Text), nameof(vm.SiteCountry), textTransform: TextTransform.UpperCase);
            });
        }
    }
}
