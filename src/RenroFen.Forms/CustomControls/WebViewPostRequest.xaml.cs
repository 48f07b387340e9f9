/*
 * A WebView that carries a target URL, a POST body and an ExternalPartnerType as one-way bindable
 * properties, and turns back and forward requests into events. GoBackNative and GoForwardNative do
 * no navigation themselves; they raise GoBackOnNativeEventListener or
 * GoForwardOnNativeEventListener, and whatever subscribes to those events does the actual
 * navigation.
 */
using System;
using RenroFen.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebViewPostRequest : WebView
    {
        public event EventHandler GoBackOnNativeEventListener;
        public event EventHandler GoForwardOnNativeEventListener;

        /// <summary>
        /// OneWay means values flow only from the binding source into the control; PostUrl and
        /// PostData start as an empty string instead of null.
        /// </summary>
        public static readonly BindableProperty PostUrlProperty = BindableProperty.Create(nameof(PostUrl), typeof(string), typeof(WebViewPostRequest), string.Empty, BindingMode.OneWay);
        public static readonly BindableProperty PostDataProperty = BindableProperty.Create(nameof(PostData), typeof(string), typeof(WebViewPostRequest), string.Empty, BindingMode.OneWay);
        public static readonly BindableProperty ExternalPartnerTypeProperty = BindableProperty.Create(nameof(ExternalPartnerType), typeof(ExternalPartnerType), typeof(WebViewPostRequest), null, BindingMode.OneWay);

        public WebViewPostRequest()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns true whether or not a listener is attached, so the caller always sees the back
        /// request as handled.
        /// </summary>
        public bool GoBackNative()
        {
            GoBackOnNative();
            return true;
        }

        void GoBackOnNative()
        {
            // With no subscriber the null-conditional call does nothing and raises no exception.
            GoBackOnNativeEventListener?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Returns true in every case, even when no listener handles the forward request.
        /// </summary>
        public bool GoForwardNative()
        {
            GoForwardOnNative();
            return true;
        }

        void GoForwardOnNative()
        {
            GoForwardOnNativeEventListener?.Invoke(this, EventArgs.Empty);
        }

        public string PostUrl
        {
            get => (string)GetValue(PostUrlProperty);
            set => SetValue(PostUrlProperty, value);
        }

        public string PostData
        {
            get => (string)GetValue(PostDataProperty);
            set => SetValue(PostDataProperty, value);
        }

        public ExternalPartnerType ExternalPartnerType
        {
            get => (ExternalPartnerType)GetValue(ExternalPartnerTypeProperty);
            set => SetValue(ExternalPartnerTypeProperty, value);
        }
    }
}
