/*
 * Backs a resource dictionary whose entries are declared in XAML and compiled at build time;
 * creating an instance fills it from that markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MvvmCross.Forms.Core;
using MvvmCross.Forms.Views;
using MvvmCross.ViewModels;


using RenroFen.Forms.Converters;

using RenroFen.ViewModels.Items.ProjectShoppingList;
using RenroFen.ViewModels.Controls.ControlModifiers;
using RenroFen.Core.Filter.Experimental;

namespace RenroFen.Forms.ResourceDictionaries {
    [XamlCompilation (XamlCompilationOptions.Compile)]
    [XamlFilePath ("ResourceDictionaries/GlobalResourceDictionary.xaml")]
    public partial class GlobalResourceDictionary : ResourceDictionary {
        public GlobalResourceDictionary () {
            // This generated call loads the XAML entries; without it the dictionary stays empty.
            InitializeComponent ();
        }
    }
}
