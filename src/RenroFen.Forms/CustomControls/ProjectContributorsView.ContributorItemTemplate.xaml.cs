/*
 * Builds the per-item template for the contributors list in code. Each item is a swipe view with
 * one delete swipe action, wrapping a three-row grid that holds the nickname, the email and a thin
 * separator. The swipe state and the delete command are bound to collectionView, while the labels
 * bind to the item itself.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls
{
    public partial class ProjectContributorsView : ContentView
    {
        /// <summary>
        /// The getter returns a new DataTemplate each time it is read, and the factory runs once
        /// for each item view the list creates.
        /// </summary>
        private DataTemplate LoadDataTemplate => new DataTemplate(() =>
        {
            var view = new GenericSwipeView
            {
                StyleId = "genericSwipeView"
            };
            // OneWayToSource pushes the swiped item up to collectionView's CurrentSwipedItem,
            // while the next binding only reads ResetSwipedItem from it.
            view.SetBinding(GenericSwipeView.CurrentSwipedItemProperty, new Binding("CurrentSwipedItem", BindingMode.OneWayToSource, source: collectionView));
            view.SetBinding(GenericSwipeView.ResetSwipedItemProperty, new Binding("ResetSwipedItem", source: collectionView));

            var deleteItem = new SwipeItemView
            {
                Image = "ProjectDelete"
            };
            // The path goes through collectionView's BindingContext, so the command comes from the
            // list's view model, not from the contributor item.
            deleteItem.SetBinding(SwipeItemView.CommandProperty, new Binding("BindingContext.DeleteContributorCommand", source: collectionView));
            view.SwipeViews.Add(deleteItem);

            var grid = new Grid { RowSpacing = 0 };

            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // A fixed one-unit row for the separator line.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

            var nickNameLabel = new Label
            {
                Margin = new Thickness(16, 13, 16, 0),
                MaxLines = 1,
                LineBreakMode = LineBreakMode.TailTruncation,
                TextColor = (Color)Application.Current.Resources["DarkGreyColor"],
                FontSize = 16
            };
            Grid.SetRow(nickNameLabel, 0);
            // These bindings have no source, so they resolve against each contributor item's
            // BindingContext.
            nickNameLabel.SetBinding(Label.TextProperty, new Binding("NickName"));
            grid.Children.Add(nickNameLabel);

            var emailLabel = new Label
            {
                Margin = new Thickness(16, 0, 16, 13),
                MaxLines = 1,
                LineBreakMode = LineBreakMode.TailTruncation,
                TextColor = (Color)Application.Current.Resources["MediumGreyColor"],
                FontSize = 12
            };
            Grid.SetRow(emailLabel, 1);
            emailLabel.SetBinding(Label.TextProperty, new Binding("Email"));
            grid.Children.Add(emailLabel);

            var separator = new BoxView { Margin = new Thickness(16, 0), Color = (Color)Application.Current.Resources["SmokeGreyColor"] };
            Grid.SetRow(separator, 2);
            grid.Children.Add(separator);

            view.Content = grid;
            return view;
        });
    }
}
