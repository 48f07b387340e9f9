using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using RenroFen.Forms.ViewModels;
using DataLayer.Valvovan.Model;
using System.Runtime.CompilerServices;
using RenroFen.Forms.Helpers;
using RenroFen.Model;
using Element = RenroFen.Model.LegacyEquipment;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;

namespace RenroFen.Forms.ResourceDictionaries
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WiringAccessoriesResourceDictionary : ResourceDictionary
    {
    }
}
