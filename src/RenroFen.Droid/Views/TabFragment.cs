using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.Fragment.App;
using MvvmCross.ViewModels;

namespace RenroFen.Droid.Views
{
    /// <summary>
    /// One tab of MainView: shows the tab's pages one over the other in its own history, with the
    /// view model of each page. The first page is the tab's root and is never popped.
    /// </summary>
    [Register("renrofen.droid.views.TabFragment")]
    public class TabFragment : Fragment
    {
        private readonly List<IMvxViewModel> _viewModels = new List<IMvxViewModel>();

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_container, container, false);
        }

        public void Navigate(Fragment page, IMvxViewModel viewModel)
        {
            var transaction = ChildFragmentManager.BeginTransaction().Replace(Resource.Id.contentLayout, page);
            if (_viewModels.Count > 0)
                transaction.AddToBackStack(null);

            transaction.Commit();
            _viewModels.Add(viewModel);
        }

        public void PopBackStack()
        {
            if (_viewModels.Count < 2)
                return;

            ChildFragmentManager.PopBackStack();
            _viewModels.RemoveAt(_viewModels.Count - 1);
        }

        /// <summary>
        /// Pops the top page and returns true, or returns false when only the root is left.
        /// </summary>
        public bool OnBackPressed()
        {
            var hasPageToPop = _viewModels.Count > 1;
            PopBackStack();
            return hasPageToPop;
        }

        /// <summary>
        /// The view model of the top page, or null while the tab has no page.
        /// </summary>
        public IMvxViewModel GetLastViewModel()
        {
            return _viewModels.LastOrDefault();
        }
    }
}
