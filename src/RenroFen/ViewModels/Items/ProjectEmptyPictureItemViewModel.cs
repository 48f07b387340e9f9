namespace RenroFen.ViewModels.Items
{
    /// <summary>
    /// View model for adding a project picture on an installation.
    /// </summary>
    public class ProjectEmptyPictureItemViewModel : GenericPictureItemViewModel
    {
    }
}
