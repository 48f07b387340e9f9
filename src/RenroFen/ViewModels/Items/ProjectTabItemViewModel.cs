/*
 * Keeps the state of one project card in a project list: the name with search highlighting, the
 * newest thumbnail, the modification label, owner and contributor badges, button visibility, and
 * the sync, download and conflict flags. Two refresh paths drive it. UpdateProjectHeaderInfo runs
 * when the header or the multi-user flag changes. UpdateSyncStatus runs on construction and on
 * status or connectivity changes. The sync, conflict and combined flags write to one another
 * through their setters, so setting one can change the others.
 */
using System;
using System.IO;
using System.Linq;
using DataLayer.Portable.Installation;
using MvvmCross.ViewModels;
using RenroFen.Services;
using Xamarin.Forms;

using Message.Portable.Resources;

namespace RenroFen.ViewModels.Items
{
	public class ProjectTabItemViewModel : MvxNotifyPropertyChanged
	{
		/// <summary>
		/// These three services are used only by SetImageUrl to find the newest thumbnail.
		/// </summary>
		private readonly IProjectPicturesService _projectPicturesService;
		private readonly IInventoryPicturesService _inventoryPicturesService;
		private readonly IProjectRoomService _projectRoomService;

		private IProject _project;
		private IProjectHeader _projectHeader;

		/// <summary>
		/// Header as read from the cloud; when it is null, IsDeleted is true and UpdateSyncStatus
		/// skips the ownership comparison.
		/// </summary>
		private IProjectHeader _headerFromCloud;

		private bool _isSyncNeeded;
		private bool _isDownloadNeeded;
		private bool _isInConflict;
		private bool _isOwner;
		private bool _isContributor;
		private bool _isOpened;

		private bool _hasMultiuserFeatureAvailable;

		private bool _isSyncNeededOrInConflict;
		private bool _isContributorsIconVisible;
		private bool _isOwnerIconVisible;
		private string _contributorsNumberOrOwnerName;
		/// <summary>
		/// The info, duplicate and delete buttons start visible, and connectivity starts as true
		/// until a caller says otherwise.
		/// </summary>
		private bool _isProjectInfoButtonVisible = true;
		private bool _isProjectContributorsButtonVisible;
		private bool _isProjectSyncButtonVisible;
		private bool _isProjectDuplicateButtonVisible = true;
		private bool _isProjectDeleteButtonVisible = true;
		private bool _isConnected = true;
		private bool _hasProjectPicture;

		private string _initialName;
		private FormattedString _formattedName;
		private string _searchText;
		private string _modificationDateString;
		private string _imageUrl;

		public ProjectTabItemViewModel(IProjectHeader projectHeader,
			IProject project,
			IProjectPicturesService projectPicturesService,
			IInventoryPicturesService inventoryPicturesService,
			IProjectRoomService projectRoomService,
			IProjectHeader headerFromCloud = null,
			SynchronisationPreference synchronisationPreference = SynchronisationPreference.Automatic,
			bool isOpened = false)
		{
			_projectPicturesService = projectPicturesService;
			_inventoryPicturesService = inventoryPicturesService;
			_projectRoomService = projectRoomService;

			SynchronisationPreference = synchronisationPreference;

			HeaderFromCloud = headerFromCloud;

			// _project must be set before ProjectHeader, because the header setter reaches
			// SetImageUrl, which returns early while _project is null.
			_project = project;

			_isOpened = isOpened;

			ProjectHeader = projectHeader;

			// Conflict is seeded from the project model; a null project leaves it false.
			if (_project != null)
				IsInConflict = _project.InConflict;

			// InitialName was just filled by the header refresh, and the string converts
			// implicitly to a one-span FormattedString.
			FormattedName = InitialName;

			// Sync status runs before the date label because the label reads IsDownloadNeeded,
			// which UpdateSyncStatus sets.
			UpdateSyncStatus();

			UpdateModificationDateLabel();
		}

		public SynchronisationPreference SynchronisationPreference { get; set; }

		public IProject Project
		{
			get { return _project; }
			set => SetProperty(ref _project, value);
		}

		public IProjectHeader ProjectHeader
		{
			get { return _projectHeader; }
			set
			{
				// A reference-equal header is ignored; this setter raises no notification for
				// ProjectHeader itself, only for the values the refresh changes.
				if (_projectHeader == value)
					return;
				_projectHeader = value;

				UpdateProjectHeaderInfo();
			}
		}

