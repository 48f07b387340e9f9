/*
 * Plain folder node; the protected constructor lets subclasses such as building units set their
 * own node type.
 */
namespace DataLayer.Portable.Installation
{
	public class ProjectFolderNode : ProjectNodeBase
	{
		public ProjectFolderNode()
			: base(ProjectNodeType.Folder)
		{
		}

		protected ProjectFolderNode(ProjectNodeType nodeType)
			: base(nodeType)
		{
		}
	}
}
