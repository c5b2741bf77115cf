/*
 * Wraps one remote HTTP API's mercadologico routes and turns each response into an
 * ApiResponseDTO<T>. Every method builds a relative path that starts with apiVersion and sends
 * exactly one request through _httpClient, both taken from ApiServiceBase. Read methods
 * deserialize the body only on a 200 OK answer; any other status leaves Value at its default and
 * puts either a fixed "not found" text (on 204) or the raw response body in Message. Write methods
 * copy the success flag into both IsSuccess and Value and always return the body text as Message.
 * Any exception is rethrown as a plain Exception whose message starts with a route label, such as
 * "Mercadologico/Get:".
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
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
    /// The HttpClient goes to the base class through the primary constructor, and this class never
    /// stores it itself.
    /// </summary>
    public class MercadologicoApiService(HttpClient httpClient) : ApiServiceBase(httpClient), IMercadologicoApiService
    {
        /// <summary>
        /// Value is the same flag as IsSuccess. A 204 counts as a success status, so a 204 reply
        /// gives IsSuccess true and Value true while Message holds the "not found" text. Any other
        /// status puts the response body in Message.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> DeleteAsync(int id)
        {
            try
            {
                var httpResponse = await _httpClient.DeleteAsync($"{apiVersion}/mercadologico/{id}");

                return new ApiResponseDTO<bool>
                {
                    IsSuccess = httpResponse.IsSuccessStatusCode,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ?
                    "Mercadológico não localizado!" :
                    await httpResponse.Content.ReadAsStringAsync(),
                    Value = httpResponse.IsSuccessStatusCode
                };
            }
            catch (Exception ex)
            {
                // Only the original message is kept, prefixed with the route label, so callers see
                // a bare Exception rather than the HttpRequestException or cancellation type.
                throw new Exception($"Mercadologico/Delete: {ex.Message}");
            }
        }

        public async Task<ApiResponseDTO<Mercadologico>> GetAsync(int id)
        {
            try
            {
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/mercadologico/{id}");
                // Both checks are needed because other 2xx codes also pass IsSuccessStatusCode. A
                // 201 or 204 reply falls to the failure branch below, so a 204 reads as "not
                // found" with IsSuccess false.
                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    // Case-insensitive matching lets camelCase JSON names such as "id" bind to
                    // PascalCase properties. A new options object is built on each call.
                    Mercadologico value = JsonSerializer.Deserialize<Mercadologico>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions()
                    {
                        PropertyNameCaseInsensitive = true
                    })!;
                    return new()
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = value
                    };
                }

                // Value is not set here, so callers must check IsSuccess before reading it.
                return new()
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ?
                    "Mercadológico não localizado!" :
                    await httpResponse.Content.ReadAsStringAsync()
                };
            }
            catch (Exception ex)
            {
                throw new Exception($"Mercadologico/Get: {ex.Message}");
            }
        }

        /// <summary>
        /// The status text is appended as given as one path segment. For example, status "A"
        /// requests "{apiVersion}/mercadologicos/A". Calling this with "Kpi" builds the same path
        /// that the parameterless GetKpiAsync requests.
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<MercadologicoHierarquiaDTO>>> GetAsync(string status)
        {
            try
            {
                var httpResponse = await _httpClient.GetAsync(apiVersion + "/mercadologicos/" + status);

                // The same rule as the single-item read applies: only 200 reaches deserialization,
                // and an empty list in a 200 body still counts as success.
                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    ICollection<MercadologicoHierarquiaDTO> value = JsonSerializer.Deserialize<ICollection<MercadologicoHierarquiaDTO>>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions()
                    {
                        PropertyNameCaseInsensitive = true
                    })!;
                    return new()
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = value
                    };
                }

                return new()
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ?
                    "Mercadológico(s) não localizado(s)!" :
                    await httpResponse.Content.ReadAsStringAsync()
                };
            }
            catch (Exception ex)
            {
                throw new Exception($"Mercadologicos/Get: {ex.Message}");
            }
        }

        /// <summary>
        /// This overload adds nivel as a second segment, for example status "A" with nivel 2 gives
        /// "{apiVersion}/mercadologicos/A/2". It returns flat MercadologicoOutputDTO items rather
        /// than the hierarchy DTO that the one-argument overload returns.
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<MercadologicoOutputDTO>>> GetAsync(string status, int nivel)
        {
            try
            {
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/mercadologicos/{status}/{nivel}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    ICollection<MercadologicoOutputDTO> value = JsonSerializer.Deserialize<ICollection<MercadologicoOutputDTO>>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions()
                    {
                        PropertyNameCaseInsensitive = true
                    })!;
                    return new()
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = value
                    };
                }

                return new()
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ?
                    "Mercadológico(s) não localizado(s)!" :
                    await httpResponse.Content.ReadAsStringAsync()
                };
            }
            catch (Exception ex)
            {
                // This shares the "Mercadologicos/Get" label with the one-argument overload, so
                // the label alone does not tell the two apart.
                throw new Exception($"Mercadologicos/Get: {ex.Message}");
            }
        }

        /// <summary>
        /// The level goes in the path after "kpi". For example, nivel 3 requests
        /// "{apiVersion}/mercadologicos/kpi/3".
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<MercadologicoKpiDTO>>> GetKpiAsync(int nivel)
        {
            try
            {
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/mercadologicos/kpi/{nivel}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    ICollection<MercadologicoKpiDTO> value = JsonSerializer.Deserialize<ICollection<MercadologicoKpiDTO>>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions()
                    {
                        PropertyNameCaseInsensitive = true
                    })!;
                    return new()
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = value
                    };
                }

                return new()
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ?
                    "Mercadológico(s) não localizado(s)!" :
                    await httpResponse.Content.ReadAsStringAsync()
                };
            }
            catch (Exception ex)
            {
                throw new Exception($"Mercadologicos/Kpi/Get: {ex.Message}");
            }
        }

        /// <summary>
        /// This requests "/mercadologicos/Kpi" with a capital K and no level, and reads hierarchy
        /// KPI DTOs instead of the flat per-level list.
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<MercadologicoHierarquiaKpiDTO>>> GetKpiAsync()
        {
            try
            {
                var httpResponse = await _httpClient.GetAsync(apiVersion + "/mercadologicos/Kpi");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    ICollection<MercadologicoHierarquiaKpiDTO> value = JsonSerializer.Deserialize<ICollection<MercadologicoHierarquiaKpiDTO>>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions()
                    {
                        PropertyNameCaseInsensitive = true
                    })!;
                    return new()
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = value
                    };
                }

                return new()
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ?
                    "Mercadológico(s) não localizado(s)!" :
                    await httpResponse.Content.ReadAsStringAsync()
                };
            }
            catch (Exception ex)
            {
                throw new Exception($"Mercadologicos/Kpi/Get: {ex.Message}");
            }
        }

        /// <summary>
        /// PostAsJsonAsync serializes the whole collection as one JSON array body. Success depends
        /// only on the HTTP status and never on the content of the reply.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> PostAsync(ICollection<Mercadologico> mercadologicos)
        {
            try
            {
                var httpResponse = await _httpClient.PostAsJsonAsync(apiVersion + "/mercadologicos", mercadologicos);

                // The body is read before the status is inspected, so the server's text reaches
                // Message on both success and failure.
                var response = await httpResponse.Content.ReadAsStringAsync();

                return new()
                {
                    IsSuccess = httpResponse.IsSuccessStatusCode,
                    StatusCode = httpResponse.StatusCode,
                    Message = response,
                    Value = httpResponse.IsSuccessStatusCode
                };
            }
            catch (Exception ex)
            {
                throw new Exception($"Mercadologicos/Post: {ex.Message}");
            }
        }

        /// <summary>
        /// The id and the new status travel only in the path, for example id 7 with status "I"
        /// gives ".../mercadologico/atualizar/7/I". string.Empty is serialized as the JSON string
        /// "", so the request body is two quote characters.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> PutAsync(int id, string status)
        {
            try
            {
                var httpResponse = await _httpClient.PutAsJsonAsync($"{apiVersion}/mercadologico/atualizar/{id}/{status}", string.Empty);

                var response = await httpResponse.Content.ReadAsStringAsync();

                return new()
                {
                    IsSuccess = httpResponse.IsSuccessStatusCode,
                    StatusCode = httpResponse.StatusCode,
                    Message = response,
                    Value = httpResponse.IsSuccessStatusCode
                };
            }
            catch (Exception ex)
            {
                throw new Exception($"Mercadologico/Put: {ex.Message}");
            }
        }

        /// <summary>
        /// This sends an HTTP POST to "mercadologicos/atualizar/kpi", not a PUT, so the server
        /// route must accept POST.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> PutKpiAsync(ICollection<Mercadologico> mercadologicos)
        {
            try
            {
                var httpResponse = await _httpClient.PostAsJsonAsync(apiVersion + "/mercadologicos/atualizar/kpi", mercadologicos);

                // As in PostAsync, the reply text is kept whatever the status, and Value repeats
                // IsSuccess.
                var response = await httpResponse.Content.ReadAsStringAsync();

                return new()
                {
                    IsSuccess = httpResponse.IsSuccessStatusCode,
                    StatusCode = httpResponse.StatusCode,
                    Message = response,
                    Value = httpResponse.IsSuccessStatusCode
                };
            }
            catch (Exception ex)
            {
                // The label reads "Mercadologicos/Put" even though the request is a POST, so keep
                // that in mind when matching logs to routes.
                throw new Exception($"Mercadologicos/Put: {ex.Message}");
            }
        }
    }
}
