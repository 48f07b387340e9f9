/*
 * Models one bindable entry of a simple list popup, with text and an enabled flag. It wraps a
 * supplied command. On click, if the item is enabled and the wrapped command's CanExecute(null)
 * allows it, the item publishes a PopupDismissMessage carrying itself and then executes the
 * wrapped command.
 */
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using RenroFen.Droid.Views.CustomControls.PopupWindows.Base.Message;
using System.Windows.Input;

namespace RenroFen.Droid.Views.CustomControls.PopupWindows
{
    public class SimpleListPopupItem : MvxNotifyPropertyChanged
    {
        #region fields
        private readonly ICommand _suppliedItemClickCommand;

        private string _itemText;
        private IMvxMessenger _messenger;
        private bool _isEnabled = true;
        #endregion

        /// <summary>
        /// Leaves ItemClickCommand null, so the item does nothing when clicked.
        /// </summary>
        public SimpleListPopupItem() 
        {
        }

        public SimpleListPopupItem(string itemText, ICommand command)
        {
            _itemText = itemText;

            // With a null command, ItemClickCommand also stays null. OnItemClickedCommand is then
            // never wired, so it never touches the missing command.
            if (command != null)
            {
                this._suppliedItemClickCommand = command;
                this.ItemClickCommand = new MvxCommand(this.OnItemClickedCommand);
            }
        }


        #region properties
        /// <summary>
        /// Gets or sets the item text.
        /// </summary>
        /// <value>The item text.</value>
        public string ItemText
        {
            get
            {
                return this._itemText;
            }

            set
            {
                this.SetProperty(ref this._itemText, value);
            }
        }

        /// <summary>
        /// Gets the item click command.
        /// </summary>
        /// <value>The item click command.</value>
        public ICommand ItemClickCommand { get; set; }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { SetProperty(ref _isEnabled, value); }
        }

        #endregion
        #region methods
        /// <summary>
        /// Called when [item clicked command].
        /// </summary>
        private void OnItemClickedCommand()
        {
            if (IsEnabled)
            {
                if (this._suppliedItemClickCommand.CanExecute(null))
                {
                    // The messenger is resolved from the IoC container on the first accepted click
                    // and reused afterwards.
                    if (_messenger == null)
                    {
                        _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
                    }
                    // Dismissal is published before the wrapped command runs.
                    _messenger.Publish<PopupDismissMessage>(new PopupDismissMessage(this));

                    this._suppliedItemClickCommand.Execute(null);
                }
            }
        }
        #endregion
    }
}
