/*
 * Code-behind for a help contact page that turns taps on contact rows into platform actions:
 * opening a WhatsApp chat, dialing a number or composing an email. Each handler acts only when the
 * tapped view is a GenericImageKeyValueView whose Value is a non-empty string, and passes that
 * string to a Xamarin.Essentials API. When the action cannot be performed, the user sees the same
 * localized "feature not available" alert. The handlers share nothing but the link constants and
 * that alert text.
 */
using System;
using System.Collections.Generic;
using Acr.UserDialogs;
using Message.Portable.Resources;
using RenroFen.Forms.CustomControls;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Help
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HelpContactDetailPage : BasePage<ViewModels.Help.HelpContactDetailViewModel>
    {
        /// <summary>
        /// The phone number is appended directly to this deep-link prefix without any encoding.
        /// </summary>
        private const string ConstantWhatsAppPhoneLink = "whatsapp://send?phone=";
        /// <summary>
        /// If the deep link cannot open on Android, this Play Store page is tried instead.
        /// </summary>
        private const string ConstantPlayStoreWhatsAppLink = "https://play.google.com/store/apps/details?id=com.whatsapp";
        /// <summary>
        /// On iOS the equivalent fallback opens this App Store page.
        /// </summary>
        private const string ConstantAppleStoreWhatsAppLink = "itms-apps://itunes.apple.com/app/id310633997";

        public HelpContactDetailPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handlers are async void because they are event handlers; the sender must be a
        /// GenericImageKeyValueView holding a non-empty string, otherwise the tap does nothing.
        /// </summary>
        private async void WhatsAppNumberGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (sender is GenericImageKeyValueView view && view.Value is string value)
            {
                if (!string.IsNullOrEmpty(value))
                {
                    // On iOS a leading plus sign is stripped, so "+4912345" becomes "4912345". A
                    // plus sign anywhere else, and any value on other platforms, is left
                    // unchanged.
                    if (Device.RuntimePlatform == Device.iOS && value.IndexOf('+').Equals(0))
                    {
                        value = value.Remove(0, 1);
                    }

                    // TryOpenAsync returns false when no installed app handles the link, which
                    // sends the tap to the store fallback for the current platform.
                    if (!await Launcher.TryOpenAsync(new Uri(ConstantWhatsAppPhoneLink + value)))
                    { 
                        if(Device.RuntimePlatform == Device.Android)
                        {
                            if (!await Launcher.TryOpenAsync(ConstantPlayStoreWhatsAppLink))
                            {
                                UserDialogs.Instance.Alert(AppResources.GlobalErrorFeatureNotAvailable);
                            }
                        }
                        else if (Device.RuntimePlatform == Device.iOS)
                        {
                            if(!await Launcher.TryOpenAsync(ConstantAppleStoreWhatsAppLink))
                            {
                                UserDialogs.Instance.Alert(AppResources.GlobalErrorFeatureNotAvailable);
                            }
                        }
                        else
                        {
                            // Platforms other than Android and iOS have no store fallback and go
                            // straight to the alert.
                            UserDialogs.Instance.Alert(AppResources.GlobalErrorFeatureNotAvailable);
                        }
                    }
                }
            }
        }

        private void PhoneNumberGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (sender is GenericImageKeyValueView view && view.Value is string value)
            {
                if (!string.IsNullOrEmpty(value))
                {
                    try
                    {
                        // Only FeatureNotSupportedException is caught, so any other exception from
                        // the dialer propagates out of the handler.
                        PhoneDialer.Open(value);
                    }
                    catch (FeatureNotSupportedException)
                    {
                        UserDialogs.Instance.Alert(AppResources.GlobalErrorFeatureNotAvailable);
                    }
                }
            }
        }

        private async void EmailGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (sender is GenericImageKeyValueView view && view.Value is string value)
            {
                if (!string.IsNullOrEmpty(value))
                {
                    try
                    {
                        // EmailMessage.To takes a list, so the single address is wrapped in a
                        // one-item list.
                        List<string> recipient = new List<string>();
                        recipient.Add(value);

                        // The call is awaited inside the try, so a FeatureNotSupportedException
                        // raised while composing is caught below.
                        await Email.ComposeAsync(new EmailMessage { To = recipient });
                    }
                    catch (FeatureNotSupportedException)
                    {
                        UserDialogs.Instance.Alert(AppResources.GlobalErrorFeatureNotAvailable);
                    }
                }
            }
        }
    }
}
