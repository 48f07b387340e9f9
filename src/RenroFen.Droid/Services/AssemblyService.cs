/*
 * Returns the assembly holding this service's code, or the assembly that defines a given type.
 */
using System;
using System.Reflection;
using RenroFen.Services;

namespace RenroFen.Droid.Services
{
    public class AssemblyService : IAssemblyService
    {
        public Assembly GetCurrentAssembly()
        {
            return Assembly.GetExecutingAssembly();
        }

        public Assembly GetAssemblyFor(Type type)
        {
            return type.Assembly;
        }
    }
}
