using System;
using Android.App;
using Android.Runtime;

namespace RenroFen.Droid
{
    /// <summary>
    /// Android creates the application before its launcher activity; it makes the MvvmCross setup
    /// that the launcher then initializes.
    /// </summary>
    [Application]
    public class MainApplication : Application
    {
        public MainApplication(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public static Setup Setup { get; private set; }

        public override void OnCreate()
        {
            base.OnCreate();
            // The current activity follows the activities as they are created and resumed (the one a
            // sign-in redirect opens is the page OpenIdService closes).
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Init(this);
            Setup = new Setup();
            Setup.PlatformInitialize(this);
        }
    }
}
