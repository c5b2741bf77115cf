/*
 * Holds the HttpClient and API version prefix shared by the concrete API services, and disposes
 * that client when a service is disposed.
 */
using Pelrifen.Domain.Interfaces.ApiServices;
using System.Net.Http;

namespace Pelrifen.Api.Client.Services
{
    public class ApiServiceBase : IDisposable, IApiServiceBase
    {
        protected readonly HttpClient _httpClient;

        public readonly string apiVersion = "v5";

        public ApiServiceBase(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        public void Dispose()
        {
            _httpClient.Dispose();

            GC.SuppressFinalize(this);
        }
    }
}
