/*
 * Wraps a versioned HTTP API for monitoring records in an ApiResponseDTO result shape, sending
 * every request through the HttpClient held by ApiServiceBase. Each route is built from the
 * inherited apiVersion prefix plus ids or dates formatted as yyyy-MM-dd. The write methods (POST,
 * PUT, DELETE) report success through a bool Value equal to IsSuccessStatusCode. The read methods
 * deserialize JSON only on a 200 OK. For other statuses, a read returns IsSuccess false with
 * either a fixed not-found message for 204 or the raw response body. Methods keep no state of
 * their own, so they need no call order and can be used independently.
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

/// <summary>
/// Every failure inside a method is rethrown as a plain Exception whose message is a route label
/// plus the original message. Callers therefore cannot catch HttpRequestException or JsonException
/// by type, and the original is not attached as InnerException.
/// </summary>
public class MonitoramentoComercialApiService : ApiServiceBase, IMonitoramentoComercialApiService
{
    /// <summary>
    /// The client is passed straight to the base class, so its BaseAddress, headers and timeout
    /// decide where and how every relative route below is sent.
    /// </summary>
    public MonitoramentoComercialApiService(HttpClient httpClient) : base(httpClient)
    {

    }

    /// <summary>
    /// Sends the list as a JSON body to the record identified by orcamentoId; for example,
    /// orcamentoId 42 posts to "{apiVersion}/monitoramentoscomerciais/42". A 4xx or 5xx reply does
    /// not throw; it comes back as IsSuccess false with the reply's StatusCode.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> PostAsync(int orcamentoId, List<Monitoramento> monitoramentos)
    {
        try
        {
            var httpResponse = await _httpClient.PostAsJsonAsync($"{apiVersion}/monitoramentoscomerciais/{orcamentoId}", monitoramentos);
            // The body is read whatever the status, so Message carries the server's success text
            // or its error details; an empty body yields an empty string, not null.
            var bodyResponse = await httpResponse.Content.ReadAsStringAsync();

            // Value is only a copy of IsSuccess, so a caller can test either one.
            var apiResponseDto = new ApiResponseDTO<bool>
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = bodyResponse,
                Value = httpResponse.IsSuccessStatusCode
            };

            return apiResponseDto;
        }
        catch (Exception ex)
        {
            // Transport errors, timeouts and JSON serialization failures of the list all end here;
            // only their message text survives, after the "MonitoramentoComercial/Post" prefix.
            throw new Exception($"MonitoramentoComercial/Post: {ex.Message}");
        }
    }

    /// <summary>
    /// The route carries no id, so the records being updated are identified only by what the
    /// serialized list itself contains.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> PutAsync(List<Monitoramento> monitoramentos)
    {
        try
        {
            var httpResponse = await _httpClient.PutAsJsonAsync($"{apiVersion}/monitoramentoscomerciais", monitoramentos);
            var bodyResponse = await httpResponse.Content.ReadAsStringAsync();

            var apiResponseDto = new ApiResponseDTO<bool>
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = bodyResponse,
                Value = httpResponse.IsSuccessStatusCode
            };

            return apiResponseDto;
        }
        catch (Exception ex)
        {
            throw new Exception($"MonitoramentoComercial/Put: {ex.Message}");
        }
    }

    public async Task<ApiResponseDTO<bool>> PutEditarDiaMercadologicoAsync(int orcamentoId, DateTime data, List<MonitoramentoMercadologicoDTO> monitoramentoMercadologicosDto)
    {
        try
        {
            // The date is written into the path as yyyy-MM-dd, so the time of day is dropped and
            // any two times on the same day reach the same route.
            var httpResponse = await _httpClient.PutAsJsonAsync($"{apiVersion}/monitoramentoscomerciais/editar/dia/mercadologico/{orcamentoId}/{data:yyyy-MM-dd}", monitoramentoMercadologicosDto);
            var bodyResponse = await httpResponse.Content.ReadAsStringAsync();

            var apiResponseDto = new ApiResponseDTO<bool>
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = bodyResponse,
                Value = httpResponse.IsSuccessStatusCode
            };

            return apiResponseDto;
        }
        catch (Exception ex)
        {
            throw new Exception($"Monitoramento/Editar/Dia/Mercadologico/Put: {ex.Message}");
        }
    }

    public async Task<ApiResponseDTO<bool>> PutEditarMesMercadologicoAsync(int orcamentoId, List<MonitoramentoMercadologicoDTO> monitoramentoMercadologicosDto)
    {
        try
        {
            // The month variant of the previous method has no date segment; only orcamentoId and
            // the DTO list reach the server.
            var httpResponse = await _httpClient.PutAsJsonAsync($"{apiVersion}/monitoramentoscomerciais/editar/mes/mercadologico/{orcamentoId}", monitoramentoMercadologicosDto);
            var bodyResponse = await httpResponse.Content.ReadAsStringAsync();

            var apiResponseDto = new ApiResponseDTO<bool>
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = bodyResponse,
                Value = httpResponse.IsSuccessStatusCode
            };

            return apiResponseDto;
        }
        catch (Exception ex)
        {
            throw new Exception($"Monitoramento/Editar/Mes/Mercadologico/Put: {ex.Message}");
        }
    }

    public async Task<ApiResponseDTO<bool>> PutEditarMercadologicoAsync(int orcamentoId, List<MonitoramentoEditarMercadologicoDTO> monitoramentoEditarMercadologicoDto)
    {
        try
        {
            // The body here is a list of MonitoramentoEditarMercadologicoDTO, the same type that
            // GetEditarMercadologicoAsync returns, so loaded items can be edited and sent back.
            var httpResponse = await _httpClient.PutAsJsonAsync($"{apiVersion}/monitoramentoscomerciais/editar/mercadologico/{orcamentoId}", monitoramentoEditarMercadologicoDto);
            var bodyResponse = await httpResponse.Content.ReadAsStringAsync();

            var apiResponseDto = new ApiResponseDTO<bool>
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = bodyResponse,
                Value = httpResponse.IsSuccessStatusCode
            };

            return apiResponseDto;
        }
        catch (Exception ex)
        {
            throw new Exception($"Monitoramento/Editar/Mercadologico/Put: {ex.Message}");
        }
    }

    public async Task<ApiResponseDTO<bool>> DeleteAsync(int orcamentoId)
    {
        try
        {
            // DELETE sends no body and identifies the target only by orcamentoId in the path.
            var httpResponse = await _httpClient.DeleteAsync($"{apiVersion}/monitoramentoscomerciais/{orcamentoId}");

            var apiResponseDto = new ApiResponseDTO<bool> { IsSuccess = httpResponse.IsSuccessStatusCode, StatusCode = httpResponse.StatusCode };

            // A 204 is a success status, so in this branch IsSuccess and Value stay true even
            // though Message reports that no data was found. Callers must check StatusCode to tell
            // "deleted" from "nothing there".
            if (httpResponse.StatusCode == HttpStatusCode.NoContent)
            {
                apiResponseDto.Message = "Dado(s) não localizado(s)!";
            }
            else
            {
                // For every other status, including 200 and errors, the raw body becomes Message.
                apiResponseDto.Message = await httpResponse.Content.ReadAsStringAsync();
            }

            apiResponseDto.Value = httpResponse.IsSuccessStatusCode;

            return apiResponseDto;
        }
        catch (Exception ex)
        {
            throw new Exception($"MonitoramentoComercial/Delete: {ex.Message}");
        }
    }

    /// <summary>
    /// Only an exact 200 counts as success here. A 204, or any other 2xx such as 201, goes to the
    /// else branch with IsSuccess false, even though IsSuccessStatusCode is true.
    /// </summary>
    public async Task<ApiResponseDTO<ICollection<Monitoramento>>> GetAsync(int orcamentoId)
    {
        try
        {
            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/monitoramentoscomerciais/{orcamentoId}");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                // Case-insensitive matching lets camelCase JSON fill PascalCase properties. A body
                // of "null" yields a null Value, and an empty or malformed body throws a
                // JsonException that the catch wraps.
                var body = JsonSerializer.Deserialize<ICollection<Monitoramento>>(
                    await httpResponse.Content.ReadAsStringAsync(),
                    new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                var apiResponseDto = new ApiResponseDTO<ICollection<Monitoramento>> { IsSuccess = true, StatusCode = httpResponse.StatusCode, Value = body };

                return apiResponseDto;
            }
            else
            {
                // Value is left at its default (null), so callers must check IsSuccess before
                // using the collection.
                var apiResponseDto = new ApiResponseDTO<ICollection<Monitoramento>> { IsSuccess = false, StatusCode = httpResponse.StatusCode };

                // A 204 has no useful body, so a fixed message is set; any other status passes the
                // server's reply text through as Message.
                if (httpResponse.StatusCode == HttpStatusCode.NoContent)
                {
                    apiResponseDto.Message = "Dado(s) não localizado(s)!";
                }
                else
                {
                    apiResponseDto.Message = await httpResponse.Content.ReadAsStringAsync();
                }

                return apiResponseDto;
            }
        }
        catch (Exception ex)
        {
            throw new Exception($"MonitoramentosComerciais/Get: {ex.Message}");
        }
    }

    /// <summary>
    /// This overload queries by filter instead of by orcamentoId, and returns
    /// MonitoramentoComercialOutputDTO instead of Monitoramento entities.
    /// </summary>
    public async Task<ApiResponseDTO<ICollection<MonitoramentoComercialOutputDTO>>> GetAsync(MonitoramentoComercialFilter filter)
    {
        try
        {
            // Conversion.ParameterUrl writes the lojasId part of the query string. The other
            // filter values are interpolated with their default text form, and both dates are cut
            // to yyyy-MM-dd, so the time of day never reaches the server.
            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/monitoramentoscomerciais?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&exibirDetalhes={filter.ExibirDetalhes}&tipo={filter.Tipo}&dataInicial={filter.DataInicial:yyyy-MM-dd}&dataFinal={filter.DataFinal:yyyy-MM-dd}");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                var body = JsonSerializer.Deserialize<ICollection<MonitoramentoComercialOutputDTO>>(
                    await httpResponse.Content.ReadAsStringAsync(),
                    new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                var apiResponseDto = new ApiResponseDTO<ICollection<MonitoramentoComercialOutputDTO>> { IsSuccess = true, StatusCode = httpResponse.StatusCode, Value = body };

                return apiResponseDto;
            }
            else
            {
                var apiResponseDto = new ApiResponseDTO<ICollection<MonitoramentoComercialOutputDTO>> { IsSuccess = false, StatusCode = httpResponse.StatusCode };

                if (httpResponse.StatusCode == HttpStatusCode.NoContent)
                {
                    apiResponseDto.Message = "Dado(s) não localizado(s)!";
                }
                else
                {
                    apiResponseDto.Message = await httpResponse.Content.ReadAsStringAsync();
                }

                return apiResponseDto;
            }
        }
        catch (Exception ex)
        {
            // This uses the same label as the orcamentoId overload, so the prefix alone does not
            // tell which GetAsync failed.
            throw new Exception($"MonitoramentosComerciais/Get: {ex.Message}");
        }
    }

    public async Task<ApiResponseDTO<ICollection<MonitoramentoMercadologicoDTO>>> GetEditarAsync(int orcamentoId)
    {
        try
        {
            // This read uses the "monitoramentos" route segment rather than
            // "monitoramentoscomerciais". It returns the same DTO type that
            // PutEditarMesMercadologicoAsync sends, which allows a load, edit and save round trip.
            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/monitoramentos/editar/mes/{orcamentoId}");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                var body = JsonSerializer.Deserialize<ICollection<MonitoramentoMercadologicoDTO>>(
                    await httpResponse.Content.ReadAsStringAsync(),
                    new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                var apiResponseDto = new ApiResponseDTO<ICollection<MonitoramentoMercadologicoDTO>> { IsSuccess = true, StatusCode = httpResponse.StatusCode, Value = body };

                return apiResponseDto;
            }
            else
            {
                var apiResponseDto = new ApiResponseDTO<ICollection<MonitoramentoMercadologicoDTO>> { IsSuccess = false, StatusCode = httpResponse.StatusCode };

                if (httpResponse.StatusCode == HttpStatusCode.NoContent)
                {
                    apiResponseDto.Message = "Dado(s) não localizado(s)!";
                }
                else
                {
                    apiResponseDto.Message = await httpResponse.Content.ReadAsStringAsync();
                }

                return apiResponseDto;
            }
        }
        catch (Exception ex)
        {
            throw new Exception($"Monitoramento/Editar/Mes/Get: {ex.Message}");
        }
    }

    public async Task<ApiResponseDTO<ICollection<MonitoramentoMercadologicoDTO>>> GetEditarAsync(int orcamentoId, DateTime dia)
    {
        try
        {
            // This is the day overload. The date becomes a yyyy-MM-dd path segment, and the result
            // type matches what PutEditarDiaMercadologicoAsync sends.
            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/monitoramentos/editar/dia/{orcamentoId}/{dia:yyyy-MM-dd}");

            // This uses the same 200-only rule as the other reads, so an empty day answered with
            // 204 comes back as IsSuccess false with the not-found message.
            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                var body = JsonSerializer.Deserialize<ICollection<MonitoramentoMercadologicoDTO>>(
                    await httpResponse.Content.ReadAsStringAsync(),
                    new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                var apiResponseDto = new ApiResponseDTO<ICollection<MonitoramentoMercadologicoDTO>> { IsSuccess = true, StatusCode = httpResponse.StatusCode, Value = body };

                return apiResponseDto;
            }
            else
            {
                var apiResponseDto = new ApiResponseDTO<ICollection<MonitoramentoMercadologicoDTO>> { IsSuccess = false, StatusCode = httpResponse.StatusCode };

                if (httpResponse.StatusCode == HttpStatusCode.NoContent)
                {
                    apiResponseDto.Message = "Dado(s) não localizado(s)!";
                }
                else
                {
                    apiResponseDto.Message = await httpResponse.Content.ReadAsStringAsync();
                }

                return apiResponseDto;
            }
        }
        catch (Exception ex)
        {
            throw new Exception($"Monitoramento/Editar/Mes/Get: {ex.Message}");
        }
    }

    public async Task<ApiResponseDTO<ICollection<MonitoramentoEditarMercadologicoDTO>>> GetEditarMercadologicoAsync(int orcamentoId)
    {
        try
        {
            // It returns MonitoramentoEditarMercadologicoDTO items, the type
            // PutEditarMercadologicoAsync accepts, for the given orcamentoId.
            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/monitoramentos/editar/mercadologico/{orcamentoId}");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                var body = JsonSerializer.Deserialize<ICollection<MonitoramentoEditarMercadologicoDTO>>(
                    await httpResponse.Content.ReadAsStringAsync(),
                    new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                var apiResponseDto = new ApiResponseDTO<ICollection<MonitoramentoEditarMercadologicoDTO>> { IsSuccess = true, StatusCode = httpResponse.StatusCode, Value = body };

                return apiResponseDto;
            }
            else
            {
                var apiResponseDto = new ApiResponseDTO<ICollection<MonitoramentoEditarMercadologicoDTO>> { IsSuccess = false, StatusCode = httpResponse.StatusCode };

                if (httpResponse.StatusCode == HttpStatusCode.NoContent)
                {
                    apiResponseDto.Message = "Dado(s) não localizado(s)!";
                }
                else
                {
                    apiResponseDto.Message = await httpResponse.Content.ReadAsStringAsync();
                }

                return apiResponseDto;
            }
        }
        catch (Exception ex)
        {
            throw new Exception($"Monitoramento/Editar/Mes/Get: {ex.Message}");
        }
    }

    /// <summary>
    /// Unlike the other reads, this one is keyed by lojaId and a period date instead of
    /// orcamentoId.
    /// </summary>
    public async Task<ApiResponseDTO<ICollection<BalanceteSinteticoDTO>>> GetBalanceteSinteticoAsync(int lojaId, DateTime periodo)
    {
        try
        {
            // The full date is sent as yyyy-MM-dd, so the caller decides which day of the period
            // to pass; this method does not normalize it.
            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/monitoramentos/balancetesintetico/{lojaId}/{periodo:yyyy-MM-dd}");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                // A new JsonSerializerOptions is created on each call, just as in the other reads,
                // and only case-insensitive matching is set.
                var body = JsonSerializer.Deserialize<ICollection<BalanceteSinteticoDTO>>(
                    await httpResponse.Content.ReadAsStringAsync(),
                    new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                var apiResponseDto = new ApiResponseDTO<ICollection<BalanceteSinteticoDTO>> { IsSuccess = true, StatusCode = httpResponse.StatusCode, Value = body };

                return apiResponseDto;
            }
            else
            {
                var apiResponseDto = new ApiResponseDTO<ICollection<BalanceteSinteticoDTO>> { IsSuccess = false, StatusCode = httpResponse.StatusCode };

                if (httpResponse.StatusCode == HttpStatusCode.NoContent)
                {
                    apiResponseDto.Message = "Dado(s) não localizado(s)!";
                }
                else
                {
                    apiResponseDto.Message = await httpResponse.Content.ReadAsStringAsync();
                }

                return apiResponseDto;
            }
        }
        catch (Exception ex)
        {
            // Failures from the request, from reading the body or from deserialization reach the
            // caller with the "Monitoramentos/BalanceteSintetico/Get" prefix in front of the
            // original message.
            throw new Exception($"Monitoramentos/BalanceteSintetico/Get: {ex.Message}");
        }
    }
}
