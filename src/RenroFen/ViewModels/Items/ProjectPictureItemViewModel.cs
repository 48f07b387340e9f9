namespace RenroFen.ViewModels.Items
{
    /// <summary>
    /// Project picture view model.
    /// </summary>
    public class ProjectPictureItemViewModel : GenericPictureItemViewModel
    {
    }
}
