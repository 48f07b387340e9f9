/*
 * Stores a parameter under a returned Guid; GetAndRemoveParameter fetches it typed.
 */
using System;

namespace RenroFen.Services
{
    public interface INavigationParameterService
    {
        Guid AddParameter(object parameter);
        T GetAndRemoveParameter<T>(Guid idParameter) where T : class;
    }
}
