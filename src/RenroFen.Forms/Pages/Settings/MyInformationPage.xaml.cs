/*
 * A Xamarin.Forms page, typed to MyInformationViewModel through BasePage, whose layout comes from
 * XAML that is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RenroFen.ViewModels.Settings;
using RenroFen.Models;
using MvvmCross;
using MvvmCross.ViewModels;
using System.Linq.Expressions;
using RenroFen.Forms.CustomControls;
using Message.Portable;
using FFImageLoading.Forms;

namespace RenroFen.Forms.Pages.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyInformationPage : BasePage<MyInformationViewModel>
	{
        public MyInformationPage ()
		{
			// This loads the XAML-declared controls, so it must run before any named element is
			// used or the page stays empty.
			InitializeComponent ();
		}
	}
}
