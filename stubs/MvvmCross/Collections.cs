// Stand-in for MvvmCross (not served here): observable collection and interactions, written from the app's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using MvvmCross.Base;

namespace MvvmCross.ViewModels
{
    /// <summary>
    /// Range operations change the list once and raise one CollectionChanged: Add for appended
    /// items, Reset for every other bulk change.
    /// </summary>
    public class MvxObservableCollection<T> : ObservableCollection<T>
    {
        private int _suppressed;

        public MvxObservableCollection()
        {
        }

        public MvxObservableCollection(IEnumerable<T> items) : base(items)
        {
        }

        public void AddRange(IEnumerable<T> items)
        {
            var added = items.ToList();
            if (added.Count == 0)
                return;
            var start = Count;
            foreach (var item in added)
                Items.Add(item);
            RaiseChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, (IList)added, start));
        }

        public void ReplaceWith(IEnumerable<T> items)
        {
            var replacement = items.ToList();
            Items.Clear();
            foreach (var item in replacement)
                Items.Add(item);
            RaiseReset();
        }

        public void RemoveRange(int start, int count)
        {
            for (var i = 0; i < count; i++)
                Items.RemoveAt(start);
            RaiseReset();
        }

        public virtual void ReplaceRange(IEnumerable<T> items, int firstIndex, int oldSize)
        {
            for (var i = 0; i < oldSize; i++)
                Items.RemoveAt(firstIndex);
            var index = firstIndex;
            foreach (var item in items)
                Items.Insert(index++, item);
            RaiseReset();
        }

        /// <summary>While the returned scope is open, no change event is raised.</summary>
        protected IDisposable SuppressEvents()
        {
            _suppressed++;
            return new Scope(() => _suppressed--);
        }

        /// <summary>
        /// Events go out on the calling thread here, while MvvmCross's collection passes them to
        /// the main thread before raising them.
        /// </summary>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (_suppressed == 0)
                base.OnCollectionChanged(e);
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (_suppressed == 0)
                base.OnPropertyChanged(e);
        }

        private void RaiseReset() => RaiseChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));

        private void RaiseChanged(NotifyCollectionChangedEventArgs args)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(args);
        }
    }

    internal sealed class Scope : IDisposable
    {
        private Action _onDispose;

        public Scope(Action onDispose)
        {
            _onDispose = onDispose;
        }

        public void Dispose()
        {
            _onDispose?.Invoke();
            _onDispose = null;
        }
    }

    public interface IMvxInteraction
    {
        event EventHandler Requested;
    }

    public class MvxInteraction : IMvxInteraction
    {
        public event EventHandler Requested;

        public void Raise() => Requested?.Invoke(this, EventArgs.Empty);
    }

    public interface IMvxInteraction<T>
    {
        event EventHandler<MvxValueEventArgs<T>> Requested;
    }

    public class MvxInteraction<T> : IMvxInteraction<T>
    {
        public event EventHandler<MvxValueEventArgs<T>> Requested;

        public void Raise(T request) => Requested?.Invoke(this, new MvxValueEventArgs<T>(request));
    }
}
