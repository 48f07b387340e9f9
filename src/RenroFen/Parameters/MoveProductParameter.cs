/*
 * Carries only the rail product group model to move.
 */
using RenroFen.Models;

namespace RenroFen.Parameters
{
    public class MoveProductParameter
    {
        public RailProductGroupModel RailProductGroupModel { get; set; }
    }
}
