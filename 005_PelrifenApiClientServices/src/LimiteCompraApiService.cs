/*
 * Calls the LimiteCompra endpoints: one PUT sends edited rows, and four GETs each turn a filter
 * object into a query string and map the reply into an ApiResponseDTO. The GETs share one pattern.
 * Store ids go through Conversion.ParameterUrl, dates are written as yyyy-MM-dd, and other filter
 * values rely on their default ToString without URL escaping. Only a 200 OK body is deserialized;
 * a 204 or any other status yields IsSuccess false with either the fixed not-found text or the
 * body. Every failure inside a call, including JSON errors, is rethrown as a plain Exception whose
 * message starts with the route name.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Filters;
using Pelrifen.Domain.Interfaces.ApiServices;
using Pelrifen.Domain.Utils;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;

namespace Pelrifen.Api.Client.Services;

public class LimiteCompraApiService : ApiServiceBase, ILimiteCompraApiService
{
    public LimiteCompraApiService(HttpClient httpClient) : base(httpClient)
    {
    }

    /// <summary>
    /// The whole edited list goes in a single PUT. The result reports only the overall HTTP
    /// outcome, with the response body as Message.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> PutAsync(List<LimiteCompraEditadoDTO> limiteComprasEditadoDto)
    {
        try
        {
            HttpResponseMessage httpResponse = await _httpClient.PutAsJsonAsync($"{apiVersion}/limitecompras/editado", limiteComprasEditadoDto);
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
            throw new Exception("LimiteCompras/Editado/Put: " + ex.Message);
        }
    }

    public async Task<ApiResponseDTO<ICollection<LimiteCompraEditarDTO>>> GetEditarAsync(LimiteCompraFilter filter)
    {
        try
        {
            // Booleans interpolate as "True" or "False", so a true CalculaSaldoMesAnterior yields
            // "calculaSaldoMesAnterior=True". The yyyy-MM-dd format keeps only the date part of
            // DataInicial and DataFinal, dropping any time of day.
            HttpResponseMessage httpResponse = await _httpClient.GetAsync($"{apiVersion}/limitecompras/editar?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&tipo={filter.Tipo}&calculaSaldoMesAnterior={filter.CalculaSaldoMesAnterior}&dataInicial={filter.DataInicial:yyyy-MM-dd}&dataFinal={filter.DataFinal:yyyy-MM-dd}");
            // Requiring exactly 200 sends a 204 or another 2xx code to the failure branch, where
            // Value stays unset.
            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                var limiteCompraEditarDtos = JsonSerializer.Deserialize<ICollection<LimiteCompraEditarDTO>>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = true
                });

                return new ApiResponseDTO<ICollection<LimiteCompraEditarDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = limiteCompraEditarDtos
                };
            }
            else
            {
                // Every GET in this class uses the same generic not-found text on 204, so this
                // message does not name the query that came back empty.
                return new ApiResponseDTO<ICollection<LimiteCompraEditarDTO>>
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Dado(s) não localizado(s)!" : await httpResponse.Content.ReadAsStringAsync()
                };
            }
        }
        catch (Exception ex)
        {
            throw new Exception("LimiteCompras/Editar/Get: " + ex.Message);
        }
    }

    public async Task<ApiResponseDTO<ICollection<LimiteCompraOutputDTO>>> GetAsync(LimiteCompraFilter filter)
    {
        try
        {
            // Builds the same query as GetEditarAsync against the base "/limitecompras" route; the
            // two methods differ only in route and in the DTO shape they read back.
            HttpResponseMessage httpResponse = await _httpClient.GetAsync($"{apiVersion}/limitecompras?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&tipo={filter.Tipo}&calculaSaldoMesAnterior={filter.CalculaSaldoMesAnterior}&dataInicial={filter.DataInicial:yyyy-MM-dd}&dataFinal={filter.DataFinal:yyyy-MM-dd}");
            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                // A body of "null" deserializes to a null Value while IsSuccess stays true, so a
                // successful result may still carry no collection.
                var limiteCompraDtos = JsonSerializer.Deserialize<ICollection<LimiteCompraOutputDTO>>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = true
                });

                return new ApiResponseDTO<ICollection<LimiteCompraOutputDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = limiteCompraDtos
                };
            }
            else
            {
                return new ApiResponseDTO<ICollection<LimiteCompraOutputDTO>>
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Dado(s) não localizado(s)!" : await httpResponse.Content.ReadAsStringAsync()
                };
            }
        }
        catch (Exception ex)
        {
            // The catch also traps the JsonException from an empty or malformed 200 body, so a
            // parsing failure surfaces with the same prefix as a network error.
            throw new Exception("LimiteCompras/Get: " + ex.Message);
        }
    }

    public async Task<ApiResponseDTO<ICollection<LimiteCompraFlutuacaoDTO>>> GetFlutuacaoAsync(LimiteCompraFlutuacaoFilter filter)
    {
        try
        {
            // MaxDay is also formatted as yyyy-MM-dd, so only its year, month and day reach the
            // server. This query carries no tipo or calculaSaldoMesAnterior parameter.
            HttpResponseMessage httpResponse = await _httpClient.GetAsync($"{apiVersion}/limitecompras/flutuacao?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&dataInicial={filter.DataInicial:yyyy-MM-dd}&dataFinal={filter.DataFinal:yyyy-MM-dd}&maxDay={filter.MaxDay:yyyy-MM-dd}");
            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                var limiteCompraDtos = JsonSerializer.Deserialize<ICollection<LimiteCompraFlutuacaoDTO>>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = true
                });

                return new ApiResponseDTO<ICollection<LimiteCompraFlutuacaoDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = limiteCompraDtos
                };
            }
            else
            {
                return new ApiResponseDTO<ICollection<LimiteCompraFlutuacaoDTO>>
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Dado(s) não localizado(s)!" : await httpResponse.Content.ReadAsStringAsync()
                };
            }
        }
        catch (Exception ex)
        {
            throw new Exception("LimiteCompras/Flutuacao/Get: " + ex.Message);
        }
    }

    public async Task<ApiResponseDTO<ICollection<LimiteCompraExportarMasterDTO>>> GetExportarAsync(LimiteCompraExportarFilter filter)
    {
        try
        {
            // LimitePorLoja and CalculaSaldoMesAnterior are inserted through their default
            // ToString, so a boolean value appears as "True" or "False" in the query.
            HttpResponseMessage httpResponse = await _httpClient.GetAsync($"{apiVersion}/limitecompras/exportar?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&dataInicial={filter.DataInicial:yyyy-MM-dd}&dataFinal={filter.DataFinal:yyyy-MM-dd}&limitePorLoja={filter.LimitePorLoja}&calculaSaldoMesAnterior={filter.CalculaSaldoMesAnterior}");
            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                // Case-insensitive binding lets camelCase field names in the reply fill the
                // PascalCase properties of the export DTOs.
                var dtos = JsonSerializer.Deserialize<ICollection<LimiteCompraExportarMasterDTO>>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = true
                });

                return new ApiResponseDTO<ICollection<LimiteCompraExportarMasterDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = dtos
                };
            }
            else
            {
                return new ApiResponseDTO<ICollection<LimiteCompraExportarMasterDTO>>
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Dado(s) não localizado(s)!" : await httpResponse.Content.ReadAsStringAsync()
                };
            }
        }
        catch (Exception ex)
        {
            // The original exception type is not kept, because only its message is appended after
            // this route prefix.
            throw new Exception("LimiteCompras/Exportar/Get: " + ex.Message);
        }
    }
}
