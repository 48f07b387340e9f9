/*
 * Prompts for a new room name. Location builds the title and CurrentName seeds the text field.
 * OnSaveAsync checks the entry against a length range and against the names in Rooms. A valid name
 * ends the prompt through Finish with the new name. An invalid one keeps the prompt open and
 * replaces SubTitle with the error text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Portable.Installation;
using Message.Portable.Resources;
using MvvmCross.Navigation;

namespace RenroFen.ViewModels.Controls.Popups
{
    public class RoomRenameViewModel : InputPromptPopupBaseViewModel
    {
        /// <summary>
        /// The bounds are inclusive: names of 1 to 20 characters pass, so a 20-character name is
        /// accepted and a 21-character one gets the length error.
        /// </summary>
        private const int ConstantRoomNameMinCharacters = 1;

        private const int ConstantRoomNameMaxCharacters = 20;

        private string _location;

        private IEnumerable<IRoom> _rooms;

        public RoomRenameViewModel(IMvxNavigationService navigationService)
            : base(navigationService)
        {
            SubTitle = AppResources.RoomRenameDontUseExistingName;
            CancelButtonText = AppResources.GlobalCancel;
            OkButtonText = AppResources.GlobalOK;
        }

        public string Location
        {
            get { return _location; }
            set
            {
                SetProperty(ref _location, value);
                // The title is rebuilt on each set: a location of Floor 1 gives the title
                // resource, a space, then Floor 1.
                Title = AppResources.RoomRenameTitle + " " + _location;
            }
        }

        /// <summary>
        /// An alias over Input, so setting it fills the field that SaveAsync later passes to
        /// OnSaveAsync.
        /// </summary>
        public string CurrentName
        {
            get { return Input; }
            set { Input = value; }
        }

        public IEnumerable<IRoom> Rooms
        {
            get { return _rooms; }
            set { SetProperty(ref _rooms, value); }
        }

        public override Task<bool> OnSaveAsync(string input)
        {
            var nameCheckError = CheckForErrors(input);

            if (string.IsNullOrEmpty(nameCheckError))
            {
                Finish(input);
                return Task.FromResult(true);
            }

            // Overwrites the hint set in the constructor; a later valid save does not restore it.
            SubTitle = nameCheckError;
            return Task.FromResult(false);
        }

        private string CheckForErrors(string newName)
        {
            if (string.IsNullOrEmpty(newName) || newName.Length < ConstantRoomNameMinCharacters || newName.Length > ConstantRoomNameMaxCharacters)
            {
                return AppResources.RoomRenameErrorLength;
            }

            // Exact, case-sensitive match on Name, so Kitchen clashes with Kitchen but not with
            // kitchen. Rooms must be set before a name of valid length reaches this line, because
            // Any is called on it directly.
            if (Rooms.Any(r => r.Name == newName))
            {
                return "\"" + newName + "\" " + AppResources.RoomRenameAlreadyUsed;
            }

            // An empty string means no error; OnSaveAsync tests the result with IsNullOrEmpty.
            return string.Empty;
        }
    }
}
