/*
 * Passes objects between navigation steps through a Guid key. AddParameter stores the object under
 * a new key and returns that key. GetAndRemoveParameter hands the object back once and removes it.
 */
namespace RenroFen.Services.Implementation.Navigation
{
    using System;
    using System.Collections.Generic;

    public class NavigationParameterService : INavigationParameterService
    {
        private Dictionary<Guid, object> _parametersDictionary = new Dictionary<Guid, object>(); 

        public Guid AddParameter(object parameter)
        {
            Guid id = Guid.NewGuid();
            _parametersDictionary.Add(id, parameter);
            return id;
        }

        public T GetAndRemoveParameter<T>(Guid idParameter) where T : class
        {
            object parameter = null;
            if (_parametersDictionary.TryGetValue(idParameter, out parameter))
            {
                // If the stored object is not a T, the method returns null and keeps the entry, so
                // a later call with the right type can still take it.
                T parameterT = parameter as T;
                if (parameterT != null)
                {
                    _parametersDictionary.Remove(idParameter);
                    return parameterT;
                }
            }

            return default(T);
        }
    }
}
