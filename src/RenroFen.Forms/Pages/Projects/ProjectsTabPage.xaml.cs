/*
 * Keeps a collapsing header in step with a scrolling project list. Scroll offsets drive the
 * header's transform. The header's height plus its vertical translation sizes the spacer above the
 * empty-list content. A single project inserted at the top scrolls the list back to the start. An
 * interaction bound from the view model resets the header. Handlers are attached while the page is
 * shown and removed when it disappears, at which point the header and scroll position are reset.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using MvvmCross.ViewModels;
using RenroFen.ViewModels.Projects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProjectsTabPage : BasePage<ProjectsTabViewModel>
    {
        /// <summary>
        /// Holds the current interaction so the setter can unsubscribe from the old one before
        /// subscribing to the new one, leaving one handler at a time.
        /// </summary>
        private IMvxInteraction _expandedHeaderInteraction;

        public ProjectsTabPage()
        {
            InitializeComponent();
            collectionView.ItemTemplate = LoadDataTemplate();
            
            headerView.PropertyChanged += HeaderView_PropertyChanged;
        }

        private void HeaderView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == HeightProperty.PropertyName ||
                e.PropertyName == TranslationYProperty.PropertyName)
            {
                // The spacer follows the header's visible bottom edge; for example, a height of
                // 200 translated by -80 gives 120.
                noProjectsTopContentView.HeightRequest = headerView.Height + headerView.TranslationY;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Pairs with the removals in OnDisappearing, so repeated appearances don't stack
            // handlers.
            ViewModel.ProjectsList.CollectionChanged += ProjectList_CollectionChanged;
            collectionView.Scrolled += CollectionView_Scrolled;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            collectionView.Scrolled -= CollectionView_Scrolled;
            ViewModel.ProjectsList.CollectionChanged -= ProjectList_CollectionChanged;

            // Not awaited; the header and list start from the top the next time the page appears.
            headerView.ResetHeaderAsync();
            ResetScroll();
        }

        public IMvxInteraction ExpandHeaderInteraction
        {
            get => _expandedHeaderInteraction;
            set
            {
                if (_expandedHeaderInteraction != null)
                {
                    _expandedHeaderInteraction.Requested -= ExpandHeaderInteraction_Requested;
                }

                _expandedHeaderInteraction = value;
                if (_expandedHeaderInteraction != null)
                {
                    _expandedHeaderInteraction.Requested += ExpandHeaderInteraction_Requested;
                }
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            var expandHeaderInteractionBinding = new Binding
            {
                Path = nameof(ExpandHeaderInteraction)
            };
            // Rebinds to the view model's property on every context change; the property-changed
            // callback then forwards the value to the CLR setter.
            SetBinding(ExpandHeaderInteractionProperty, expandHeaderInteractionBinding);
        }

        public static readonly BindableProperty ExpandHeaderInteractionProperty =
            BindableProperty.Create(
                nameof(ExpandHeaderInteraction),
                typeof(IMvxInteraction),
                typeof(ProjectsTabPage),
                propertyChanged: OnExpandHeaderInteractionChanged);

        private static void OnExpandHeaderInteractionChanged(BindableObject bindable, object oldValue, object newValue) =>
            (bindable as ProjectsTabPage).ExpandHeaderInteraction = (IMvxInteraction)newValue;

        private void ProjectList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only an insert of exactly one item at index 0 scrolls; batch adds or inserts
            // elsewhere keep the position.
            if(e.NewItems != null && e.NewItems.Count == 1 && e.NewStartingIndex == 0)
                collectionView.ScrollTo(0);
        }

        private void CollectionView_Scrolled(object sender, ItemsViewScrolledEventArgs e)
        {
            headerView.HeaderTransformAsync(e.VerticalOffset);
        }
        
        private void ExpandHeaderInteraction_Requested(object sender, EventArgs eventArgs)
        {
            headerView.ResetHeaderAsync();
        }

        private void ResetScroll()
        {
            collectionView?.ScrollTo(0);
        }
    }
}
