/*
 * Holds methods that subscribe to events and read or write properties of Android widgets, the
 * activity title, and the binding interfaces INotifyCollectionChanged, ICommand and
 * INotifyPropertyChanged, plus one MvxPropertyInjector constructor call. Each body exists to
 * create static references in the assembly. The Xamarin linker keeps members the code refers to
 * and can strip members that are only reached by reflection, as data bindings reach them. The
 * handler bodies matter only as references, not for what they would do at run time.
 */
using Android.Widget;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Input;
using MvvmCross.IoC;

namespace RenroFen.Droid
{
   /// <summary>
   /// The methods share the name Include and differ only by parameter type, one for each type whose
   /// members must survive linking.
   /// </summary>
   public class LinkerPleaseInclude
    {
        public void Include(Button button)
        {
            // Reading and writing Text inside the handler references the Click event and both the
            // getter and setter of Text.
            button.Click += (s, e) => button.Text = $"{button.Text}";
        }

        public void Include(CheckBox checkBox)
        {
            checkBox.CheckedChange += (sender, args) => checkBox.Checked = !checkBox.Checked;
        }

        public void Include(ToggleButton toggleButton)
        {
            toggleButton.CheckedChange += (sender, args) => toggleButton.Checked = !toggleButton.Checked;
        }

        public void Include(Switch @switch)
        {
            @switch.CheckedChange += (sender, args) => @switch.Checked = !@switch.Checked;
        }

        public void Include(Android.Views.View view)
        {
            view.Click += (s, e) => view.ContentDescription = $"{view.ContentDescription}";
        }

        public void Include(TextView text)
        {
            text.TextChanged += (sender, args) => text.Text = $"{text.Text}";

            // TextChanged and AfterTextChanged are separate events, so each needs its own
            // reference.
            text.AfterTextChanged += (sender, args) => text.Text = $"{text.Text}";

            text.Hint = $"{text.Hint}";
        }

        public void Include(CheckedTextView text)
        {
            text.TextChanged += (sender, args) => text.Text = $"{text.Text}";

            text.AfterTextChanged += (sender, args) => text.Text = $"{text.Text}";

            text.Hint = $"{text.Hint}";
        }

        public void Include(CompoundButton cb)
        {
            cb.CheckedChange += (sender, args) => cb.Checked = !cb.Checked;
        }

        public void Include(SeekBar sb)
        {
            sb.ProgressChanged += (sender, args) => sb.Progress += 1;
        }

        public void Include(Android.App.Activity act)
        {
            act.Title = $"{act.Title}";
        }

        public void Include(INotifyCollectionChanged changed)
        {
            changed.CollectionChanged += (s, e) =>
            {
                // The interpolation touches all five properties of the collection-change arguments
                // that a binding might read.
                var test = $"{e.Action}{e.NewItems}{e.NewStartingIndex}{e.OldItems}{e.OldStartingIndex}";
            };
        }

        public void Include(ICommand command)
        {
            command.CanExecuteChanged += (s, e) =>
            {
                // References CanExecute and Execute as well as the CanExecuteChanged event.
                if (command.CanExecute(null))
                    command.Execute(null);
            };
        }

        public void Include(MvxPropertyInjector injector)
        {
            // Assigning a new instance references the parameterless constructor, so the linker
            // keeps it.
            injector = new MvxPropertyInjector();
        }

        public void Include(INotifyPropertyChanged changed)
        {
            changed.PropertyChanged += (sender, e) =>
            {
                var test = e.PropertyName;
            };
        }
    }
}
