/*
 * Drives the server's financial statement routes: generating and consolidating, reading lists,
 * items and a horizontal view, and deleting records. Writes and deletes go to the singular
 * demonstrativofinanceiro route, while reads go to the plural demonstrativosfinanceiros route.
 * Reads parse only a 200 OK body, case-insensitively, report 204 with a fixed not-found message
 * and pass other statuses' bodies through as Message. Writes and deletes take success from any 2xx
 * code. Filtered reads build their query from store ids via Conversion.ParameterUrl plus date
 * bounds formatted yyyy-MM-dd, and every method rethrows failures as a plain Exception prefixed
 * with its route.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Filters;
using Pelrifen.Domain.Interfaces.ApiServices;
using Pelrifen.Domain.Utils;

namespace Pelrifen.Api.Client.Services;

/// <summary>
/// Declares no fields, so each call depends only on the inherited client, apiVersion and its own
/// arguments.
/// </summary>
public class DemonstrativoFinanceiroApiService : ApiServiceBase, IDemonstrativoFinanceiroApiService
{
    public DemonstrativoFinanceiroApiService(HttpClient httpClient) : base(httpClient) { }

    /// <summary>
    /// A null entradaDadoId interpolates as an empty string and leaves a trailing slash. For
    /// example, id 7 with null gives .../demonstrativofinanceiro/7/, while id 7 with 3 gives
    /// .../demonstrativofinanceiro/7/3.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> DeleteAsync(int id, int? entradaDadoId)
    {
        try
        {
            var httpResponse = await _httpClient.DeleteAsync($"{apiVersion}/demonstrativofinanceiro/{id}/{entradaDadoId}");

            // A 204 reply counts as success here, with IsSuccess and Value true, yet Message holds
            // the not-found text. A failure status carries the server's body instead.
            return new ApiResponseDTO<bool>
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == HttpStatusCode.NoContent
                    ? "Registro não localizado!"
                    : await httpResponse.Content.ReadAsStringAsync(),
                Value = httpResponse.IsSuccessStatusCode
            };
        }
        catch (Exception ex)
        {
            throw new Exception($"DemonstrativoFinanceiro/Delete: {ex.Message}");
        }
    }

    public async Task<ApiResponseDTO<bool>> DeleteConsolidadoAsync(int id)
    {
        try
        {
            // Targets the consolidated record by id alone; no entradaDadoId segment is involved,
            // so there is no trailing-slash case.
            var httpResponse = await _httpClient.DeleteAsync($"{apiVersion}/demonstrativofinanceiro/consolidado/{id}");

            return new ApiResponseDTO<bool>
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == HttpStatusCode.NoContent
                    ? "Registro não localizado!"
                    : await httpResponse.Content.ReadAsStringAsync(),
                Value = httpResponse.IsSuccessStatusCode
            };
        }
        catch (Exception ex)
        {
            throw new Exception($"DemonstrativoFinanceiroConsolidado/Delete: {ex.Message}");
        }
    }

    public async Task<ApiResponseDTO<ICollection<DemonstrativoFinanceiroItemOutputDTO>>> GetAsync(int id, int? entradaDadoId)
    {
        try
        {
            // Uses the same path scheme as DeleteAsync under the plural itens route, so a null
            // entradaDadoId again leaves the path ending in the id followed by a slash.
            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/demonstrativosfinanceiros/itens/{id}/{entradaDadoId}");

            // Any status but 200, including 204, becomes IsSuccess false with no Value assigned.
            if (httpResponse.IsSuccessStatusCode &&
                httpResponse.StatusCode == HttpStatusCode.OK)
            {
                var result = await httpResponse.Content.ReadAsStringAsync();
                // A JSON null body gives a null collection with IsSuccess true. Invalid JSON
                // throws and is rewrapped in the catch with the items prefix.
                var demonstrativosFinanceirosItens = JsonSerializer.Deserialize<ICollection<DemonstrativoFinanceiroItemOutputDTO>>(result, new JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = true,
                });

                return new ApiResponseDTO<ICollection<DemonstrativoFinanceiroItemOutputDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = demonstrativosFinanceirosItens,
                };
            }

            return new ApiResponseDTO<ICollection<DemonstrativoFinanceiroItemOutputDTO>>
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == HttpStatusCode.NoContent
                    ? "Itens do Demonstrativo Financeiro não localizados!"
                    : await httpResponse.Content.ReadAsStringAsync(),
            };
        }
        catch (Exception ex)
        {
            throw new Exception($"DemonstrativosFinanceirosItens/Get: {ex.Message}");
        }
    }

    public async Task<ApiResponseDTO<ICollection<DemonstrativoFinanceiroOutputDTO>>> GetAsync(DemonstrativoFinanceiroFilter filter)
    {
        try
        {
            // Same query shape as the dashboard filter, plus tipo, which is written through its
            // string conversion inside the interpolated URL. Both dates keep only their yyyy-MM-dd
            // part.
            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/demonstrativosfinanceiros?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&tipo={filter.Tipo}&periodoInicial={filter.PeriodoInicial:yyyy-MM-dd}&periodoFinal={filter.PeriodoFinal:yyyy-MM-dd}");

            if (httpResponse.IsSuccessStatusCode &&
                httpResponse.StatusCode == HttpStatusCode.OK)
            {
                var result = await httpResponse.Content.ReadAsStringAsync();
                var demonstrativosFinanceiros = JsonSerializer.Deserialize<ICollection<DemonstrativoFinanceiroOutputDTO>>(result, new JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = true,
                });

                return new ApiResponseDTO<ICollection<DemonstrativoFinanceiroOutputDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = demonstrativosFinanceiros,
                };
            }

            return new ApiResponseDTO<ICollection<DemonstrativoFinanceiroOutputDTO>>
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == HttpStatusCode.NoContent
                    ? "Demonstrativos Financeiros não localizados!"
                    : await httpResponse.Content.ReadAsStringAsync(),
            };
        }
        catch (Exception ex)
        {
            throw new Exception($"DemonstrativosFinanceiros/Get: {ex.Message}");
        }
    }

    public async Task<ApiResponseDTO<ICollection<DemonstrativoFinanceiroHorizontalDTO>>> GetHorizontalAsync(DemonstrativoHorizontalFilter filter)
    {
        try
        {
            // Same store-id and date parameters as GetAsync(filter) but without tipo. The
            // horizontal segment selects this endpoint, whose reply is parsed as
            // DemonstrativoFinanceiroHorizontalDTO.
            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/demonstrativosfinanceiros/horizontal?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&periodoInicial={filter.PeriodoInicial:yyyy-MM-dd}&periodoFinal={filter.PeriodoFinal:yyyy-MM-dd}");

            if (httpResponse.IsSuccessStatusCode &&
                httpResponse.StatusCode == HttpStatusCode.OK)
            {
                var result = await httpResponse.Content.ReadAsStringAsync();
                var demonstrativosFinanceiros = JsonSerializer.Deserialize<ICollection<DemonstrativoFinanceiroHorizontalDTO>>(result, new JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = true,
                });

                return new ApiResponseDTO<ICollection<DemonstrativoFinanceiroHorizontalDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = demonstrativosFinanceiros,
                };
            }

            // Uses the same not-found text as the filtered list, so a caller told only the Message
            // cannot tell which of the two reads returned 204.
            return new ApiResponseDTO<ICollection<DemonstrativoFinanceiroHorizontalDTO>>
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == HttpStatusCode.NoContent
                    ? "Demonstrativos Financeiros não localizados!"
                    : await httpResponse.Content.ReadAsStringAsync(),
            };
        }
        catch (Exception ex)
        {
            throw new Exception($"DemonstrativosFinanceiros/Horizontal/Get: {ex.Message}");
        }
    }

    public async Task<ApiResponseDTO<bool>> PostAsync(EntradaDado entradaDado)
    {
        try
        {
            // Posts the EntradaDado to the gerar route. The reply is never deserialized, so the
            // caller gets only the success flag and the body text.
            var httpResponse = await _httpClient.PostAsJsonAsync($"{apiVersion}/demonstrativofinanceiro/gerar", entradaDado);
            var result = await httpResponse.Content.ReadAsStringAsync();

            return new ApiResponseDTO<bool>
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = result,
                Value = httpResponse.IsSuccessStatusCode
            };
        }
        catch (Exception ex)
        {
            throw new Exception($"DemonstrativoFinanceiro/Post: {ex.Message}");
        }
    }

    public async Task<ApiResponseDTO<bool>> PostAsync(List<DemonstrativoFinanceiro> demonstrativosFinanceiros)
    {
        try
        {
            // The whole list goes out as one JSON array to the consolidar route in a single
            // request, and the batch gets one status in return.
            var httpResponse = await _httpClient.PostAsJsonAsync($"{apiVersion}/demonstrativofinanceiro/consolidar", demonstrativosFinanceiros);
            var result = await httpResponse.Content.ReadAsStringAsync();

            return new ApiResponseDTO<bool>
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = result,
                Value = httpResponse.IsSuccessStatusCode
            };
        }
        catch (Exception ex)
        {
            // Shares its prefix with the EntradaDado overload, so the thrown message alone does
            // not show which of the two posts failed.
            throw new Exception($"DemonstrativoFinanceiro/Post: {ex.Message}");
        }
    }
}