		public bool HasMultiuserFeatureAvailable
		{
			get => _hasMultiuserFeatureAvailable;
			set
			{
				// Multi-user badges depend on this flag, so header info is recomputed only when
				// the value actually changes.
				if (SetProperty(ref _hasMultiuserFeatureAvailable, value))
					UpdateProjectHeaderInfo();
			}
		}

		public bool HasProjectPicture
		{
			get => _hasProjectPicture;
			set => SetProperty(ref _hasProjectPicture, value);
		}

		public IProjectHeader HeaderFromCloud
		{
			get => _headerFromCloud;
			set { _headerFromCloud = value; }
		}

		public CloudStatusType CloudStatus
		{
			// Reads and writes straight through to the current header, so ProjectHeader must be
			// set; the setter then refreshes the sync flags and the date label.
			get => ProjectHeader.CloudStatus;
			set
			{
				ProjectHeader.CloudStatus = value;
				UpdateSyncStatus();
				UpdateModificationDateLabel();
			}
		}

		public Guid Guid => ProjectHeader.Guid;

		public string InitialName
		{
			get { return _initialName; }
			set => SetProperty(ref _initialName, value);
		}

		public string ImageUrl
		{
			get => _imageUrl;
			set => SetProperty(ref _imageUrl, value);
		}

		public FormattedString FormattedName
		{
			get { return _formattedName; }
			set => SetProperty(ref _formattedName, value);
		}

		public string SearchText
		{
			get { return _searchText; }
			set
			{
				SetProperty(ref _searchText, value);
				UpdateNameLabel();
			}
		}

		/// <summary>
		/// A missing cloud header counts as deleted online and shows a resource text; otherwise the
		/// cloud date is shown in the culture's short "g" date-and-time format.
		/// </summary>
		public string OnlineVersionLastModifiedDateString =>
			IsDeleted ? AppResources.ProjectListConflictDeleted 
				: HeaderFromCloud.ModificationDate.ToString("g");

		public string OnlineVersionText => $"{AppResources.ProjectConflictListOnlineVersionMessage} : ";

		public string LocalVersionLastModifiedDateString =>
			$"{AppResources.ProjectConflictListLocalVersionMessage} : {_projectHeader.ModificationDate:g}";

		/// <summary>
		/// Project must be set; a missing modifier profile yields only the label and separators,
		/// and the last name is upper-cased.
		/// </summary>
		public string ModifiedByString => AppResources.ProjectConflictListModifiedByMessage + " : " + 
		                                  Project.LastModifierUserProfile?.FirstName + " " + 
		                                  Project.LastModifierUserProfile?.LastName?.ToUpperInvariant();

		public bool IsDeleted => HeaderFromCloud == null;

		public bool IsOwner
		{
			get => _isOwner;
			set => SetProperty(ref _isOwner, value);
		}

		public bool IsContributor
		{
			get => _isContributor;
			set => SetProperty(ref _isContributor, value);
		}

		public bool IsOpened
		{
			get { return _isOpened; }
			set => SetProperty(ref _isOpened, value);
		}

		public bool IsContributorsOrOwnerVisible => IsOwnerIconVisible || IsContributorsIconVisible;

		public bool IsSyncNeededOrInConflict
		{
			get { return _isSyncNeededOrInConflict; }
			set => SetProperty(ref _isSyncNeededOrInConflict, value);
		}

		public bool IsContributorsIconVisible
		{
			get { return _isContributorsIconVisible; }
			set
			{
				if (SetProperty(ref _isContributorsIconVisible, value))
					RaisePropertyChanged(() => IsContributorsOrOwnerVisible);
			}
		}

		public bool IsOwnerIconVisible
		{
			get { return _isOwnerIconVisible; }
			set
			{
				if (SetProperty(ref _isOwnerIconVisible, value))
					RaisePropertyChanged(() => IsContributorsOrOwnerVisible);
			}
		}

		public string ContributorsNumberOrOwnerName
		{
			get { return _contributorsNumberOrOwnerName; }
			set => SetProperty(ref _contributorsNumberOrOwnerName, value);
		}

		public bool IsDownloadNeeded
		{
			get { return _isDownloadNeeded; }
			set => SetProperty(ref _isDownloadNeeded, value);
		}

		public bool IsSyncNeeded
		{
			get => _isSyncNeeded;
			set
			{
				// Under automatic synchronisation the manual sync prompt never shows, because any
				// value is replaced with false.
				if (SynchronisationPreference == SynchronisationPreference.Automatic)
					value = false;

				SetProperty(ref _isSyncNeeded, value);

				IsSyncNeededOrInConflict = _isSyncNeeded || _isInConflict;
			}
		}

