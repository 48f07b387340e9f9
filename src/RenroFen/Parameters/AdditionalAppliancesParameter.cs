/*
 * Carries only the Guid of the room whose appliances are involved.
 */
using System;

namespace RenroFen.Parameters
{
    public class AdditionalAppliancesParameter
    {
        public Guid IdRoom { get; set; }
    }
}
