/*
 * Holds marking text together with sort text and a number.
 */
namespace RenroFen.Parameters
{
    public class ChangeMarking
    {
        public string Marking { get; set; }

        public string Sort { get; set; }

        public int Number { get; set; }
    }
}
