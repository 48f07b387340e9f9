/*
 * Groups a meter board's enclosures, accessories and energy management system; none of them is
 * initialized here, so each stays null until assigned.
 */
using System.Collections.Generic;
using DataLayer.Portable;
using DataLayer.Portable.Installation;

namespace DataLayer.Storage.Installation
{
    public class MeterBoardConfiguration : BaseDataObject, IMeterBoardConfiguration
    {
        public List<IMeterBoardEnclosure> Enclosures { get; set; }

        public List<IMeterBoardAccessory> Accessories { get; set; }

        public IMeterBoardEnergyManagementSystem EnergyManagementSystem { get; set; }
    }
}
