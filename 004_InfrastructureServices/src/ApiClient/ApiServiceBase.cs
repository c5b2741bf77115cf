/*
 * Holds the HttpClient and the v5 route prefix shared by the API services; disposing any service
 * also disposes that HttpClient.
 */
using Pelrifen.Domain.Dtos;
using Infrastructure.Services.ApiClient.Interface;

namespace Infrastructure.Services.ApiClient;
public class ApiServiceBase : IApiServiceBase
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
