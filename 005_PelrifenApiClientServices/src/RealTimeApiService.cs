/*
 * Reads real-time data from two API endpoints, one per store and one per merchandise category,
 * using the HttpClient and apiVersion inherited from the base class. Both methods build a query
 * from the filter's store ids and date, send a GET, and wrap the result in an ApiResponseDTO. A
 * 200 response is deserialized into a collection of RealTimeOutputDTO. Any other status becomes a
 * failed response with a message, and exceptions are rethrown with the endpoint name prefixed.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Filters;
using Pelrifen.Domain.Interfaces.ApiServices;
using Pelrifen.Domain.Utils;
using System.Net;
using System.Text.Json;

namespace Pelrifen.Api.Client.Services
{
    public class RealTimeApiService : ApiServiceBase, IRealTimeApiService
    {
        public RealTimeApiService(HttpClient httpClient) : base(httpClient)
        {
        }

        public async Task<ApiResponseDTO<ICollection<RealTimeOutputDTO>>> GetLojaAsync(RealTimeFilter filter)
        {
            try
            {
                // Conversion.ParameterUrl builds the lojasId part of the query from
                // filter.LojasId. The date is sent as year-month-day with no time part.
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/realtime/lojas?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&data={filter.Data:yyyy-MM-dd}");

                // IsSuccessStatusCode is true for every 2xx status, so the added check sends 204
                // and other non-200 successes to the failure branch.
                if ((httpResponse.IsSuccessStatusCode) && (httpResponse.StatusCode == HttpStatusCode.OK))
                {
                    // Case-insensitive matching lets JSON property names bind regardless of
                    // casing.
                    var result = JsonSerializer.Deserialize<ICollection<RealTimeOutputDTO>>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions
                    {
                        PropertyNameCaseInsensitive = true
                    })!;
                    return new ApiResponseDTO<ICollection<RealTimeOutputDTO>>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = result!
                    };
                }

                // A 204 gets a fixed "not found" message. For any other status the raw response
                // body becomes the message.
                return new ApiResponseDTO<ICollection<RealTimeOutputDTO>>
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Loja(s) não localizado(s)!" : await httpResponse.Content.ReadAsStringAsync()
                };
            }
            catch (Exception ex)
            {
                // Only the caught exception's message is carried over, prefixed with the endpoint
                // name so callers can tell which call failed.
                throw new Exception($"RealTime/Lojas/Get: {ex.Message}");
            }
        }
        
        public async Task<ApiResponseDTO<ICollection<RealTimeOutputDTO>>> GetMercadologicoAsync(RealTimeFilter filter)
        {
            try
            {
                // Same flow as GetLojaAsync, differing only in the path, the 204 message and the
                // error prefix.
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/realtime/mercadologicos?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&data={filter.Data:yyyy-MM-dd}");

                if ((httpResponse.IsSuccessStatusCode) && (httpResponse.StatusCode == HttpStatusCode.OK))
                {
                    var result = JsonSerializer.Deserialize<ICollection<RealTimeOutputDTO>>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions
                    {
                        PropertyNameCaseInsensitive = true
                    })!;
                    return new ApiResponseDTO<ICollection<RealTimeOutputDTO>>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = result!
                    };
                }

                return new ApiResponseDTO<ICollection<RealTimeOutputDTO>>
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Dado(s) não localizado(s)!" : await httpResponse.Content.ReadAsStringAsync()
                };
            }
            catch (Exception ex)
            {
                throw new Exception($"RealTime/Mercadologicos/Get: {ex.Message}");
            }
        }
    }
}
