using MvvmCross;
using MvvmCross.Forms.Views;
using RenroFen.Forms.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.ResourceDictionaries
{
    public partial class GlobalResourceDictionary : ResourceDictionary
    {
    }
}
