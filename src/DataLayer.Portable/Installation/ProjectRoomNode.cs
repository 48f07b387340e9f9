/*
 * Project tree node holding one room.
 */
namespace DataLayer.Portable.Installation
{
	public class ProjectRoomNode : ProjectNodeBase
	{
		public ProjectRoomNode()
			: base(ProjectNodeType.Room)
		{
		}

		public IRoom Room { get; set; }
	}
}
