/*
 * Finds nodes in a project's structure tree by walking it depth-first from ProjectRootNode. The
 * public lookups flatten the tree and filter by node type, or stop at the first RootBoard node
 * found. A null root gives empty results or null.
 */
namespace RenroFen.Services.Implementation.Projects.Structure
{
    using System.Collections.Generic;
    using System.Linq;
    using DataLayer.Portable.Installation;

    public class ProjectStructureTreeService : IProjectStructureTreeService
    {
        public ProjectStructureTreeService()
        {
        }

        public IEnumerable<ProjectRoomNode> GetProjectRoomNodes(IProject project)
        {
            return GetAllNodes(project.ProjectRootNode).OfType<ProjectRoomNode>();
        }

        public IEnumerable<ProjectDistributionBoardNode> GetProjectDistributionBoardNodes(IProject project)
        {
            return GetAllNodes(project.ProjectRootNode).OfType<ProjectDistributionBoardNode>();
        }

        public ProjectBuildingUnitNode GetProjectBuildingUnitNode(IProject project)
        {
            return GetAllNodes(project.ProjectRootNode).OfType<ProjectBuildingUnitNode>().FirstOrDefault();
        }

        public ProjectDistributionBoardNode GetFirstProjectDistributionBoardNode(IProject project)
        {
            return GetFirstNode(project.ProjectRootNode) as ProjectDistributionBoardNode;
        }

        /// <summary>
        /// Pre-order flattening into a new list each call. For root → unit → [board, room] it
        /// yields root, unit, board, room, so the FirstOrDefault calls above return the first match
        /// in that order.
        /// </summary>
        private IEnumerable<ProjectNodeBase> GetAllNodes(ProjectNodeBase projectNode)
        {
            if (projectNode == null) return Enumerable.Empty<ProjectNodeBase>();

            List<ProjectNodeBase> tempList = new List<ProjectNodeBase>
            {
                projectNode
            };

            if (projectNode.HasChildren)
            {
                foreach (var child in projectNode.Children)
                {
                    tempList.AddRange(GetAllNodes(child));
                }
            }

            return tempList;
        }

        private ProjectNodeBase GetFirstNode(ProjectNodeBase projectNode)
        {
            if (projectNode == null)
            {
                return null;
            }

            // Matches on ProjectNodeType, not on the class. The caller's as-cast then gives null
            // if that first RootBoard node is not a ProjectDistributionBoardNode, and the search
            // does not go on to later nodes.
            if (projectNode.ProjectNodeType == ProjectNodeType.RootBoard)
            {
                return projectNode;
            }

            if (projectNode.HasChildren)
            {
                foreach (var child in projectNode.Children)
                {
                    var foundNode = GetFirstNode(child);
                    if (foundNode != null)
                    {
                        return foundNode;
                    }
                }
            }

            return null;
        }
    }
}
