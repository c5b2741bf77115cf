/*
 * Wraps the budget ("orcamento") endpoints of a versioned HTTP API in typed async calls that each
 * return an ApiResponseDTO. The client and version prefix come from the base class, and every
 * method builds a relative URL under that prefix. Write calls (post, put, delete) report only
 * whether the status code was successful, with the raw response body as the message. Read calls
 * deserialize the body only on a 200 OK reply, and turn 204 No Content into a fixed "not found"
 * message. Any exception is rethrown as a plain Exception whose text starts with a route label, so
 * callers must catch Exception rather than HTTP-specific types.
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
/// Holds no state of its own, so each call depends only on its arguments and the shared HttpClient
/// passed to the base class.
/// </summary>
public class OrcamentoApiService : ApiServiceBase, IOrcamentoApiService
{
    /// <summary>
    /// The injected HttpClient is handed to the base class, which exposes it as _httpClient; its
    /// base address must be set for the relative URLs below to resolve.
    /// </summary>
    public OrcamentoApiService(HttpClient httpClient) : base(httpClient) { }

    #region Todos os métodos de requisições em Orcamentos

    /// <summary>
    /// Sends the budget as JSON in the request body; Value simply mirrors IsSuccess, so a false
    /// result carries the server's reason only in Message.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> PostAsync(Orcamento orcamento)
    {
        try
        {
            var httpResponse = await _httpClient.PostAsJsonAsync($"{apiVersion}/orcamento", orcamento);
            // The body is read whether or not the status succeeded, so a validation error text
            // from the server reaches the caller through Message.
            var resp = await httpResponse.Content.ReadAsStringAsync();

            return new ApiResponseDTO<bool>
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = resp,
                Value = httpResponse.IsSuccessStatusCode
            };
        }
        catch (Exception ex)
        {
            // Only the message text of the caught exception is carried over, prefixed with a route
            // label so the caller can tell which call failed.
            throw new Exception($"Orcamento/Post: {ex.Message}");
        }
    }

    /// <summary>
    /// Targets the same route as PostAsync and differs only in the HTTP verb, so the server decides
    /// create versus update by method, not by URL.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> PutAsync(Orcamento orcamento)
    {
        try
        {
            var httpResponse = await _httpClient.PutAsJsonAsync($"{apiVersion}/orcamento", orcamento);
            var resp = await httpResponse.Content.ReadAsStringAsync();

            return new ApiResponseDTO<bool>
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = resp,
                Value = httpResponse.IsSuccessStatusCode
            };
        }
        catch (Exception ex)
        {
            throw new Exception($"Orcamento/Put: {ex.Message}");
        }
    }

    /// <summary>
    /// The budget id travels in the path while the item collection goes as a JSON array body; an
    /// empty collection is still sent as an empty array.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> PostItensAsync(int orcamentoId, ICollection<OrcamentoItem> orcamentoItens)
    {
        try
        {
            var httpResponse = await _httpClient.PostAsJsonAsync($"{apiVersion}/orcamento/itens/{orcamentoId}", orcamentoItens);
            var resp = await httpResponse.Content.ReadAsStringAsync();

            return new ApiResponseDTO<bool>
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = resp,
                Value = httpResponse.IsSuccessStatusCode
            };
        }
        catch (Exception ex)
        {
            throw new Exception($"Orcamento/Itens/Post: {ex.Message}");
        }
    }

    /// <summary>
    /// Same request and response shape as PostItensAsync, but a PUT to a separate route taking the
    /// same item collection for the given budget id.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> PutEditarDiaMesAsync(int orcamentoId, ICollection<OrcamentoItem> orcamentoItens)
    {
        try
        {
            var httpResponse = await _httpClient.PutAsJsonAsync($"{apiVersion}/orcamento/editar/dia/mes/{orcamentoId}", orcamentoItens);
            var resp = await httpResponse.Content.ReadAsStringAsync();

            return new ApiResponseDTO<bool>
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = resp,
                Value = httpResponse.IsSuccessStatusCode
            };
        }
        catch (Exception ex)
        {
            throw new Exception($"Orcamento/Editar/Dia/Mes/Put: {ex.Message}");
        }
    }

    /// <summary>
    /// Unlike the other write calls, the body is read only when the status is not 204.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> DeleteAsync(int id)
    {
        try
        {
            var httpResponse = await _httpClient.DeleteAsync($"{apiVersion}/orcamento/{id}");

            // A 204 reply counts as a success status, so this result has IsSuccess and Value true
            // while Message says the budget was not found; callers must check StatusCode to tell a
            // deleted budget from a missing one.
            return new ApiResponseDTO<bool>
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Orçamento não localizado!" : await httpResponse.Content.ReadAsStringAsync(),
                Value = httpResponse.IsSuccessStatusCode
            };

        }
        catch (Exception ex)
        {
            throw new Exception($"Orcamento/Delete: {ex.Message}");
        }
    }

    /// <summary>
    /// Fetches one budget by id; on success Value holds the deserialized entity, otherwise Value
    /// keeps its default and Message explains why.
    /// </summary>
    public async Task<ApiResponseDTO<Orcamento>> GetAsync(int id)
    {
        try
        {
            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/orcamento/{id}");

            // Both checks are needed: any 2xx status passes the first, but only 200 is treated as
            // having a body, so 201 or 204 fall through to the failure branch.
            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                // Case-insensitive matching lets camelCase JSON names bind to the PascalCase
                // properties; a body of JSON null would leave Value null despite IsSuccess being
                // true.
                var orc = JsonSerializer.Deserialize<Orcamento>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                return new ApiResponseDTO<Orcamento>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = orc
                };
            }

            // For 204 the body is not read and a fixed message is used; for any other non-200
            // status the server's body text becomes the message.
            return new ApiResponseDTO<Orcamento>
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Orçamento não localizado!" : await httpResponse.Content.ReadAsStringAsync()
            };
        }
        catch (Exception ex)
        {
            throw new Exception($"Orcamento/Get: {ex.Message}");
        }
    }

    /// <summary>
    /// Searches budgets by the filter's store ids, status and date range, returning output DTOs
    /// rather than entities.
    /// </summary>
    public async Task<ApiResponseDTO<ICollection<OrcamentoOutputDTO>>> GetAsync(OrcamentoFilter filter)
    {
        try
        {
            // The store-id fragment from Conversion.ParameterUrl comes right after the "?", so the
            // following parameters start with "&". Status is written with its default string form,
            // and both period bounds as year-month-day, for example the fourth of March as 03-04
            // after the year.
            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/orcamentos?" +
                $"{Conversion.ParameterUrl(filter.LojasId, "lojasId")}" +
                $"&status={filter.Status}" +
                $"&periodoInicial={filter.PeriodoInicial:yyyy-MM-dd}" +
                $"&periodoFinal={filter.PeriodoFinal:yyyy-MM-dd}");
            
            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                var orcs = JsonSerializer.Deserialize<ICollection<OrcamentoOutputDTO>>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                return new ApiResponseDTO<ICollection<OrcamentoOutputDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = orcs
                };
            }

            return new ApiResponseDTO<ICollection<OrcamentoOutputDTO>>
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Orçamento(s) não localizado(s)!" : await httpResponse.Content.ReadAsStringAsync()
            };
        }
        catch (Exception ex)
        {
            throw new Exception($"Orcamentos/Get: {ex.Message}");
        }
    }

    /// <summary>
    /// Looks up the single budget for one store and period; the date is formatted as year-month-day
    /// and placed in the path after the store id.
    /// </summary>
    public async Task<ApiResponseDTO<Orcamento>> GetAsync(int lojaId, DateTime periodo)
    {
        try
        {
            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/orcamento/{lojaId}/{periodo:yyyy-MM-dd}");
            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                var orc = JsonSerializer.Deserialize<Orcamento>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                return new ApiResponseDTO<Orcamento>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = orc
                };
            }

            return new ApiResponseDTO<Orcamento>
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Orçamento não localizado!" : await httpResponse.Content.ReadAsStringAsync()
            };
        }
        catch (Exception ex)
        {
            throw new Exception($"Orcamento/Get: {ex.Message}");
        }
    }

    /// <summary>
    /// Lists every budget for a period as full entities, unlike the filtered search, which returns
    /// output DTOs.
    /// </summary>
    public async Task<ApiResponseDTO<ICollection<Orcamento>>> GetAsync(DateTime periodo)
    {
        try
        {
            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/orcamentos/{periodo:yyyy-MM-dd}");
            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                var orc = JsonSerializer.Deserialize<ICollection<Orcamento>>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                return new ApiResponseDTO<ICollection<Orcamento>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = orc
                };
            }

            return new ApiResponseDTO<ICollection<Orcamento>>
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Orçamento não localizado!" : await httpResponse.Content.ReadAsStringAsync()
            };
        }
        catch (Exception ex)
        {
            throw new Exception($"Orcamentos/Get: {ex.Message}");
        }
    }

    /// <summary>
    /// Returns the items of one budget as output DTOs, using the same route that PostItensAsync
    /// posts to, but with GET.
    /// </summary>
    public async Task<ApiResponseDTO<ICollection<OrcamentoItemOutputDTO>>> GetItensAsync(int orcamentoId)
    {
        try
        {
            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/orcamento/itens/{orcamentoId}");
            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                var orcItens = JsonSerializer.Deserialize<ICollection<OrcamentoItemOutputDTO>>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                return new ApiResponseDTO<ICollection<OrcamentoItemOutputDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = orcItens
                };
            }

            return new ApiResponseDTO<ICollection<OrcamentoItemOutputDTO>>
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Itens não localizados!" : await httpResponse.Content.ReadAsStringAsync()
            };
        }
        catch (Exception ex)
        {
            throw new Exception($"Orcamento/Itens/Get: {ex.Message}");
        }
    }

    /// <summary>
    /// Requests the budgets the server has already computed for the period; failure handling is the
    /// same as in the other list reads.
    /// </summary>
    public async Task<ApiResponseDTO<ICollection<OrcamentoOutputDTO>>> GetCalculadosAsync(DateTime periodo)
    {
        try
        {
            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/orcamentos/calculados/{periodo:yyyy-MM-dd}");
            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                var orcs = JsonSerializer.Deserialize<ICollection<OrcamentoOutputDTO>>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                return new ApiResponseDTO<ICollection<OrcamentoOutputDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = orcs
                };
            }

            return new ApiResponseDTO<ICollection<OrcamentoOutputDTO>>
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Orçamento(s) não localizado(s)!" : await httpResponse.Content.ReadAsStringAsync()
            };
        }
        catch (Exception ex)
        {
            // The label here differs from the other list reads, so a wrapped error still shows
            // that the calculated-budgets route failed.
            throw new Exception($"Orcamentos/Calculados/Get: {ex.Message}");
        }
    }


    #endregion
}
