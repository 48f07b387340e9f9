/*
 * Gathers the choices for a wiring accessory product: model label, backlight state, plate and
 * rocker materials with their texture groups, plate orientation and layout, and an optional center
 * distance. Only the two selected material properties raise change notifications. The rest are
 * plain auto-properties, so replacing them after binding does not update a view by itself.
 */
using DataLayer.Portable.Catalog;
using MvvmCross.ViewModels;
using RenroFen.ViewModels.Items;

namespace RenroFen.Models
{
    public class WiringAccessoriesProductModel: MvxNotifyPropertyChanged
    {
        private WiringAccessoriesMaterialModel _selectedPlateMaterial;
        private WiringAccessoriesMaterialModel _selectedRockerMaterial;

        public string ModelLabel { get; set; }
        public bool IsBackLightEnabled { get; set; }
        public bool IsBackLightSelected { get; set; }
        public WiringAccessoriesMaterialModel SelectedPlateMaterial
        {
            get { return _selectedPlateMaterial; }
            set { SetProperty(ref _selectedPlateMaterial, value); }
        }
        public WiringAccessoriesMaterialModel SelectedRockerMaterial
        {
            get { return _selectedRockerMaterial; }
            set { SetProperty(ref _selectedRockerMaterial, value); }
        }
        public MvxObservableCollection<TextureGroupItemViewModel> PlateTextureGroupItems { get; set; }
        public MvxObservableCollection<TextureGroupItemViewModel> RockerTextureGroupItems { get; set; }
        public PlateOrientationType PlateOrientation { get; set; }
        public PlateLayoutType PlateLayout { get; set; }
        public double? CenterDistance { get; set; }
    }
}
