/*
 * Keeps a project's rooms as ProjectRoomNode children of its building unit node. Reads use the
 * tree service to find every room node anywhere in the tree. Adding, removing and replacing rooms
 * change only the building unit's direct children.
 */
namespace RenroFen.Services.Implementation.Projects.Structure
{
    using System.Collections.Generic;
    using System.Linq;
    using DataLayer.Portable.Installation;

    public class ProjectRoomService : IProjectRoomService
    {
        private readonly IProjectStructureTreeService _projectStructureTreeService;

        public ProjectRoomService(
            IProjectStructureTreeService projectStructureTreeService)
        {
            _projectStructureTreeService = projectStructureTreeService;
        }

        public IEnumerable<IRoom> GetRooms(IProject project)
        {
            return _projectStructureTreeService.GetProjectRoomNodes(project).Select(projectRoomNode => projectRoomNode.Room);
        }

        public void AddRoom(IProject project, IRoom newRoom)
        {
            var buildingUnitNode = _projectStructureTreeService.GetProjectBuildingUnitNode(project);
            buildingUnitNode.Children.Add(new ProjectRoomNode
            {
                Room = newRoom
            });
        }

        public void RemoveRoom(IProject project, IRoom room)
        {
            var buildingUnitNode = _projectStructureTreeService.GetProjectBuildingUnitNode(project);
            // IRoom is an interface, so == compares references. Only the same room object is
            // removed, not an equal copy.
            var projectRoomNode = _projectStructureTreeService.GetProjectRoomNodes(project).FirstOrDefault(node => node.Room == room);
            if (projectRoomNode != null)
            {
                buildingUnitNode.Children.Remove(projectRoomNode);
            }
        }

        public void SetRooms(IProject project, IEnumerable<IRoom> rooms)
        {
            // The tree service builds a new list of nodes for each query, so removing children
            // during this loop does not disturb the enumeration. New rooms are appended after any
            // boards already under the building unit.
            foreach (var room in GetRooms(project))
            {
                RemoveRoom(project, room);
            }

            foreach (var newRoom in rooms)
            {
                AddRoom(project, newRoom);
            }
        }
    }
}
