/*
 * Describes an enclosure by its numeric id, image reference and name, all of which are set once
 * through the constructor.
 */
namespace RenroFen.Models.VisionCofigurator
{
    public class EnclosureModel
    {
        public EnclosureModel(int id, string image, string name)
        {
            Id = id;
            Image = image;
            Name = name;
        }

        public int Id { get; }
        public string Image { get; }
        public string Name { get; }
    }
}
