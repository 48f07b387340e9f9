/*
 * Data object for a communication box and its rails. The constructor starts DistributionRails as
 * an empty list, so rails can be added without a null check, but the setter can still replace it
 * with null.
 */
using System.Collections.Generic;
using DataLayer.Portable;
using DataLayer.Portable.Installation;

namespace DataLayer.Storage.Installation
{
    public class CommunicationBox : BaseDataObject, ICommunicationBox
    {
        public CommunicationBox()
        {
            DistributionRails = new List<IDistributionRail>();
        }

        [System.Obsolete("This is only needed for document generation.")]
        public Material Material { get; set; }

        public List<IDistributionRail> DistributionRails { get; set; }
    }
}
