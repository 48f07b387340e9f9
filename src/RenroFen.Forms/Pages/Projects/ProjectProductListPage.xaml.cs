/*
 * Runs a Xamarin.Forms page for the project product list that shows a timed toast and reacts to
 * mini tab selection. The constructor creates the toast command. A OneWayToSource binding then
 * hands that command to the view model whenever the binding context changes, so the view model can
 * raise toasts. The toast text comes from a formatted resource string, and its opacity is animated
 * on the main thread.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Commands;
using RenroFen.Forms.CustomControls;
using RenroFen.ViewModels;
using RenroFen.ViewModels.Projects;
using Message.Portable.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProjectProductListPage : BasePage<ProjectProductListViewModel>
    {
        public static readonly BindableProperty ToastCommandProperty = BindableProperty.Create(nameof(ToastCommand), typeof(ICommand), typeof(ProjectProductListPage), null);
        public ProjectProductListPage()
        {
            InitializeComponent();
            ToastCommand = new MvxCommand<Tuple<string, string>>(ShowToast);
        }

        public ICommand ToastCommand
        {
            get => (ICommand)GetValue(ToastCommandProperty);
            set => SetValue(ToastCommandProperty, value);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // OneWayToSource writes this page's command into the new context's ToastCommand. It is
            // re-applied on each context change so the current view model receives it.
            SetBinding(ToastCommandProperty, new Binding { Path = nameof(ToastCommand), Mode = BindingMode.OneWayToSource });
        }

        private void ShowToast(Tuple<string, string> tuple)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                // Cancelling running fades lets a new toast restart the sequence rather than
                // overlap the old one.
                toastGrid.CancelAnimations();
                var toastText = String.Format(CultureInfo.CurrentCulture, AppResources.ValvovanProductAddedToProject, tuple.Item1, tuple.Item2);
                // The formatted text is taken to start with Item1: for Item1 "Valve", characters
                // 0–4 become bold and the rest stays plain.
                var titleLengthPos = tuple.Item1.Length;
                var titlePart = new Span { Text = toastText.Substring(0, titleLengthPos), FontAttributes = FontAttributes.Bold, FontSize = 16 };
                var messagePart = new Span { Text = toastText.Substring(titleLengthPos, toastText.Length - titleLengthPos), FontSize = 16 };
                var formattedToast = new FormattedString();
                formattedToast.Spans.Add(titlePart);
                formattedToast.Spans.Add(messagePart);
                toastTitleLabel.FormattedText = formattedToast;
                await toastGrid.FadeTo(0.9999999, 500, Easing.CubicInOut).ConfigureAwait(true);
                // Opacity only moves from 0.9999999 to 1 here, so this acts as a three-second hold
                // before the fade-out.
                await toastGrid.FadeTo(1, 3000, Easing.CubicInOut).ConfigureAwait(true);
                await toastGrid.FadeTo(0, 500, Easing.CubicOut).ConfigureAwait(true);
            });
        }
        private void GenericTabButtonView_IsSelectedChanged(object sender, EventArgs e)
        {
            if (sender is GenericTabButtonView senderView && senderView.IsSelected)
            {
                // Centers the newly selected tab; the scroll is not awaited.
                miniTabScrollView.ScrollToAsync(senderView, ScrollToPosition.Center, true);
            }
            // Restarts the animation from the beginning only while its parent is visible.
            if (lottieAnimation.Parent is VisualElement viewParent && viewParent.IsVisible)
            {
                lottieAnimation.StopAnimation();
                lottieAnimation.PlayAnimation();
            }
        }
    }
}
