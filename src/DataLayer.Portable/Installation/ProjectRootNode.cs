/*
 * Top node of the project tree, with an integer board name counter.
 */
namespace DataLayer.Portable.Installation
{
	public class ProjectRootNode : ProjectNodeBase
	{
		public ProjectRootNode()
			: base(ProjectNodeType.Root)
		{
		}

		public int BoardNameCounter { get; set; }
	}
}
