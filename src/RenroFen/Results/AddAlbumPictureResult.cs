/*
 * Carries an album picture outcome: album Guid, album-creation flag, image path, project picture
 * paths.
 */
using System;
using System.Collections.Generic;

namespace RenroFen.Results
{
	public class AddAlbumPictureResult
	{
		public Guid Guid { get; set; }

		public bool IsCreatingAlbum { get; set; }

		public string ImagePath { get; set; }

		public List<string> PicturePathsLoadedFromProject { get; set; }
	}
}
