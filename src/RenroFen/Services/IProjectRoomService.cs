/*
 * Reads and changes an IProject's rooms: add or remove one, or replace the whole set through
 * SetRooms.
 */
using DataLayer.Portable.Installation;
using System.Collections.Generic;

namespace RenroFen.Services
{
    public interface IProjectRoomService
    {
        IEnumerable<IRoom> GetRooms(IProject project);
        void AddRoom(IProject project, IRoom newRoom);
        void RemoveRoom(IProject project, IRoom room);
        void SetRooms(IProject project, IEnumerable<IRoom> rooms);
    }
}
