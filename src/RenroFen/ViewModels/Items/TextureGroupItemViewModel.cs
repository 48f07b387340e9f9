/*
 * Represents one labelled group of wiring accessory materials and turns a pick into a messenger
 * broadcast. SelectMaterialCommand passes the chosen material to OnSelectMaterialAsync, which
 * publishes a WiringAccessoriesMaterialSelectedMessage carrying this group as sender and the
 * material as payload.
 */
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using RenroFen.Messages;
using RenroFen.Models;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace RenroFen.ViewModels.Items
{
    /// <summary>
    /// This class represents a switch texture available for selection in PV articles.
    /// </summary>

    public class TextureGroupItemViewModel : MvxNotifyPropertyChanged
    {
        private readonly IMvxMessenger _messenger;

        public int Order { get; set; }

        private ICommand _selectMaterialCommand;

        /// <summary>
        /// The command is built on first read and reused afterwards, so every binding gets the same
        /// instance.
        /// </summary>
        public ICommand SelectMaterialCommand => _selectMaterialCommand ?? (_selectMaterialCommand = new MvxCommand<WiringAccessoriesMaterialModel>(OnSelectMaterialAsync));

        public TextureGroupItemViewModel(IMvxMessenger messenger)
        {
            _messenger = messenger;
        }

        private string _groupLabel;

        public string GroupLabel
        {
            get => _groupLabel;
            set => SetProperty(ref _groupLabel, value);
        }

        private ObservableCollection<WiringAccessoriesMaterialModel> _availableMaterials;

        public ObservableCollection<WiringAccessoriesMaterialModel> AvailableMaterials
        {
            get => _availableMaterials;

            set => SetProperty(ref _availableMaterials, value);
        }

        /// <summary>
        /// Awaits nothing; it only hands the message to the messenger, and subscribers of
        /// WiringAccessoriesMaterialSelectedMessage react to it.
        /// </summary>
        private void OnSelectMaterialAsync(WiringAccessoriesMaterialModel material)
        {
            _messenger.Publish(new WiringAccessoriesMaterialSelectedMessage(this)
            {
                SelectedMaterial = material
            });
        }
    }
}
