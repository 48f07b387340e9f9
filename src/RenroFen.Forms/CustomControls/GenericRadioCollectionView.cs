/*
 * Turns a StackLayout into a bound list of radio views. Setting ItemsSource passes the collection
 * to BindableLayout, which builds one GenericRadioView per item from the template set in the
 * constructor. Each radio reads Label, IsSelected, IsInformationVisible and IsEnabled from its
 * item, and gets this view's Command through TapHelper with the item as parameter.
 */
using System.Collections;
using System.Windows.Input;
using RenroFen.Forms.Helpers;
using Xamarin.Forms;

namespace RenroFen.Forms.CustomControls
{
    /// <summary>
    /// One radio per item (its Label, IsSelected, IsEnabled, IsInformationVisible), stacked; a tap
    /// runs Command with the item.
    /// </summary>
    public class GenericRadioCollectionView : StackLayout
    {
        /// <summary>
        /// The collection is forwarded from the callback, so only a changed ItemsSource reaches the
        /// layout; a null value is passed on as null.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(GenericRadioCollectionView),
            propertyChanged: (bindable, oldValue, newValue) => BindableLayout.SetItemsSource(bindable, (IEnumerable)newValue));

        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(GenericRadioCollectionView));

        public GenericRadioCollectionView()
        {
            Spacing = 0;
            BindableLayout.SetItemTemplate(this, new DataTemplate(() =>
            {
                var radio = new GenericRadioView();
                radio.SetBinding(GenericRadioView.LabelProperty, "Label");
                radio.SetBinding(GenericRadioView.IsSelectedProperty, "IsSelected");
                radio.SetBinding(GenericRadioView.IsInformationVisibleProperty, "IsInformationVisible");
                radio.SetBinding(IsEnabledProperty, "IsEnabled");
                // Setting source to this makes the binding read the collection's Command rather
                // than a property of the item, which is the radio's binding context.
                radio.SetBinding(TapHelper.CommandProperty, new Binding(nameof(Command), source: this));
                radio.SetBinding(TapHelper.CommandParameterProperty, ".");
                return radio;
            }));
        }

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }
    }
}
