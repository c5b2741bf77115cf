/*
 * Wraps REST endpoints for PlanoConta records into ApiResponseDTO results, building each URL from
 * the inherited `apiVersion` prefix, a fixed path and the caller's arguments, and sending it
 * through the inherited `_httpClient`. Every read follows one shape: only an exact 200 OK response
 * is deserialized into Value, a 204 No Content becomes a fixed not-found message, and any other
 * status passes the raw response body through as Message. Writes and the delete skip
 * deserialization and set IsSuccess and Value from whether the status is 2xx. Any exception inside
 * a call is rethrown as a plain Exception whose message starts with an operation prefix.
 */
using System.Net.Http.Json;
using System.Text.Json;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Infrastructure.Services.ApiClient.Interface;

namespace Infrastructure.Services.ApiClient;

/// <summary>
/// The HttpClient is handed straight to ApiServiceBase, which supplies the `_httpClient` and
/// `apiVersion` members used below; this class adds no fields of its own, so calls do not depend on
/// each other or on call order.
/// </summary>
public class PlanoContaApiService(HttpClient httpClient) : ApiServiceBase(httpClient), IPlanoContaApiService
{
    #region DELETE
    /// <summary>
    /// Sends DELETE to {apiVersion}/planoconta/{id} and never deserializes a reply. IsSuccess and
    /// Value both mirror IsSuccessStatusCode, so any 2xx gives true; for example a 404 whose body
    /// is "x" yields IsSuccess false, Value false, Message "x".
    /// </summary>
    public async Task<ApiResponseDTO<bool>> DeleteAsync(int id)
    {
        try
        {
            var httpResponse = await _httpClient.DeleteAsync($"{apiVersion}/planoconta/{id}");

            return new ApiResponseDTO<bool>()
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == System.Net.HttpStatusCode.NoContent ? "Conta não localizada!" : await httpResponse.Content.ReadAsStringAsync(),
                Value = httpResponse.IsSuccessStatusCode
            };
        }
        catch (Exception ex)
        {
            // Network failures, timeouts and cancellations all land here; callers receive a
            // generic Exception carrying the "PlanoConta/Delete: " prefix plus the original
            // message text, not the original exception type.
            throw new Exception("PlanoConta/Delete: " + ex.Message);
        }
    }
    #endregion

    #region GET
    /// <summary>
    /// Fetches the full PlanoConta entities for one layout from {apiVersion}/planocontas/{layout},
    /// with the layout string concatenated into the path as it is.
    /// </summary>
    public async Task<ApiResponseDTO<ICollection<PlanoConta>>> GetAsync(string layout)
    {
        try
        {
            var httpResponse = await _httpClient.GetAsync(apiVersion + "/planocontas/" + layout);

            // This is the negation of the check the other reads use: anything except exactly 200
            // OK returns here, so a 201 or 204, though both success codes, still gives IsSuccess
            // false. Traced: a 204 gives Message "Conta não localizada!" and leaves Value
            // unassigned.
            if (!httpResponse.IsSuccessStatusCode || httpResponse.StatusCode != System.Net.HttpStatusCode.OK)
                return new ApiResponseDTO<ICollection<PlanoConta>>
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == System.Net.HttpStatusCode.NoContent ? "Conta não localizada!" : await httpResponse.Content.ReadAsStringAsync()
                };

            var responseString = await httpResponse.Content.ReadAsStringAsync();
            // Case-insensitive matching lets JSON keys such as "id" fill properties named Id; the
            // same options are rebuilt on every call in this class. System.Text.Json materializes
            // the ICollection as a List. A literal "null" body gives a null Value with IsSuccess
            // true, while an empty or malformed body throws JsonException, which the catch below
            // wraps.
            var planoContas = JsonSerializer.Deserialize<ICollection<PlanoConta>>(responseString,new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

            return new ApiResponseDTO<ICollection<PlanoConta>>
            {
                IsSuccess = true,
                StatusCode = httpResponse.StatusCode,
                Value = planoContas
            };
        }
        catch (Exception ex)
        {
            // Prefix used here is "PlanoContas/GetAsync", which differs in style from the other
            // read prefixes, so searches in logs must match it exactly.
            throw new Exception("PlanoContas/GetAsync: " + ex.Message);
        }
    }
    /// <summary>
    /// Fetches one record from the singular route planoconta/{id}; the two-argument GetAsync(int,
    /// string) instead hits planoconta/tags/{id}/{layout}, and the overload is chosen purely by the
    /// argument types at the call site.
    /// </summary>
    public async Task<ApiResponseDTO<PlanoConta>> GetAsync(int id)
    {
        try
        {
            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/planoconta/{id}");

            // The OK comparison alone decides this branch, because 200 is always a success code;
            // other 2xx responses such as 204 fall through to the failure result below.
            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var responseString = await httpResponse.Content.ReadAsStringAsync();

                // A body of "null" deserializes to null here and is still returned with IsSuccess
                // true, so callers must check Value as well as IsSuccess.
                PlanoConta? planoConta = JsonSerializer.Deserialize<PlanoConta?>(responseString, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                return new ApiResponseDTO<PlanoConta>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = planoConta
                };
            }

            // Value is not assigned on this path; the body is read for Message only when the
            // status is not 204.
            return new ApiResponseDTO<PlanoConta>
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == System.Net.HttpStatusCode.NoContent ? "Conta não localizada!" : await httpResponse.Content.ReadAsStringAsync()
            };
        }
        catch (Exception ex)
        {
            throw new Exception("PlanoConta/Get: " + ex.Message);
        }
    }
    /// <summary>
    /// Filters by status and layout at planocontas/{status}/{layout} and returns
    /// PlanoContaOutputDTO projections rather than entities; both strings go into the path
    /// unencoded, in that order.
    /// </summary>
    public async Task<ApiResponseDTO<ICollection<PlanoContaOutputDTO>>> GetAsync(string status, string layout)
    {
        try
        {
            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/planocontas/{status}/{layout}");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var responseString = await httpResponse.Content.ReadAsStringAsync();

                // Declared non-nullable, but Deserialize can still return null for a "null" body,
                // which then reaches the caller as Value with IsSuccess true.
                ICollection<PlanoContaOutputDTO> planoContas = JsonSerializer.Deserialize<ICollection<PlanoContaOutputDTO>>(responseString, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                return new ApiResponseDTO<ICollection<PlanoContaOutputDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = planoContas
                };
            }

            return new ApiResponseDTO<ICollection<PlanoContaOutputDTO>>
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == System.Net.HttpStatusCode.NoContent ? "Conta não localizada!" : await httpResponse.Content.ReadAsStringAsync()
            };
        }
        catch (Exception ex)
        {
            throw new Exception("PlanoContas/Get: " + ex.Message);
        }
    }
    /// <summary>
    /// Three-string overload at planocontas/lista/{status}/{tipo}/{layout}; the parameters map
    /// one-to-one onto path segments in declaration order, and since all three are strings, swapped
    /// arguments compile and silently query a different path.
    /// </summary>
    public async Task<ApiResponseDTO<ICollection<PlanoContaListaOutputDTO>>> GetAsync(string status, string tipo, string layout)
    {
        try
        {
            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/planocontas/lista/{status}/{tipo}/{layout}");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var responseString = await httpResponse.Content.ReadAsStringAsync();

                ICollection<PlanoContaListaOutputDTO> planoContas = JsonSerializer.Deserialize<ICollection<PlanoContaListaOutputDTO>>(responseString, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                return new ApiResponseDTO<ICollection<PlanoContaListaOutputDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = planoContas
                };
            }

            return new ApiResponseDTO<ICollection<PlanoContaListaOutputDTO>>
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == System.Net.HttpStatusCode.NoContent ? "Lista de Contas não localizada!" : await httpResponse.Content.ReadAsStringAsync()
            };
        }
        catch (Exception ex)
        {
            throw new Exception("PlanoContas/Lista/Get: " + ex.Message);
        }
    }
    /// <summary>
    /// Same three-segment route and argument order as the list overload, with an extra "kpi"
    /// segment, returning PlanoContaListaKpiOutputDTO items.
    /// </summary>
    public async Task<ApiResponseDTO<ICollection<PlanoContaListaKpiOutputDTO>>> GetKpiAsync(string status, string tipo, string layout)
    {
        try
        {
            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/planocontas/lista/kpi/{status}/{tipo}/{layout}");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var responseString = await httpResponse.Content.ReadAsStringAsync();

                ICollection<PlanoContaListaKpiOutputDTO> planoContas = JsonSerializer.Deserialize<ICollection<PlanoContaListaKpiOutputDTO>>(responseString, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                return new ApiResponseDTO<ICollection<PlanoContaListaKpiOutputDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = planoContas
                };
            }

            return new ApiResponseDTO<ICollection<PlanoContaListaKpiOutputDTO>>
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == System.Net.HttpStatusCode.NoContent ? "Lista de KPI não localizada!" : await httpResponse.Content.ReadAsStringAsync()
            };
        }
        catch (Exception ex)
        {
            throw new Exception("PlanoContas/Lista/Kpi/Get: " + ex.Message);
        }
    }
    /// <summary>
    /// Same shape as GetKpiAsync but under the "vinculo" segment, deserializing into
    /// PlanoContaListaVinculoOutputDTO.
    /// </summary>
    public async Task<ApiResponseDTO<ICollection<PlanoContaListaVinculoOutputDTO>>> GetVinculoAsync(string status, string tipo, string layout)
    {
        try
        {
            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/planocontas/lista/vinculo/{status}/{tipo}/{layout}");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var responseString = await httpResponse.Content.ReadAsStringAsync();

                ICollection<PlanoContaListaVinculoOutputDTO> planoContas = JsonSerializer.Deserialize<ICollection<PlanoContaListaVinculoOutputDTO>>(responseString, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                return new ApiResponseDTO<ICollection<PlanoContaListaVinculoOutputDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = planoContas
                };
            }

            return new ApiResponseDTO<ICollection<PlanoContaListaVinculoOutputDTO>>
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == System.Net.HttpStatusCode.NoContent ? "Lista de Vínculos não localizada!" : await httpResponse.Content.ReadAsStringAsync()
            };
        }
        catch (Exception ex)
        {
            throw new Exception("PlanoContas/Lista/Vinculo/Get: " + ex.Message);
        }
    }
    /// <summary>
    /// Same shape again under "entradadado"; these four list reads differ only in path segment, DTO
    /// type, 204 message and exception prefix.
    /// </summary>
    public async Task<ApiResponseDTO<ICollection<PlanoContaEntradaDadoOutputDTO>>> GetEntradaDadoAsync(string status, string tipo, string layout)
    {
        try
        {
            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/planocontas/lista/entradadado/{status}/{tipo}/{layout}");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var responseString = await httpResponse.Content.ReadAsStringAsync();

                ICollection<PlanoContaEntradaDadoOutputDTO> planoContas = JsonSerializer.Deserialize<ICollection<PlanoContaEntradaDadoOutputDTO>>(responseString, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                return new ApiResponseDTO<ICollection<PlanoContaEntradaDadoOutputDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = planoContas
                };
            }

            return new ApiResponseDTO<ICollection<PlanoContaEntradaDadoOutputDTO>>
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == System.Net.HttpStatusCode.NoContent ? "Lista das Entradas de Dados não localizada!" : await httpResponse.Content.ReadAsStringAsync()
            };
        }
        catch (Exception ex)
        {
            throw new Exception("PlanoContas/Lista/EntradaDado/Get: " + ex.Message);
        }
    }
    /// <summary>
    /// Reads the tags for one record and layout from planoconta/tags/{id}/{layout}, returning a
    /// single PlanoContaTagsOutputDTO rather than a collection.
    /// </summary>
    public async Task<ApiResponseDTO<PlanoContaTagsOutputDTO>> GetAsync(int id, string layout)
    {
        try
        {
            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/planoconta/tags/{id}/{layout}");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var responseString = await httpResponse.Content.ReadAsStringAsync();

                PlanoContaTagsOutputDTO? planoContaTags = JsonSerializer.Deserialize<PlanoContaTagsOutputDTO?>(responseString, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                return new ApiResponseDTO<PlanoContaTagsOutputDTO>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = planoContaTags
                };
            }

            return new ApiResponseDTO<PlanoContaTagsOutputDTO>
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == System.Net.HttpStatusCode.NoContent ? "Tags das Contas não localizado!" : await httpResponse.Content.ReadAsStringAsync()
            };
        }
        catch (Exception ex)
        {
            throw new Exception("PlanoConta/Tags/Get: " + ex.Message);
        }
    }
    #endregion

    #region POST
    /// <summary>
    /// PostAsJsonAsync serializes the entity with the System.Net.Http.Json web defaults (camelCase
    /// property names) and posts it to the singular planoconta route.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> PostAsync(PlanoConta planoConta)
    {
        try
        {
            var httpResponse = await _httpClient.PostAsJsonAsync(apiVersion + "/planoconta", planoConta);

            // The body is read whatever the status, so a server error text reaches the caller as
            // Message, and a success reply's text is passed through too.
            string responseContent = await httpResponse.Content.ReadAsStringAsync();

            return new ApiResponseDTO<bool>
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = responseContent,
                Value = httpResponse.IsSuccessStatusCode
            };
        }
        catch (Exception ex)
        {
            throw new Exception("PlanoConta/Post: " + ex.Message);
        }
    }
    /// <summary>
    /// Batch overload that posts the whole collection in one request to the plural planocontas
    /// route; the result covers the batch as one outcome, with no per-item status.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> PostAsync(ICollection<PlanoConta> planoContas)
    {
        try
        {
            var httpResponse = await _httpClient.PostAsJsonAsync(apiVersion + "/planocontas", planoContas);

            string responseContent = await httpResponse.Content.ReadAsStringAsync();

            return new ApiResponseDTO<bool>
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = responseContent,
                Value = httpResponse.IsSuccessStatusCode
            };
        }
        catch (Exception ex)
        {
            throw new Exception("PlanoContas/Post: " + ex.Message);
        }
    }
    #endregion

    #region PUT
    /// <summary>
    /// Sends the updated entity as JSON via PUT to {apiVersion}/planoConta; IsSuccess, Value and
    /// Message follow the same rules as the posts.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> PutAsync(PlanoConta planoConta)
    {
        try
        {
            var httpResponse = await _httpClient.PutAsJsonAsync(apiVersion + "/planoConta", planoConta);

            string responseContent = await httpResponse.Content.ReadAsStringAsync();

            return new ApiResponseDTO<bool>
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = responseContent,
                Value = httpResponse.IsSuccessStatusCode
            };
        }
        catch (Exception ex)
        {
            throw new Exception("PlanoConta/Put: " + ex.Message);
        }
    }
    /// <summary>
    /// Sends the ordering DTOs for one layout in a single PUT, with the layout appended as the last
    /// path segment of planoconta/classificar.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> PutClassificarAsync(ICollection<PlanoContaOrdemDTO> planoContasOrdem, string layout)
    {
        try
        {
            var httpResponse = await _httpClient.PutAsJsonAsync(apiVersion + "/planoconta/classificar/" + layout, planoContasOrdem);

            string responseContent = await httpResponse.Content.ReadAsStringAsync();

            return new ApiResponseDTO<bool>
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = responseContent,
                Value = httpResponse.IsSuccessStatusCode
            };
        }
        catch (Exception ex)
        {
            throw new Exception("PlanoConta/PutClassificar: " + ex.Message);
        }
    }
    /// <summary>
    /// Sends the whole collection of KPI DTOs in one PUT to planoconta/kpi; the bool result says
    /// only whether the request as a whole got a 2xx.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> PutKpiAsync(ICollection<PlanoContaKpiDTO> planoContasKpi)
    {
        try
        {
            var httpResponse = await _httpClient.PutAsJsonAsync(apiVersion + "/planoconta/kpi", planoContasKpi);

            string responseContent = await httpResponse.Content.ReadAsStringAsync();

            return new ApiResponseDTO<bool>
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = responseContent,
                Value = httpResponse.IsSuccessStatusCode
            };
        }
        catch (Exception ex)
        {
            throw new Exception("PlanoConta/PutKpi: " + ex.Message);
        }
    }
    /// <summary>
    /// Single-link overload using the singular route planoconta/vincular.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> PutVincularAsync(PlanoContaVinculoDTO planoContasVinculo)
    {
        try
        {
            var httpResponse = await _httpClient.PutAsJsonAsync(apiVersion + "/planoconta/vincular", planoContasVinculo);

            string responseContent = await httpResponse.Content.ReadAsStringAsync();

            return new ApiResponseDTO<bool>
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = responseContent,
                Value = httpResponse.IsSuccessStatusCode
            };
        }
        catch (Exception ex)
        {
            throw new Exception("PlanoConta/Vincular/Put: " + ex.Message);
        }
    }
    /// <summary>
    /// Collection overload of PutVincularAsync using the plural route planocontas/vincular; the
    /// parameter type alone selects between the two.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> PutVincularAsync(ICollection<PlanoContaVinculoDTO> planoContasVinculos)
    {
        try
        {
            var httpResponse = await _httpClient.PutAsJsonAsync(apiVersion + "/planocontas/vincular", planoContasVinculos);

            string responseContent = await httpResponse.Content.ReadAsStringAsync();

            return new ApiResponseDTO<bool>
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = responseContent,
                Value = httpResponse.IsSuccessStatusCode
            };
        }
        catch (Exception ex)
        {
            throw new Exception("PlanoContas/PutVincular: " + ex.Message);
        }
    }
    #endregion
}
