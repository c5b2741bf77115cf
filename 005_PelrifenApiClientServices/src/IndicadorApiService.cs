/*
 * Calls the Indicador endpoints: one method posts a batch of Indicador entities, and two read
 * indicator DTOs filtered by store and period. Both reads build their query from
 * Conversion.ParameterUrl over filter.LojasId plus the period and deserialize only a 200 OK body.
 * Otherwise they return a failed ApiResponseDTO carrying the fixed text for 204 or the response
 * body for other statuses. Exceptions from any call are rethrown as a plain Exception with an
 * operation prefix.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Filters;
using Pelrifen.Domain.Interfaces.ApiServices;
using Pelrifen.Domain.Utils;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;

namespace Pelrifen.Api.Client.Services;

public class IndicadorApiService : ApiServiceBase, IIndicadorApiService
{
    public IndicadorApiService(HttpClient httpClient) : base(httpClient)
    {
    }

    public async Task<ApiResponseDTO<bool>> PostAsync(ICollection<Indicador> indicadores)
    {
        try
        {
            // The whole batch goes in one request. Value and IsSuccess both mirror the HTTP
            // success flag, and Message holds the body text whatever the status.
            HttpResponseMessage httpResponse = await _httpClient.PostAsJsonAsync($"{apiVersion}/indicador", indicadores);
            var readAs = await httpResponse.Content.ReadAsStringAsync();
            return new ApiResponseDTO<bool>
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = readAs,
                Value = httpResponse.IsSuccessStatusCode
            };
        }
        catch (Exception ex)
        {
            throw new Exception("Indicador/Post: " + ex.Message);
        }
    }

    public async Task<ApiResponseDTO<ICollection<IndicadorDTO>>> GetIndicadoresAsync(IndicadorFilter filter)
    {
        try
        {
            // Conversion.ParameterUrl turns the store list into query text under the name
            // "lojasId". The period follows an ampersand as bare year-month-day text, with no
            // parameter name in front of it.
            HttpResponseMessage httpResponse = await _httpClient.GetAsync($"{apiVersion}/indicador?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&{filter.Periodo:yyyy-MM-dd}");
            // A 204 fails this test and lands in the else branch, so a lack of indicators comes
            // back as IsSuccess false with the fixed message, not as an empty collection.
            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                // A JsonException from an empty or malformed 200 body is caught below and
                // resurfaces with the same prefix as a network error.
                var indicadorDtos = JsonSerializer.Deserialize<ICollection<IndicadorDTO>>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = true
                });

                return new ApiResponseDTO<ICollection<IndicadorDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = indicadorDtos
                };
            }
            else
            {
                return new ApiResponseDTO<ICollection<IndicadorDTO>>
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Indicadores não localizados!" : await httpResponse.Content.ReadAsStringAsync()
                };
            }
        }
        catch (Exception ex)
        {
            throw new Exception("Indicador/Get: " + ex.Message);
        }
    }

    /// <summary>
    /// Builds the same query as GetIndicadoresAsync but calls the "/indicador/lojas" route and
    /// returns per-store DTOs.
    /// </summary>
    public async Task<ApiResponseDTO<ICollection<IndicadorLojaDTO>>> GetIndicadoresLojaAsync(IndicadorFilter filter)
    {
        try
        {
            HttpResponseMessage httpResponse = await _httpClient.GetAsync($"{apiVersion}/indicador/lojas?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&{filter.Periodo:yyyy-MM-dd}");
            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                var indicadorDtos = JsonSerializer.Deserialize<ICollection<IndicadorLojaDTO>>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = true
                });

                return new ApiResponseDTO<ICollection<IndicadorLojaDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = indicadorDtos
                };
            }
            else
            {
                return new ApiResponseDTO<ICollection<IndicadorLojaDTO>>
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Indicadores por Lojas não localizados!" : await httpResponse.Content.ReadAsStringAsync()
                };
            }
        }
        catch (Exception ex)
        {
            // This prefix names the per-store route, so its failures can be told apart from those
            // of GetIndicadoresAsync.
            throw new Exception("Indicador/Lojas/Get: " + ex.Message);
        }
    }
}
