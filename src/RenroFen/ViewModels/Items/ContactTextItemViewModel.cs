/*
 * Text item that also carries a contact type string, notifying bindings when it changes.
 */
using System;

namespace RenroFen.ViewModels.Items
{
    public class ContactTextItemViewModel : GenericTextItemViewModel
    {
        private string _type;
        public string Type
        {
            get { return _type; }
            set { SetProperty(ref _type, value); }
        }
    }
}
