/*
 * Keeps the open project and a selected distribution board node as shared state; closing clears
 * both, while the node can be set or cleared alone.
 */
using System.Diagnostics;

namespace RenroFen.Services.Implementation.Projects {

	public class ProjectStateService : IProjectStateService {
		private readonly IProjectStructureTreeService _projectStructureTreeService;

		public ProjectStateService( IProjectStructureTreeService projectStructureTreeService ) {
			this._projectStructureTreeService = projectStructureTreeService;
		}

		public DataLayer.Portable.Installation.IProject Project { get; private set; }
		public DataLayer.Portable.Installation.ProjectDistributionBoardNode DistributionBoardNode { get; private set; }

		public void OpenProject( DataLayer.Portable.Installation.IProject project ) {
			// Opening while a project is open logs an error and breaks into the debugger, then
			// still replaces it, keeping the old DistributionBoardNode.
			if (Project != null) {
				Logger.AddLog( "ProjectStateService", "Trying to open a project while the previous one is still open.", true );

				Debugger.Break();
			}

			this.Project = project;
		}

		/// <summary>
		/// Also clears the node so no board stays selected without a project.
		/// </summary>
		public void CloseProject() {
			this.Project = null;
			this.DistributionBoardNode = null;
		}

		public void SetProjectDistributionBoardNode( DataLayer.Portable.Installation.ProjectDistributionBoardNode distributionBoardNodes ) {
			this.DistributionBoardNode = distributionBoardNodes;
		}

		public void ClearProjectDistributionBoardNode() {
			this.DistributionBoardNode = null;
		}
	}

}
