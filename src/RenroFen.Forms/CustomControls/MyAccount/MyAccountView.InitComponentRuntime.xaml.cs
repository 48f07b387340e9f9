namespace RenroFen.Forms.CustomControls.MyAccount {
    using System.Runtime.CompilerServices;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Linq.Expressions;
    using System.IO;
    using System.Xml.Serialization;
    using RenroFen;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    public partial class MyAccountView : global::Xamarin.Forms.ContentView {

        public static readonly global::Xamarin.Forms.BindableProperty SafeAreaInsetsProperty = global::Xamarin.Forms.BindableProperty.Create(nameof(SafeAreaInsets),typeof(global::Xamarin.Forms.Thickness),typeof(MyAccountView),null,global::Xamarin.Forms.BindingMode.OneWay,propertyChanged: OnSafeAreaInsetsPropertyChanged);

        private void __InitComponentRuntime() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(MyAccountView));
            _rootGrid = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "_rootGrid");
            ScrollView = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::RenroFen.Forms.CustomControls.CustomScrollView>(this, "ScrollView");
            Scroll = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamanimation.ScrollViewScrollBehavior>(this, "Scroll");
            topContentView = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ContentView>(this, "topContentView");
            headerView = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "headerView");
            _topSafeAreRowDefinition = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.RowDefinition>(this, "_topSafeAreRowDefinition");
            Hello = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "Hello");
            Description = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "Description");
            Button = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Button>(this, "Button");
            Cross = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "Cross");
        }
    }
}
