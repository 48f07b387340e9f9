/*
 * Holds three strings, Image, Title and Message, with no behaviour of its own.
 */
namespace RenroFen.Droid.Views.Initialization
{
    public class LoginCarouselItem
    {
        public string Image { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
    }
}
