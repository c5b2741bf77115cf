/*
 * Reads the list of time-log hub entries with one parameterless GET to the timeloghub route. Only
 * a 200 reply is deserialized into TimeLogHubDTO items. A 204 yields IsSuccess false with
 * "Conexões não localizadas!", other statuses pass the body through as Message, and exceptions are
 * rethrown tagged "TimeLogHub/Get: ".
 */
using System.Net;
using System.Text.Json;
using Pelrifen.Domain.Dtos;
using Infrastructure.Services.ApiClient.Interface;

namespace Infrastructure.Services.ApiClient;

public class TimeLogHubApiService(HttpClient httpClient) : ApiServiceBase(httpClient), ITimeLogHubApiService
{
    public async Task<ApiResponseDTO<ICollection<TimeLogHubDTO>>> GetAsync()
    {
        try
        {

            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/timeloghub");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                // Case-insensitive matching lets JSON names that differ from the DTO properties
                // only in letter case still bind. A body holding JSON null leaves Value null even
                // though IsSuccess is true.
                ICollection<TimeLogHubDTO> result = System.Text.Json.JsonSerializer.Deserialize<ICollection<TimeLogHubDTO>>(await httpResponse.Content.ReadAsStringAsync(),
                                    new JsonSerializerOptions
                                    {
                                        PropertyNameCaseInsensitive = true,
                                    });

                return new ApiResponseDTO<ICollection<TimeLogHubDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = result
                };
            }

            ApiResponseDTO<ICollection<TimeLogHubDTO>> apiResponseDTO = new()
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = (httpResponse.StatusCode == HttpStatusCode.NoContent) ? "Conexões não localizadas!" : await httpResponse.Content.ReadAsStringAsync()
            };

            return apiResponseDTO;

        }
        catch (Exception ex)
        {
            throw new Exception("TimeLogHub/Get: " + ex.Message);
        }
    }
}
