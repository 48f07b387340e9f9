using System;
using MvvmCross;
namespace RenroFen.Extensions
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// Returns a <see cref="Lazy{T}"/> for the given object.
        /// </summary>
        /// <returns>The lazy.</returns>
        /// <param name="self">Self.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public static Lazy<T> CreateALazyFor<T>(this object self) where T : class
        {
            // Resolution from the IoC container is deferred to the first Value access; the
            // receiver itself is not used.
            return new Lazy<T>(() => Mvx.IoCProvider.Resolve<T>());
        }
    }
}
