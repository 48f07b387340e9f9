/*
 * Activity that shows the Forms ProductsGuideSearchPage through a support fragment placed into
 * ViewPagerLayout's container. The layout is set in OnViewModelSet, and OnCreate then builds the
 * page, fragment and transaction.
 */
using Acr.UserDialogs;
using Android.Content.PM;
using Android.OS;
using Android.Speech;
using AndroidX.AppCompat.App;
using RenroFen.Results;
using RenroFen.ViewModels.Projects.DistributionBoard;
using MvvmCross.Platforms.Android.Views;
using Plugin.CurrentActivity;
using Speech = Android.Speech;
using Android.App;
using Xamarin.Forms.Platform.Android;
using RenroFen.Forms.Pages.Projects.DistributionBoard;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using System;
using AndroidX.AppCompat.Widget;
using MvvmCross;
using AndroidX.Core.App;
using Android.Widget;

namespace RenroFen.Droid.Views.Projects.DistributionBoard
{
    /// <summary>
    /// Hosts ProductsGuideSearchPage in a fragment; back runs the close command of a
    /// ProductsGuideSearchViewModel.
    /// </summary>
    [Activity(Theme = "@style/SchemaAppThemeCompat", ConfigurationChanges = (ConfigChanges.ScreenSize | ConfigChanges.Orientation))]
    public class ProductsGuideSearchView : BaseView
    {
        /// <summary>
        /// The close command runs only when the view model is a ProductsGuideSearchViewModel, the
        /// command is set and CanExecute allows it.
        /// </summary>
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            if (ViewModel is ProductsGuideSearchViewModel productsGuideSearchViewModel && productsGuideSearchViewModel.CloseCommand != null)
            {
                var command = productsGuideSearchViewModel.CloseCommand;
                if (command.CanExecute(null))
                    command.Execute(null);
            }
        }

        /// <summary>
        /// Creates the Forms page, gives it the typed view model, converts it to a support fragment
        /// and commits it into viewPagerContainer.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Hidden because the Forms page supplies the visible screen content.
            this.SupportActionBar.Hide();
            var contentPage = new ProductsGuideSearchPage();
            // The cast yields null when the view model is not a ProductsGuideSearchViewModel.
            contentPage.ViewModel = ViewModel as ProductsGuideSearchViewModel;

            var fragment = contentPage.CreateSupportFragment(this);
            // Replace clears any fragment already in the container first.
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.viewPagerContainer, fragment).Commit();
        }

        /// <summary>
        /// Sets the layout that contains viewPagerContainer, which OnCreate's fragment transaction
        /// writes into.
        /// </summary>
        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.ViewPagerLayout);
        }
    }
}
