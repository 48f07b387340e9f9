using DataLayer.Portable;
using MvvmCross.ViewModels;
using RenroFen.Models.Events;
using System;
using System.Windows.Input;

namespace RenroFen.Services
{
    // Non-generic interface to be able to send requests (but without typed search list) to the upper layers
    public interface ITextSearch
    {
        event EventHandler<SearchTextEventArgs> SearchTextChanged;

        ICommand SelectSearchItemCommand { get; }
        ICommand UserSearchCommand { get; }
    }

    /// <summary>
    /// T is limited to IBaseDataObject so search results stay data-layer objects.
    /// </summary>
    public interface ITextSearch<T> : ITextSearch where T : IBaseDataObject
    {
        /// <summary>
        /// Has a setter, so the whole collection can be replaced; bindings must follow the new
        /// instance.
        /// </summary>
        MvxObservableCollection<T> SearchList { get; set; }
    }
}
