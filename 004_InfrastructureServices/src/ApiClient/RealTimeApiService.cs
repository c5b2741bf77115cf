/*
 * Fetches real-time data filtered by filter.LojasId and filter.Data, from the lojas and the
 * mercadologicos endpoints, which share one query format. Both methods build the query from the
 * filter and send a GET. On 200 they deserialize a RealTimeOutputDTO collection
 * case-insensitively. Other statuses, 204 included, return IsSuccess false, with a fixed text for
 * 204 or the body otherwise. Exceptions are rewrapped with a route label, keeping only their
 * message.
 */
using System.Net;
using System.Text.Json;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Filters;
using Pelrifen.Domain.Utils;
using Infrastructure.Services.ApiClient.Interface;

namespace Infrastructure.Services.ApiClient;

public class RealTimeApiService(HttpClient httpClient) : ApiServiceBase(httpClient), IRealTimeApiService
{
    public async Task<ApiResponseDTO<ICollection<RealTimeOutputDTO>>> GetLojaAsync(RealTimeFilter filter)
    {
        try
        {
            // The query string is the output of Conversion.ParameterUrl for filter.LojasId under
            // the name lojasId, then data. The date is formatted as a four-digit year, month and
            // day joined by dashes. The dashes are literals in the format, so they do not follow
            // the culture's date separator.
            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/realtime/lojas?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&data={filter.Data:yyyy-MM-dd}");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                var json = await httpResponse.Content.ReadAsStringAsync();
                // Value can be null even on success if the body is JSON null.
                var realTimeOutputDTO = JsonSerializer.Deserialize<ICollection<RealTimeOutputDTO>>(json, new JsonSerializerOptions() { PropertyNameCaseInsensitive = true });
                return new ApiResponseDTO<ICollection<RealTimeOutputDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = realTimeOutputDTO
                };
            }

            // The 204 text here differs from the mercadologicos call; any other non-200 returns
            // the server body as Message.
            return new ApiResponseDTO<ICollection<RealTimeOutputDTO>>
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = (httpResponse.StatusCode == HttpStatusCode.NoContent ? "Loja(s) não localizado(s)!" : await httpResponse.Content.ReadAsStringAsync())
            };
        }
        catch (Exception ex)
        {
            throw new Exception("RealTime/Lojas/Get: " + ex.Message);
        }
    }

    public async Task<ApiResponseDTO<ICollection<RealTimeOutputDTO>>> GetMercadologicoAsync(RealTimeFilter filter)
    {
        try
        {
            // The query is built the same way as in the lojas call and only the path segment
            // differs, so a change to the filter format must be made in both places.
            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/realtime/mercadologicos?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&data={filter.Data:yyyy-MM-dd}");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                var json = await httpResponse.Content.ReadAsStringAsync();
                var realTimeOutputDTO = JsonSerializer.Deserialize<ICollection<RealTimeOutputDTO>>(json, new JsonSerializerOptions() { PropertyNameCaseInsensitive = true });
                return new ApiResponseDTO<ICollection<RealTimeOutputDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = realTimeOutputDTO
                };
            }

            return new ApiResponseDTO<ICollection<RealTimeOutputDTO>>
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = (httpResponse.StatusCode == HttpStatusCode.NoContent ? "Dado(s) não localizado(s)!" : await httpResponse.Content.ReadAsStringAsync())
            };
        }
        catch (Exception ex)
        {
            throw new Exception("RealTime/Mercadologicos/Get: " + ex.Message);
        }
    }
}
