/*
 * Maps a row of the PictureSortings table holding the chosen sort order for project pictures,
 * album pictures and albums.
 */
using DataLayer.Portable;
using SQLite;

namespace DataLayer.Valvovan.Device
{
    [Table("PictureSortings")]
    public class PictureSorting : GuidBasedObject, IBaseDataObject, IGuidBasedObject
    {
        /// <summary>
        /// AutoIncrement lets SQLite assign the Id when a row is inserted.
        /// </summary>
        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }
        public PicturesSortingType ProjectPictureSortingType { get; set; }
        public PicturesSortingType AlbumPictureSortingType { get; set; }
        public AlbumSortingType AlbumSortingType { get; set; }
    }
}
