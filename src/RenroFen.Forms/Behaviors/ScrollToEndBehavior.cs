/*
 * Scrolls a CollectionView to its last item once, when the attached IsScrollToEndNeeded flag is
 * true. The behavior watches the view's property changes and reacts only to ItemsSource and Width,
 * since the scroll needs both a measured width and items. The scroll is queued on the main thread,
 * and a one-shot flag then stops later changes from scrolling again.
 */
using System.ComponentModel;
using MvvmCross.Binding.Extensions;
using Xamarin.Forms;

namespace RenroFen.Forms.Behaviors
{
    public class ScrollToEndBehavior : Behavior<CollectionView>
    {
        public static readonly BindableProperty IsScrollToEndNeededProperty =
            BindableProperty.CreateAttached("IsScrollToEndNeeded", typeof(bool), typeof(CollectionView), false, BindingMode.OneWay);

        public static bool GetIsScrollToEndNeeded(BindableObject bindable)
        {
            return (bool)bindable.GetValue(IsScrollToEndNeededProperty);
        }

        public static void SetIsScrollToEndNeeded(BindableObject bindable, bool value)
        {
            bindable.SetValue(IsScrollToEndNeededProperty, value);
        }

        private CollectionView _collectionView;
        /// <summary>
        /// Set only inside the queued action and never cleared, so reattaching the same behavior
        /// instance does not scroll a second time.
        /// </summary>
        private bool _hasBeenScrolled;

        protected override void OnAttachedTo(CollectionView bindable)
        {
            base.OnAttachedTo(bindable);

            _collectionView = bindable;

            _collectionView.PropertyChanged += OnCollectionView_PropertyChanged;
        }

        protected override void OnDetachingFrom(CollectionView bindable)
        {
            base.OnDetachingFrom(bindable);

            _collectionView.PropertyChanged -= OnCollectionView_PropertyChanged;
        }

        private void OnCollectionView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == ItemsView.ItemsSourceProperty.PropertyName
                || e.PropertyName == VisualElement.WidthProperty.PropertyName)
            {
                // Whichever of ItemsSource or Width arrives last satisfies the check; Count()
                // comes from the MvvmCross enumerable extensions and walks the source.
                if (!_hasBeenScrolled
                    && GetIsScrollToEndNeeded(_collectionView)
                    && _collectionView.Width > 0
                    && _collectionView.ItemsSource != null
                    && _collectionView.ItemsSource.Count() > 0)
                {
                    Dispatcher.BeginInvokeOnMainThread(() =>
                    {
                        // With 5 items this scrolls to index 4; group index -1 means no grouping,
                        // and the item's start is aligned with the view.
                        _collectionView.ScrollTo(_collectionView.ItemsSource.Count() - 1, -1, ScrollToPosition.Start, false);
                        _hasBeenScrolled = true;
                    });
                }
            }
        }
    }
}
