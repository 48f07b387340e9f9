/*
 * Feeds the login carousel pager. LoginCarouselAdapter reports how many slides there are and, for
 * each position, builds a LoginCarouselFragment from that slide's image, title and message. The
 * fragment stores these strings in its Arguments bundle and reads them back when its view is
 * created. A fragment that the system recreates therefore still shows its slide.
 */
using AndroidX.Fragment.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using RenroFen.Droid.Extensions;

namespace RenroFen.Droid.Views.Login
{
    public class LoginCarouselAdapter : AndroidX.Fragment.App.FragmentPagerAdapter
    {
        LoginCarouselItems _loginCarouselItems;

        public LoginCarouselAdapter(AndroidX.Fragment.App.FragmentManager fm, LoginCarouselItems carouselItems) : base(fm)
        {
            _loginCarouselItems = carouselItems;
        }

        public override int Count
        {
            get
            {
                // Taken on each read from the length of the array held by LoginCarouselItems.
                return _loginCarouselItems.TotalItems;
            }
        }

        public override AndroidX.Fragment.App.Fragment GetItem(int position)
        {
            // FragmentPagerAdapter calls this only when it has no fragment for the position yet. A
            // position outside the items throws from the array index.
            return LoginCarouselFragment.CreateInstance(_loginCarouselItems[position].Image, _loginCarouselItems[position].Title, _loginCarouselItems[position].Message);
        }
    }
}

namespace RenroFen.Droid.Views.Login
{
    public class LoginCarouselFragment : AndroidX.Fragment.App.Fragment
    {
        const string ConstantLoginCarouselImage = "login_carousel_image";
        const string ConstantLoginCarouselTitle = "login_carousel_title";
        const string ConstantLoginCarouselMessage = "login_carousel_message";

        /// <summary>
        /// Putting the data in Arguments rather than in fields lets Android restore it when it
        /// recreates the fragment.
        /// </summary>
        public static LoginCarouselFragment CreateInstance(string image, string title, string message)
        {
            LoginCarouselFragment fragment = new LoginCarouselFragment();
            Bundle newArguments = new Bundle();

            newArguments.PutString(ConstantLoginCarouselImage, image);
            newArguments.PutString(ConstantLoginCarouselTitle, title);
            newArguments.PutString(ConstantLoginCarouselMessage, message);

            fragment.Arguments = newArguments;

            return fragment;
        }

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState)
        {
            // A missing value reads as an empty string.
            string image = Arguments.GetString(ConstantLoginCarouselImage, "");
            string title = Arguments.GetString(ConstantLoginCarouselTitle, "");
            string message = Arguments.GetString(ConstantLoginCarouselMessage, "");

            var view = inflater.Inflate(Resource.Layout.initialization_login_carousel_fragment, container, false);

            // With no image, the Lottie view is left as the layout defines it. Otherwise the name
            // is used as given, with no .json added, and the animation loops.
            if (!string.IsNullOrEmpty(image))
            {
                Com.Airbnb.Lottie.LottieAnimationView iconLottie = (Com.Airbnb.Lottie.LottieAnimationView)view.FindViewById(Resource.Id.itemImageView);
                iconLottie.SetAnimation(image);
                iconLottie.Loop(true);
                iconLottie.PlayAnimation();
            }
            var itemTitleView = (TextView)view.FindViewById(Resource.Id.itemTitleTextView);
            itemTitleView.Text = title;

            var itemMessageView = (TextView)view.FindViewById(Resource.Id.itemTextTextView);
            itemMessageView.Text = message;

            return view;
        }
    }

}
