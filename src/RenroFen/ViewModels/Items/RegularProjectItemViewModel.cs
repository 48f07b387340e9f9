/*
 * Holds the bindable state of one project card, namely a picture path, label text, two flags and
 * the project's Guid. Each property stores its value through SetProperty, which raises a change
 * notification only when the new value differs from the stored one.
 */
using DataLayer.Portable.Installation;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using RenroFen.Models;
using System;
using RenroFen.Services;
using Xamarin.Forms.Internals;

namespace RenroFen.ViewModels.Items
{
    /// <summary>
    /// Keeps all members when the linker strips unused code, since they are only reached by
    /// bindings.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class RegularProjectItemViewModel : MvxNotifyPropertyChanged
    {
        private string _imageUrl;
        private string _textLabel;
        private bool _isLabellingGenerated;
        private bool _hasProjectPicture;
        private Guid _projectGuid;

        public string ImageUrl
        {
            set => SetProperty(ref _imageUrl, value);
            get { return _imageUrl; }
        }

        public string TextLabel
        {
            set => SetProperty(ref _textLabel, value);
            get { return _textLabel; }
        }

        public bool IsLabellingGenerated
        {
            set => SetProperty(ref _isLabellingGenerated, value);
            get { return _isLabellingGenerated; }
        }
        /// <summary>
        /// Kept apart from ImageUrl: assigning a picture path does not update this flag, so callers
        /// must set both themselves.
        /// </summary>
        public bool HasProjectPicture
        {
            get => _hasProjectPicture;
            set => SetProperty(ref _hasProjectPicture, value);
        }

        public Guid ProjectGuid
        {
            get => _projectGuid;
            set => SetProperty(ref _projectGuid, value);
        }
    }
}
