using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Filters;
using Pelrifen.Domain.Utils;
using Infrastructure.Services.ApiClient.Interface;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;

namespace Infrastructure.Services.ApiClient
{
    /// <summary>
    /// Each call wraps a single HTTP request and maps its outcome into ApiResponseDTO rather than
    /// throwing on non-success status codes; only transport or parsing errors throw.
    /// </summary>
    public class IndicadorApiService : ApiServiceBase, IIndicadorApiService
    {
        public IndicadorApiService(HttpClient httpClient) : base(httpClient) { }

        /// <summary>
        /// Value mirrors IsSuccess, so callers can test either one. The body is read on success and
        /// failure alike and returned as Message.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> PostAsync(ICollection<Indicador> indicadores)
        {
            try
            {
                var httpResponse = await _httpClient.PostAsJsonAsync($"{apiVersion}/indicador", indicadores);

                string apiResponseMessage = await httpResponse.Content.ReadAsStringAsync();

                return new ApiResponseDTO<bool>
                {
                    IsSuccess = httpResponse.IsSuccessStatusCode,
                    StatusCode = httpResponse.StatusCode,
                    Message = apiResponseMessage,
                    Value = httpResponse.IsSuccessStatusCode,
                };
            }
            catch (Exception ex)
            {
                // Only the original message is kept, prefixed with the route, so callers can tell
                // which call failed; the inner exception and its stack trace are not attached.
                throw new Exception($"Indicador/Post: {ex.Message}");
            }
        }
        /// <summary>
        /// Only a 200 response is parsed. Any other 2xx status, including 204, falls through to the
        /// failure branch with IsSuccess false.
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<IndicadorDTO>>> GetIndicadoresAsync(IndicadorFilter filter)
        {
            try
            {
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/indicador?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&periodo={filter.Periodo.ToString("yyyy-MM-dd")}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    string response = await httpResponse.Content.ReadAsStringAsync();

                    // Property names match regardless of case, so camelCase JSON binds to
                    // PascalCase DTO properties. A literal "null" body yields a null Value with
                    // IsSuccess still true.
                    var value = JsonSerializer.Deserialize<ICollection<IndicadorDTO>>(response, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                    return new ApiResponseDTO<ICollection<IndicadorDTO>> { IsSuccess = true, StatusCode = httpResponse.StatusCode, Value = value };
                }

                var apiResponse = new ApiResponseDTO<ICollection<IndicadorDTO>> { IsSuccess = false, StatusCode = httpResponse.StatusCode };
                // A 204 has no body to show, so a fixed not-found text replaces it; any other
                // status passes the server body through unchanged as the message.
                apiResponse.Message = (httpResponse.StatusCode == HttpStatusCode.NoContent) ? "Indicadores não localizados!" : await httpResponse.Content.ReadAsStringAsync();

                return apiResponse;
            }
            catch (Exception ex)
            {
                throw new Exception($"Indicador/Get: {ex.Message}");
            }
        }
        /// <summary>
        /// This follows the same request, parse and failure rules as GetIndicadoresAsync, but calls
        /// the per-store route and returns IndicadorLojaDTO items.
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<IndicadorLojaDTO>>> GetIndicadoresLojaAsync(IndicadorFilter filter)
        {
            try
            {
                // The period is written as year-month-day with the time of day dropped, so two
                // moments on the same date produce the same query.
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/indicador/lojas?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&periodo={filter.Periodo.ToString("yyyy-MM-dd")}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    string response = await httpResponse.Content.ReadAsStringAsync();

                    var value = JsonSerializer.Deserialize<ICollection<IndicadorLojaDTO>>(response, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                    return new ApiResponseDTO<ICollection<IndicadorLojaDTO>> { IsSuccess = true, StatusCode = httpResponse.StatusCode, Value = value };
                }

                var apiResponse = new ApiResponseDTO<ICollection<IndicadorLojaDTO>> { IsSuccess = false, StatusCode = httpResponse.StatusCode };
                apiResponse.Message = (httpResponse.StatusCode == HttpStatusCode.NoContent) ? "Indicadores por Lojas não localizados!" : await httpResponse.Content.ReadAsStringAsync();

                return apiResponse;
            }
            catch (Exception ex)
            {
                throw new Exception($"Indicador/Lojas/Get: {ex.Message}");
            }
        }
    }
}
