/*
 * List of picker values with a title set at construction. The given items are copied into the
 * list.
 */
using System.Collections.Generic;

namespace RenroFen.Models
{
    public class GroupedListPickerValueModel : List<ListPickerValueModel>
    {
        public GroupedListPickerValueModel(string title, List<ListPickerValueModel> items) : base(items)
        {
            Title = title;
        }

        public string Title { get; private set; }
    }
}
