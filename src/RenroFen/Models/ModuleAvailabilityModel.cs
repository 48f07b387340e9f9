/*
 * Describes one module position on a distribution rail and maps its availability to an image name.
 */
namespace RenroFen.Models
{
  public class ModuleAvailabilityModel
  {
    public DistributionRailModel DistributionRailModel { get; set; }

    public int ModuleIndex { get; set; }

    public string ModuleNumber { get; set; }

    public ModuleAvailability Availability { get; set; }

    public string ModuleAvailabilityImageName
    {
      get
      {
        switch (Availability)
        {
          case ModuleAvailability.Available:
            return "InterRailMovingAvailable";

          case ModuleAvailability.NoSpaceLeft:
            return "InterRailMovingNoSpaceLeft";

          case ModuleAvailability.NoSpaceRight:
            return "InterRailMovingNoSpaceRight";

          // Any availability other than the three listed, including unnamed values, maps to the
          // no-space image.
          default:
            return "InterRailMovingNoSpace";
        }
      }
    }
  }
}
