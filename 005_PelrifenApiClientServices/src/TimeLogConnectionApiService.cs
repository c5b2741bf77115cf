/*
 * Fetches time log connection records for a date span from the timelogconnections route. It sends
 * both dates as yyyy-MM-dd path segments and returns a deserialized list only on a 200 reply.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Interfaces.ApiServices;
using System.Text.Json;

namespace Pelrifen.Api.Client.Services;

public class TimeLogConnectionApiService : ApiServiceBase, ITimeLogConnectionApiService
{
    public TimeLogConnectionApiService(HttpClient httpClient) : base(httpClient) { }

    public async Task<ApiResponseDTO<ICollection<TimeLogConnectionDTO>>>
        GetAsync(DateTime dataInicial, DateTime dataFinal)
    {
        try
        {
            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/timelogconnections/{dataInicial:yyyy-MM-dd}/{dataFinal:yyyy-MM-dd}");

            // A 204 is returned as a failure with the not-found text, and any other non-200 status
            // carries the response body as Message.
            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
            {
                // Property names are matched case-insensitively, and a JSON null body gives a null
                // Value that is still marked as a success.
                ICollection<TimeLogConnectionDTO>? timelogconnections = JsonSerializer.Deserialize<ICollection<TimeLogConnectionDTO>>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                return new ApiResponseDTO<ICollection<TimeLogConnectionDTO>> { IsSuccess = true, StatusCode = httpResponse.StatusCode, Value = timelogconnections };
            }

            return new ApiResponseDTO<ICollection<TimeLogConnectionDTO>> { IsSuccess = false, StatusCode = httpResponse.StatusCode, 
                Message = httpResponse.StatusCode == System.Net.HttpStatusCode.NoContent ? "TimeLog Connections não localizado(s)!" : await httpResponse.Content.ReadAsStringAsync() };
        }
        catch (Exception ex)
        {
            // Any exception, including a JSON parse error, is rethrown with only its message
            // behind this label.
            throw new Exception("TimeLogConnections/Get: " + ex.Message);
        }
    }
}
