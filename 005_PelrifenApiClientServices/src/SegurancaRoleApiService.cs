/*
 * Fetches the list of security roles from the segurancarole route and wraps the outcome in an
 * ApiResponseDTO. It uses the HttpClient and apiVersion inherited from ApiServiceBase.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Interfaces.ApiServices;
using System.Net.Http.Json;
using System.Text.Json;

namespace Pelrifen.Api.Client.Services;

public class SegurancaRoleApiService : ApiServiceBase, ISegurancaRoleApiService
{
    public SegurancaRoleApiService(HttpClient httpClient) : base(httpClient) { }

    public async Task<ApiResponseDTO<ICollection<SegurancaRoleOutputDTO>>>
        GetAsync()
    {
        try
        {
            var httpResponse = await _httpClient.GetAsync(apiVersion + "/segurancarole");

            // Only an exact 200 counts as success, so a 204 falls through to the failure result
            // below even though it is a success code.
            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
            {
                ICollection<SegurancaRoleOutputDTO>? segurancaRoles = JsonSerializer.Deserialize<ICollection<SegurancaRoleOutputDTO>>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                return new ApiResponseDTO<ICollection<SegurancaRoleOutputDTO>> { IsSuccess = true, StatusCode = httpResponse.StatusCode, Value = segurancaRoles };
            }

            // A failure carries the fixed not-found text for a 204 and the raw response body for
            // any other status.
            return new ApiResponseDTO<ICollection<SegurancaRoleOutputDTO>> { IsSuccess = false, StatusCode = httpResponse.StatusCode, 
                Message = httpResponse.StatusCode == System.Net.HttpStatusCode.NoContent ? "Regras de Segurança não localizado(s)!" : await httpResponse.Content.ReadAsStringAsync() };
        }
        catch (Exception ex)
        {
            // Any exception, including a JSON parse error, is rethrown as a new Exception that
            // keeps only the original message behind this label.
            throw new Exception("SegurancaRole/Get: " + ex.Message);
        }
    }
}