		public bool IsInConflict
		{
			get => _isInConflict;
			set
			{
				SetProperty(ref _isInConflict, value);
				// A conflict takes precedence: setting it while a sync is pending clears
				// IsSyncNeeded, whose setter then sets the combined flag to true. Otherwise the
				// combined flag also requires a connection.
				if (_isInConflict && IsSyncNeeded)
					IsSyncNeeded = false;
				else
					IsSyncNeededOrInConflict = (_isSyncNeeded || _isInConflict) && IsConnected;
			}
		}

		public bool IsConnected
		{
			get => _isConnected;
			set
			{
				SetProperty(ref _isConnected, value);
				// Sync status is refreshed on every assignment, even when the value is unchanged.
				UpdateSyncStatus();
			}
		}

		public bool IsProjectInfoButtonVisible
		{
			get => _isProjectInfoButtonVisible;
			set => SetProperty(ref _isProjectInfoButtonVisible, value);
		}

		public bool IsProjectContributorsButtonVisible
		{
			get => _isProjectContributorsButtonVisible;
			set => SetProperty(ref _isProjectContributorsButtonVisible, value);
		}
		public bool IsProjectSyncButtonVisible
		{
			get => _isProjectSyncButtonVisible;
			set => SetProperty(ref _isProjectSyncButtonVisible, value);
		}

		public bool IsProjectDuplicateButtonVisible
		{
			get => _isProjectDuplicateButtonVisible;
			set => SetProperty(ref _isProjectDuplicateButtonVisible, value);
		}

		public bool IsProjectDeleteButtonVisible
		{
			get => _isProjectDeleteButtonVisible;
			set => SetProperty(ref _isProjectDeleteButtonVisible, value);
		}

		public string ModificationDateString
		{
			get => _modificationDateString;
			set => SetProperty(ref _modificationDateString, value);
		}

		public DateTime ModificationDate => ProjectHeader.ModificationDate;

		public void MakeProjectModelOnlineOnly()
		{
			Project = null;

			// Setting Online refreshes the sync flags, makes IsDownloadNeeded true and switches
			// the date label to the to-be-downloaded text.
			CloudStatus = CloudStatusType.Online;

			// Project is now null, so SetImageUrl returns early and ImageUrl keeps its previous
			// value.
			UpdateProjectHeaderInfo();
		}

		public void UpdateDeleteProjectButtonVisibility()
		{
			// This reduces to: visible unless the project is online-only and the user is not its
			// owner. For example, Online with IsOwner false hides the button, while any other
			// status shows it.
			IsProjectDeleteButtonVisible = ProjectHeader.CloudStatus != CloudStatusType.Online ||
			                               ProjectHeader.CloudStatus == CloudStatusType.Online && ProjectHeader.IsOwner;
		}

		private void UpdateProjectHeaderInfo()
		{
			UpdateDeleteProjectButtonVisibility();

			IsProjectDeleteButtonVisible = ProjectHeader.CloudStatus != CloudStatusType.Online ||
				                           ProjectHeader.CloudStatus == CloudStatusType.Online && ProjectHeader.IsOwner;

			// The badges are only ever turned on here. An owner with contributors sees the count,
			// for example "3 " followed by the contributors text.
			if (HasMultiuserFeatureAvailable && ProjectHeader.IsOwner && ProjectHeader.ContributorCount > 0 )
			{
				IsContributorsIconVisible = true;
				ContributorsNumberOrOwnerName = $"{ProjectHeader.ContributorCount} {AppResources.ProjectDetailContributors}";
			}

			// A non-owner sees the owner's email and is marked as a contributor, unless the email
			// is blank or the project still awaits download.
			if (HasMultiuserFeatureAvailable && !ProjectHeader.IsOwner && 
			    !String.IsNullOrWhiteSpace(ProjectHeader.OwnerEmail) && 
			    ProjectHeader.CloudStatus != CloudStatusType.DownloadNeeded)
			{
				IsOwnerIconVisible = true;
				IsContributor = true;
				ContributorsNumberOrOwnerName = ProjectHeader.OwnerEmail;
			}

			// FormattedName is not rebuilt here, only in the constructor and when SearchText
			// changes.
			InitialName = ProjectHeader.Name;
	
			SetImageUrl();

			IsOwner = ProjectHeader.IsOwner;
		}

