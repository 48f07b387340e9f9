/*
 * Runs web API calls, giving each call an HttpClient, reporting status through an event, and
 * bracketing batches of calls.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace DataLayer.Storage.Infrastructure
{
    public interface IApiService
    {
        event EventHandler<ApiServiceStatusEventArgs> ApiServiceStatusChanged;

        Task<T> MakeApiCallAsync<T>(Func<HttpClient, Task<T>> apiCall);

        void StartBatchCalls();

        void EndBatchCalls();
    }
}
