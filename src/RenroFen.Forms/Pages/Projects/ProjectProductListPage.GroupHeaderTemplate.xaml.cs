/*
 * Builds the list's group header template, where each header is a grid holding a bold label bound
 * to the group's Text and coloured from a resource found in the page's resources, else the
 * application's.
 */
using Xamarin.Forms;

namespace RenroFen.Forms.Pages.Projects
{
    public partial class ProjectProductListPage
    {
        private DataTemplate CreateGroupHeaderTemplate()
        {
            // The factory runs once per header, so each header gets its own label and grid.
            return new DataTemplate(() =>
            {
                var label = new Label
                {
                    Margin = new Thickness(16d, 16d, 16d, 0d),
                    FontSize = 24d,
                    FontAttributes = FontAttributes.Bold,
                };
                label.SetBinding(Label.TextProperty, "Text");

                // If the key is missing or isn't a Color, the label keeps its default text colour.
                if (TryFindResource("DarkBlueColor", out var color) && color is Color textColor)
                {
                    label.TextColor = textColor;
                }

                var grid = new Grid();
                grid.Children.Add(label);
                return grid;
            });
        }

        private bool TryFindResource(string key, out object value)
        {
            value = null;
            if (Resources != null && Resources.TryGetValue(key, out value))
            {
                return true;
            }

            var application = Application.Current;
            // Page resources win over application ones; this returns false when there is no
            // current application or it has no resources.
            return application?.Resources != null && application.Resources.TryGetValue(key, out value);
        }
    }
}
