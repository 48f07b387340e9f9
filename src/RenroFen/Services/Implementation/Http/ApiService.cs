using DataLayer.Storage.Infrastructure;
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace RenroFen.Services.Implementation.Http
{
    /// <summary>The api service.</summary>
    public class ApiService : IApiService
    {
        /// <summary>The _http client service.</summary>
        private readonly IHttpClientService _httpClientService;

        /// <summary>The _open id service.</summary>
        private readonly IOpenIdService _openIdService;

        /// <summary>The _is batch call running.</summary>
        private bool _isBatchCallRunning;

        /// <summary>The _is first launched dispathched.</summary>
        private bool _isFirstLaunchedDispathched;

        /// <summary>The _batch started count.</summary>
        private int _batchStartedCount;

        /// <summary>Initializes a new instance of the <see cref="ApiService"/> class.</summary>
        /// <param name="httpClientService">The http client service.</param>
        /// <param name="openIdService">The open id service.</param>
        public ApiService(IHttpClientService httpClientService, IOpenIdService openIdService)
        {
            _httpClientService = httpClientService;
            _openIdService = openIdService;
        }

        /// <summary>Occurs when the api service status changes.</summary>
        public event EventHandler<ApiServiceStatusEventArgs> ApiServiceStatusChanged;

        /// <summary>The start batch calls.</summary>
        public void StartBatchCalls()
        {
            // Nested batches are counted; only the outermost EndBatchCalls clears the batch state.
            _isBatchCallRunning = true;
            _batchStartedCount++;
        }

        /// <summary>The end batch calls.</summary>
        public void EndBatchCalls()
        {
            // Without a running batch an unmatched end is ignored, keeping the count from going
            // negative.
            if (_isBatchCallRunning)
            {
                _batchStartedCount--;

                if (_batchStartedCount == 0)
                {
                    _isBatchCallRunning = false;
                    _isFirstLaunchedDispathched = false;
                    this.DispachApiStatusChange(ApiServiceStatusType.Finished);
                }
            }
        }

        /// <summary>The make api call async.</summary>
        /// <param name="apiCallAsync">The api call async.</param>
        /// <typeparam name="T">Type.</typeparam>
        /// <returns>The <see cref="Task"/>.</returns>
        public async Task<T> MakeApiCallAsync<T>(Func<HttpClient, Task<T>> apiCallAsync)
        {
            // Allowed only when a network access is available.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                return default(T);
            }

            // Allowed only when logged-in.
            if (!_openIdService.IsAuthenticated)
            {
                return default(T);
            }

            // Ensure a valid access token at first.
            if (_openIdService.IsAccessTokenExpired)
            {
                // A refresh already in progress makes this call give up with the default value
                // rather than wait.
                if (_openIdService.IsDuringRefreshTokenCall)
                {
                    return default(T);
                }

                this.DispachApiStatusChange(ApiServiceStatusType.Started);
                await _openIdService.RefreshAccessTokenAsync();
                this.DispachApiStatusChange(ApiServiceStatusType.Finished);
            }

            this.DispachApiStatusChange(ApiServiceStatusType.Started);

            try
            {
                try
                {
                    // Several Finished events may fire per call, including from finally; listeners
                    // must tolerate repeats.
                    T result = await apiCallAsync(_httpClientService.RenroFenApiHttpClient);
                    this.DispachApiStatusChange(ApiServiceStatusType.Finished);
                    return result;
                }
                catch (ApiCallHttpResponseException ex)
                {
                    // On 401 the token is refreshed once and the call retried a single time; a
                    // failed refresh or other HTTP errors fall through to the default value. Other
                    // exception types propagate.
                    if (ex.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        this.DispachApiStatusChange(ApiServiceStatusType.Unauthorized);

                        var refreshTokenResult = await _openIdService.RefreshAccessTokenAsync();
                        if (refreshTokenResult.IsAccessTokenRefreshed)
                        {
                            T result = await apiCallAsync(_httpClientService.RenroFenApiHttpClient);

                            this.DispachApiStatusChange(ApiServiceStatusType.Finished);

                            return result;
                        }
                    }
                }
            }
            finally
            {
                this.DispachApiStatusChange(ApiServiceStatusType.Finished);
            }

            return default(T);
        }

        protected virtual void OnApiServiceStatusChanged(object sender, ApiServiceStatusEventArgs eventArgs)
        {
            // Raise the event
            ApiServiceStatusChanged?.Invoke(sender, eventArgs);
        }

        /// <summary>The dispach api status change.</summary>
        /// <param name="type">The type.</param>
        private void DispachApiStatusChange(ApiServiceStatusType type)
        {
            // Outside a batch every status is raised; inside one only the first Started is raised
            // and Finished waits for EndBatchCalls.
            if (!_isBatchCallRunning)
            {
                this.OnApiServiceStatusChanged(this, new ApiServiceStatusEventArgs(type, ""));
            }
            else
            {
                if (type == ApiServiceStatusType.Started)
                {
                    if (!_isFirstLaunchedDispathched)
                    {
                        this.OnApiServiceStatusChanged(this, new ApiServiceStatusEventArgs(type, ""));
                        _isFirstLaunchedDispathched = true;
                    }
                }
            }
        }
    }
}
