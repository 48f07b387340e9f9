namespace RenroFen.Forms.Pages.Projects
{
    using RenroFen.ViewModels.Projects;
    using Xamarin.Forms.Xaml;

    /// <summary>
    /// Defines a Page for the board creation method.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BoardCreationModePage : BasePage<BoardCreationModeViewModel>
    {
    }
}
