/*
 * Fetches the time log hub list from the timeloghub route and wraps it in an ApiResponseDTO, using
 * the same 200-only success rule as the other read services.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Interfaces.ApiServices;
using System.Net.Http.Json;
using System.Text.Json;

namespace Pelrifen.Api.Client.Services;

public class TimeLogHubApiService : ApiServiceBase, ITimeLogHubApiService
{
    public TimeLogHubApiService(HttpClient httpClient) : base(httpClient) { }

    public async Task<ApiResponseDTO<ICollection<TimeLogHubDTO>>>
        GetAsync()
    {
        try
        {
            var httpResponse = await _httpClient.GetAsync(apiVersion + "/timeloghub");

            // Only a 200 reply has its body deserialized; a 204 is reported as a failure with the
            // not-found text.
            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
            {
                ICollection<TimeLogHubDTO>? timelogHubs = JsonSerializer.Deserialize<ICollection<TimeLogHubDTO>>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                return new ApiResponseDTO<ICollection<TimeLogHubDTO>> { IsSuccess = true, StatusCode = httpResponse.StatusCode, Value = timelogHubs };
            }

            return new ApiResponseDTO<ICollection<TimeLogHubDTO>> { IsSuccess = false, StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == System.Net.HttpStatusCode.NoContent ? "Conexões não localizadas!" : await httpResponse.Content.ReadAsStringAsync() };
        }
        catch (Exception ex)
        {
            // Rethrown as a plain Exception that carries only the original message behind this
            // label.
            throw new Exception("TimeLogHub/Get: " + ex.Message);
        }
    }
}