		private void SetImageUrl()
		{
			if (_project == null)
			{
				return;
			}

			var projectPicturesThumbnails = _projectPicturesService.GetProjectPicturesThumbnails(_project.Guid, true);

			// Inventory thumbnails are fetched for the project's rooms by UniqueId, and only the
			// keys of the returned pairs are kept as paths.
			var roomsIds = _projectRoomService.GetRooms(_project).Select(room => room.UniqueId);
			var inventoryPicturesThumbnails = _inventoryPicturesService.GetAllInventoryPicturesThumbnails(
				_project.Guid, roomsIds).Select(keyValue => keyValue.Key).ToList();

			// Both lists are merged and sorted newest first by the file's creation time on disk.
			// ImageUrl becomes the most recent path, or the empty string when there are none.
			var allPicturesPaths = projectPicturesThumbnails.Concat(inventoryPicturesThumbnails)
				.OrderByDescending(imagePath => new FileInfo(imagePath).CreationTime)
				.ToList();

			ImageUrl = allPicturesPaths.Count == 0 ? string.Empty : allPicturesPaths.FirstOrDefault();

			HasProjectPicture = !String.IsNullOrWhiteSpace(ImageUrl);
		}

		private void UpdateSyncStatus()
		{
			// A project with cloud version 0 that awaits download needs a sync whenever the app is
			// connected. Otherwise a sync requires MayHaveChanged status, no conflict, the manual
			// preference and a connection.
			if (ProjectHeader.CloudVersion == 0 && ProjectHeader.CloudStatus == CloudStatusType.DownloadNeeded)
			{
				IsSyncNeeded = IsConnected;
			}
			else
			{ 
				IsSyncNeeded = CloudStatus == CloudStatusType.MayHaveChanged && !IsInConflict &&
				               SynchronisationPreference == SynchronisationPreference.Manual && IsConnected;
			}

			if (HeaderFromCloud != null)
			{
				// A cloud header that differs in ownership, contributor count or owner email also
				// requests a sync, although the setter still forces false under automatic
				// preference.
				if (HeaderFromCloud.IsOwner != ProjectHeader.IsOwner ||
				    HeaderFromCloud.ContributorCount != ProjectHeader.ContributorCount ||
				    HeaderFromCloud.OwnerEmail != ProjectHeader.OwnerEmail)
					IsSyncNeeded = true;

			}

			// The combined flag is first set from sync alone; the conflict recomputation below can
			// raise it again.
			IsSyncNeededOrInConflict = IsSyncNeeded;

			// Conflict is shown only while connected, so going offline clears the conflict
			// display.
			if (Project != null)
				IsInConflict = Project.InConflict && IsConnected;

			IsDownloadNeeded = CloudStatus == CloudStatusType.Online;
		}

		private void UpdateNameLabel()
		{
			FormattedName = new FormattedString();

			// Prefix match: "Kitchen" searched with "kit" gives a bold "Kit" then "chen". An empty
			// search gives an empty bold span followed by the whole name.
			if (InitialName.ToLowerInvariant().StartsWith(SearchText))
			{
				var bold = new Span
				{
					Text = InitialName.Substring(0, SearchText.Length),
					FontAttributes = FontAttributes.Bold,
					FontSize = 16
				};

				var normal = new Span
				{
					Text = InitialName.Substring(SearchText.Length, InitialName.Length - SearchText.Length),
					FontSize = 16
				};

				FormattedName.Spans.Add(bold);
				FormattedName.Spans.Add(normal);
			}
			else if (InitialName.ToLowerInvariant().Contains(SearchText))
			{
				// Inner match: "My Kitchen" searched with "kit" finds index 3 and gives "My ", a
				// bold "Kit", then "chen".
				var indexOf = InitialName.ToLowerInvariant().IndexOf(SearchText);

				if (indexOf == -1)
				{
					FormattedName = InitialName;
					return;
				}

				var normal = new Span
				{
					Text = InitialName.Substring(0, indexOf),
					FontSize = 16
				};

				var bold = new Span
				{
					Text = InitialName.Substring(indexOf, SearchText.Length),
					FontAttributes = FontAttributes.Bold,
					FontSize = 16
				};

				var normal2 = new Span
				{
					Text = InitialName.Substring(indexOf + SearchText.Length, InitialName.Length - indexOf - SearchText.Length),
					FontSize = 16
				};

				FormattedName.Spans.Add(normal);
				FormattedName.Spans.Add(bold);
				FormattedName.Spans.Add(normal2);
			}
			else
				FormattedName = InitialName;
		}

		private void UpdateModificationDateLabel()
		{
			// Online-only projects show the to-be-downloaded text; others show the modified text
			// plus the local date as day/month/two-digit year.
			ModificationDateString = IsDownloadNeeded ? AppResources.ProjectListScreenToBeDownloaded : AppResources.ProjectItemModified + " " + ProjectHeader.ModificationDate.ToString("dd/MM/yy");
		}
	}
}
