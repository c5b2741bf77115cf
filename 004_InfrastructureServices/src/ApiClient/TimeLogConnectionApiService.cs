/*
 * Fetches time-log connection records for a date range as a list of TimeLogConnectionDTO, sending
 * one GET with both dates formatted yyyy-MM-dd in the path. A 200 body is deserialized
 * case-insensitively. Any other status gives IsSuccess false, with a fixed text for 204 or the
 * body as Message, and exceptions are rethrown tagged "TimeLogConnections/Get: ".
 */
using System.Net;
using System.Text.Json;
using Pelrifen.Domain.Dtos;
using Infrastructure.Services.ApiClient.Interface;

namespace Infrastructure.Services.ApiClient;

public class TimeLogConnectionApiService(HttpClient httpClient) : ApiServiceBase(httpClient), ITimeLogConnectionApiService
{
    public async Task<ApiResponseDTO<ICollection<TimeLogConnectionDTO>>> GetAsync(DateTime dataInicial, DateTime dataFinal)
    {
        try
        {

            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/timelogconnections/{dataInicial:yyyy-MM-dd}/{dataFinal:yyyy-MM-dd}");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                ICollection<TimeLogConnectionDTO> result = System.Text.Json.JsonSerializer.Deserialize<ICollection<TimeLogConnectionDTO>>(await httpResponse.Content.ReadAsStringAsync(),
                                    new JsonSerializerOptions
                                    {
                                        PropertyNameCaseInsensitive = true,
                                    });

                return new ApiResponseDTO<ICollection<TimeLogConnectionDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = result
                };
            }

            // On a 204 Value stays null rather than an empty list, so callers must check IsSuccess
            // before iterating.
            ApiResponseDTO<ICollection<TimeLogConnectionDTO>> apiResponseDTO = new()
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = (httpResponse.StatusCode == HttpStatusCode.NoContent) ? "TimeLog Connections não localizado(s)!" : await httpResponse.Content.ReadAsStringAsync()
            };

            return apiResponseDTO;

        }
        catch (Exception ex)
        {
            throw new Exception("TimeLogConnections/Get: " + ex.Message);
        }
    }
}
