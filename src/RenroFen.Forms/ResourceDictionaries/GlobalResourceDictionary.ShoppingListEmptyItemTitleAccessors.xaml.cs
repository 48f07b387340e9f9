/*
 * Static delegates that read and write an empty shopping-list item's Title, where a null item
 * reads as (null, false).
 */
using System;
using RenroFen.ViewModels.Items;
using Xamarin.Forms;

namespace RenroFen.Forms.ResourceDictionaries
{
	public partial class GlobalResourceDictionary : ResourceDictionary
	{
		// do safe nav in case current text is null
		static Func<ProjectShoppingList.ProjectShoppingListEmptyItemViewModel, (string Title, bool successful)> _get = e => e != null ? (e.Title, true) : default;
		/// <summary>
		/// A null item is skipped, so the new text is silently dropped.
		/// </summary>
		static Action<ProjectShoppingList.ProjectShoppingListEmptyItemViewModel, string> _set = (e, newText) => 
		{
			if (e != null)
			{
				e.Title = newText;
			}
		};
		/// <summary>
		/// The item owns the Title itself, so it is returned as its own parent.
		/// </summary>
		static Func<ProjectShoppingList.ProjectShoppingListEmptyItemViewModel, object> _parent = e => e;
	}
}
