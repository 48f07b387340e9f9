/*
 * Code-behind for a page bound to MarkingOptionsViewModel through BasePage: the constructor builds
 * the markup-defined controls, and two handlers each move input focus to one entry field.
 */
using System;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using Acr.UserDialogs;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using RenroFen.Forms;
using RenroFen.Forms.CustomControls;
using RenroFen.Forms.Helpers;
using RenroFen.Forms.MarkupExtensions;
using RenroFen.Forms.Pages;
using RenroFen.Forms.ResourceDictionaries;
using RenroFen.Forms.Triggers;
using RenroFen.ViewModels.Items;
using RenroFen.ViewModels.Projects.DistributionBoard;
using Xamanimation;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.DistributionBoard {
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class MarkingOptionsPage : BasePage<RenroFen.ViewModels.Projects.DistributionBoard.MarkingOptionsViewModel> {
        
        public MarkingOptionsPage() {
            // Must run first, so that markingEntry and numberEntry exist before either handler
            // uses them.
            this.InitializeComponent();
        }
        
        /// <summary>
        /// Sender and event data are ignored; any tap simply moves focus to the marking field.
        /// </summary>
        private void EditMarkingSort_Tapped(object sender, EventArgs e) {
            markingEntry.SetFocus();
        }
        
        private void EditMarkingNumber_Tapped(object sender, EventArgs e) {
            numberEntry.SetFocus();
        }
    }
}
