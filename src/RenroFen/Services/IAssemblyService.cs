/*
 * Reflection access to the current assembly or one defining a type.
 */
using System;
using System.Reflection;

namespace RenroFen.Services
{
    public interface IAssemblyService
    {
        Assembly GetCurrentAssembly();

        Assembly GetAssemblyFor(Type type);
    }
}
