/*
 * Reads and writes dashboard configuration through the server's routes under the same
 * ApiResponseDTO contract as the dashboard action calls. Listing returns output DTOs, while a
 * single fetch and all writes use the DashboardConfiguracao entity itself. Plural and singular
 * route names separate the collection endpoints from the single-item ones. Reads accept only a 200
 * OK and map 204 to a fixed not-found message and other statuses to the body text. Writes take
 * success from any 2xx status, and every method rethrows failures as a plain Exception tagged with
 * its route.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Interfaces.ApiServices;

namespace Pelrifen.Api.Client.Services;

public class DashboardConfiguracaoApiService : ApiServiceBase, IDashboardConfiguracaoApiService
{
    /// <summary>
    /// The client is handed to ApiServiceBase, which holds it as _httpClient for all calls below.
    /// </summary>
    public DashboardConfiguracaoApiService(HttpClient httpClient) : base(httpClient) { }

    public async Task<ApiResponseDTO<ICollection<DashboardConfiguracaoOutputDTO>>> GetAsync()
    {
        try
        {
            // Plural route for the whole list; the single-item read uses the singular configuracao
            // route with an id.
            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/dashboard/configuracoes");

            // A 204 reply is not treated as an empty list. It yields IsSuccess false with the
            // not-found message and no Value assigned.
            if (httpResponse.IsSuccessStatusCode &&
                httpResponse.StatusCode == HttpStatusCode.OK)
            {
                var result = await httpResponse.Content.ReadAsStringAsync();
                // A JSON null body gives a null collection while IsSuccess stays true. Malformed
                // JSON throws and is rewrapped by the catch.
                var dashboardConfiguracoes = JsonSerializer.Deserialize<ICollection<DashboardConfiguracaoOutputDTO>>(result, new JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = true,
                });
                return new ApiResponseDTO<ICollection<DashboardConfiguracaoOutputDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = dashboardConfiguracoes,
                };
            }

            return new ApiResponseDTO<ICollection<DashboardConfiguracaoOutputDTO>>
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == HttpStatusCode.NoContent
                    ? "Configurações do Dashboard não localizadas!"
                    : await httpResponse.Content.ReadAsStringAsync(),
            };
        }
        catch (Exception ex)
        {
            throw new Exception($"DashboardConfiguracoes/Get: {ex.Message}");
        }
    }

    public async Task<ApiResponseDTO<DashboardConfiguracao>> GetAsync(int id)
    {
        try
        {
            // The id goes into the path unchecked, so zero or negative ids are sent as they are
            // and the server's status decides the outcome.
            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/dashboard/configuracao/{id}");

            if (httpResponse.IsSuccessStatusCode &&
                httpResponse.StatusCode == HttpStatusCode.OK)
            {
                var result = await httpResponse.Content.ReadAsStringAsync();
                var dashboardConfiguracao = JsonSerializer.Deserialize<DashboardConfiguracao>(result, new JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = true,
                });
                return new ApiResponseDTO<DashboardConfiguracao>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = dashboardConfiguracao,
                };
            }

            // Any non-200 status ends here. Only 204 replaces the body with the fixed text, so for
            // errors the server's own explanation reaches the caller.
            return new ApiResponseDTO<DashboardConfiguracao>
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == HttpStatusCode.NoContent
                    ? "Configuração do Dashboard não localizada!"
                    : await httpResponse.Content.ReadAsStringAsync(),
            };
        }
        catch (Exception ex)
        {
            throw new Exception($"DashboardConfiguracao/Get: {ex.Message}");
        }
    }

    public async Task<ApiResponseDTO<bool>> PostAsync(ICollection<DashboardConfiguracao> dashboardConfiguracoes)
    {
        try
        {
            // The whole collection goes out as one JSON array in a single request, so the batch
            // gets one status and one Message. An empty collection is still sent, as [].
            var httpResponse = await _httpClient.PostAsJsonAsync($"{apiVersion}/dashboard/configuracoes", dashboardConfiguracoes);
            var result = await httpResponse.Content.ReadAsStringAsync();
            return new ApiResponseDTO<bool>
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = result,
                Value = httpResponse.IsSuccessStatusCode
            };
        }
        catch (Exception ex)
        {
            // This prefix differs from the single-item overload's, so the thrown text shows which
            // overload failed.
            throw new Exception($"DashboardConfiguracoes/Post: {ex.Message}");
        }
    }

    public async Task<ApiResponseDTO<bool>> PostAsync(DashboardConfiguracao dashboardConfiguracao)
    {
        try
        {
            // Single-item create on the singular route; the reply body is returned as Message
            // regardless of status.
            var httpResponse = await _httpClient.PostAsJsonAsync($"{apiVersion}/dashboard/configuracao", dashboardConfiguracao);
            var result = await httpResponse.Content.ReadAsStringAsync();
            return new ApiResponseDTO<bool>
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = result,
                Value = httpResponse.IsSuccessStatusCode
            };
        }
        catch (Exception ex)
        {
            throw new Exception($"DashboardConfiguracao/Post: {ex.Message}");
        }
    }

    public async Task<ApiResponseDTO<bool>> PutAsync(DashboardConfiguracao dashboardConfiguracao)
    {
        try
        {
            // Same singular route as the single PostAsync; only the PUT verb distinguishes update
            // from create.
            var httpResponse = await _httpClient.PutAsJsonAsync($"{apiVersion}/dashboard/configuracao", dashboardConfiguracao);
            var result = await httpResponse.Content.ReadAsStringAsync();
            return new ApiResponseDTO<bool>
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = result,
                Value = httpResponse.IsSuccessStatusCode
            };
        }
        catch (Exception ex)
        {
            throw new Exception($"DashboardConfiguracao/Put: {ex.Message}");
        }
    }
}
