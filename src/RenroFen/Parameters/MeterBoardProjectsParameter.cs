/*
 * Adds the Guid of a passed object to the board parameter. That Guid is required by the type's
 * only constructor.
 */
using System;

namespace RenroFen.Parameters
{
    public class MeterBoardProjectsParameter : BoardParameter
    {
        public MeterBoardProjectsParameter(Guid guidPassedObject)
        {
            GuidPassedObject = guidPassedObject;
        }

        public Guid GuidPassedObject { get; set; }
    }
}
