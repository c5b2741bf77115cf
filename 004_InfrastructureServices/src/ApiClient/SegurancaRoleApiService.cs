/*
 * Reads the full list of SegurancaRole entries from one GET endpoint and wraps the outcome in an
 * ApiResponseDTO. Only a 200 response is deserialized, case-insensitively, into
 * SegurancaRoleOutputDTO items. A 204 returns IsSuccess false with a fixed text, and other
 * statuses carry the body. Exceptions are rewrapped with a route label.
 */
using System.Net;
using System.Text.Json;
using Pelrifen.Domain.Dtos;
using Infrastructure.Services.ApiClient.Interface;

namespace Infrastructure.Services.ApiClient;

public class SegurancaRoleApiService(HttpClient httpClient) : ApiServiceBase(httpClient), ISegurancaRoleApiService
{
    public async Task<ApiResponseDTO<ICollection<SegurancaRoleOutputDTO>>> GetAsync()
    {
        try
        {
            // No filter or paging is sent; every call asks for the whole list.
            var httpResponse = await _httpClient.GetAsync(apiVersion + "/segurancarole");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                var json = await httpResponse.Content.ReadAsStringAsync();
                var segurancaRoleOutputDTO = JsonSerializer.Deserialize<ICollection<SegurancaRoleOutputDTO>>(json, new JsonSerializerOptions() { PropertyNameCaseInsensitive = true });
                return new ApiResponseDTO<ICollection<SegurancaRoleOutputDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = segurancaRoleOutputDTO
                };
            }

            // An empty JSON array with status 200 still counts as success; only a 204 gives the
            // fixed not-found text.
            return new ApiResponseDTO<ICollection<SegurancaRoleOutputDTO>>
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = (httpResponse.StatusCode == HttpStatusCode.NoContent ? "Regras de Segurança não localizado(s)!" : await httpResponse.Content.ReadAsStringAsync())
            };
        }
        catch (Exception ex)
        {
            throw new Exception("SegurancaRole/Get: " + ex.Message);
        }
    }
}
