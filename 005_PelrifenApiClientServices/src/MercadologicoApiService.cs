/*
 * Client for the mercadologico resource: single-item get and delete, list queries by status and
 * level, KPI queries, bulk create, status update and KPI update, each sent as one HTTP call. Read
 * methods deserialize JSON into entities or DTOs only on a 200 reply and otherwise return a failed
 * ApiResponseDTO with a message. Write methods never parse the body; they copy the success flag
 * into both IsSuccess and Value and pass the raw response text as Message. All methods share
 * _httpClient and the apiVersion prefix from ApiServiceBase and keep no state between calls, so
 * they can be called in any order.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Interfaces.ApiServices;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;

namespace Pelrifen.Api.Client.Services
{
    /// <summary>
    /// Routes use the singular "mercadologico" for single-item operations and the plural
    /// "mercadologicos" for lists, KPIs and bulk writes; both forms must match the server's routes.
    /// </summary>
    public class MercadologicoApiService : ApiServiceBase, IMercadologicoApiService
    {
        public MercadologicoApiService(HttpClient httpClient) : base(httpClient) { }

        /// <summary>
        /// Unlike the getters, success here is decided by IsSuccessStatusCode alone, so any 2xx
        /// reply counts as a completed delete.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> DeleteAsync(int id)
        {
            try
            {
                var httpResponse = await _httpClient.DeleteAsync($"{apiVersion}/mercadologico/{id}");

                return new ApiResponseDTO<bool>()
                {
                    IsSuccess = httpResponse.IsSuccessStatusCode,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Mercadológico não localizado!" : await httpResponse.Content.ReadAsStringAsync(),
                    Value = httpResponse.IsSuccessStatusCode
                };
            }
            catch (Exception ex)
            {
                // Only the inner message survives, prefixed with "Mercadologico/Delete:", so a
                // timeout or connection error surfaces as this plain Exception.
                throw new Exception($"Mercadologico/Delete: {ex.Message}");
            }
        }
        /// <summary>
        /// Fetches one item by id and returns it as a Mercadologico entity rather than as a DTO.
        /// </summary>
        public async Task<ApiResponseDTO<Mercadologico>> GetAsync(int id)
        {
            try
            {
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/mercadologico/{id}");

                // Only 200 deserializes; a 204 or any error status falls through to the failure
                // branch below with Value left at its default.
                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var response = JsonSerializer.Deserialize<Mercadologico>(await httpResponse.Content.ReadAsStringAsync(),
                                                                             new JsonSerializerOptions()
                                                                             {
                                                                                 PropertyNameCaseInsensitive = true,
                                                                             });

                    return new ApiResponseDTO<Mercadologico>()
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = response
                    };
                }
                else
                {
                    return new ApiResponseDTO<Mercadologico>()
                    {
                        IsSuccess = false,
                        StatusCode = httpResponse.StatusCode,
                        Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Mercadológico não localizado!" : await httpResponse.Content.ReadAsStringAsync()
                    };
                }
            }
            catch (Exception ex)
            {
                throw new Exception($"Mercadologico/Get: {ex.Message}");
            }
        }

        /// <summary>
        /// Overloaded by parameter list: this version takes only a status and returns hierarchy
        /// DTOs, while the next adds a level and returns flat output DTOs.
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<MercadologicoHierarquiaDTO>>> GetAsync(string status)
        {
            try
            {
                // The status string is inserted into the path as given, so a value like "A"
                // requests "{apiVersion}/mercadologicos/A".
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/mercadologicos/{status}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var response = JsonSerializer.Deserialize<ICollection<MercadologicoHierarquiaDTO>>(await httpResponse.Content.ReadAsStringAsync(),
                                                                                                    new JsonSerializerOptions()
                                                                                                    {
                                                                                                        PropertyNameCaseInsensitive = true,
                                                                                                    });

                    return new ApiResponseDTO<ICollection<MercadologicoHierarquiaDTO>>()
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = response
                    };
                }
                else
                {
                    return new ApiResponseDTO<ICollection<MercadologicoHierarquiaDTO>>()
                    {
                        IsSuccess = false,
                        StatusCode = httpResponse.StatusCode,
                        Message = (httpResponse.StatusCode == HttpStatusCode.NoContent ? "Mercadológico(s) não localizado(s)!" : await httpResponse.Content.ReadAsStringAsync())
                    };
                }
            }
            catch (Exception ex)
            {
                throw new Exception($"Mercadologicos/Get: {ex.Message}");
            }
        }
        /// <summary>
        /// Adds the level as a second path segment, e.g. status "A" and nivel 2 give
        /// "{apiVersion}/mercadologicos/A/2"; the result type differs from the status-only
        /// overload.
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<MercadologicoOutputDTO>>> GetAsync(string status, int nivel)
        {
            try
            {
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/mercadologicos/{status}/{nivel}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var response = JsonSerializer.Deserialize<ICollection<MercadologicoOutputDTO>>(await httpResponse.Content.ReadAsStringAsync(),
                                                                                                    new JsonSerializerOptions()
                                                                                                    {
                                                                                                        PropertyNameCaseInsensitive = true,
                                                                                                    });

                    return new ApiResponseDTO<ICollection<MercadologicoOutputDTO>>()
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = response
                    };
                }
                else
                {
                    return new ApiResponseDTO<ICollection<MercadologicoOutputDTO>>()
                    {
                        IsSuccess = false,
                        StatusCode = httpResponse.StatusCode,
                        Message = (httpResponse.StatusCode == HttpStatusCode.NoContent ? "Mercadológico(s) não localizado(s)!" : await httpResponse.Content.ReadAsStringAsync())
                    };
                }
            }
            catch (Exception ex)
            {
                throw new Exception($"Mercadologicos/Get: {ex.Message}");
            }
        }

        /// <summary>
        /// KPI rows for a single level; nivel 3 requests "{apiVersion}/mercadologicos/kpi/3".
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<MercadologicoKpiDTO>>> GetKpiAsync(int nivel)
        {
            try
            {
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/mercadologicos/kpi/{nivel}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var response = JsonSerializer.Deserialize<ICollection<MercadologicoKpiDTO>>(await httpResponse.Content.ReadAsStringAsync(),
                                                                                                new JsonSerializerOptions()
                                                                                                {
                                                                                                    PropertyNameCaseInsensitive = true,
                                                                                                });

                    return new ApiResponseDTO<ICollection<MercadologicoKpiDTO>>()
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = response
                    };
                }
                else
                {
                    return new ApiResponseDTO<ICollection<MercadologicoKpiDTO>>()
                    {
                        IsSuccess = false,
                        StatusCode = httpResponse.StatusCode,
                        Message = (httpResponse.StatusCode == HttpStatusCode.NoContent ? "Mercadológico(s) não localizado(s)!" : await httpResponse.Content.ReadAsStringAsync())
                    };
                }
            }
            catch (Exception ex)
            {
                throw new Exception($"Mercadologicos/Kpi/Get: {ex.Message}");
            }
        }
        /// <summary>
        /// The parameterless KPI overload returns hierarchy-shaped KPI DTOs instead of the flat
        /// per-level rows returned by GetKpiAsync(int).
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<MercadologicoHierarquiaKpiDTO>>> GetKpiAsync()
        {
            try
            {
                // This route writes "Kpi" with a capital K while the per-level route uses
                // lowercase "kpi"; both are sent exactly as written.
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/mercadologicos/Kpi");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var response = JsonSerializer.Deserialize<ICollection<MercadologicoHierarquiaKpiDTO>>(await httpResponse.Content.ReadAsStringAsync(),
                                                                                                    new JsonSerializerOptions()
                                                                                                    {
                                                                                                        PropertyNameCaseInsensitive = true,
                                                                                                    });

                    return new ApiResponseDTO<ICollection<MercadologicoHierarquiaKpiDTO>>()
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = response
                    };
                }
                else
                {
                    return new ApiResponseDTO<ICollection<MercadologicoHierarquiaKpiDTO>>()
                    {
                        IsSuccess = false,
                        StatusCode = httpResponse.StatusCode,
                        Message = (httpResponse.StatusCode == HttpStatusCode.NoContent ? "Mercadológico(s) não localizado(s)!" : await httpResponse.Content.ReadAsStringAsync())
                    };
                }
            }
            catch (Exception ex)
            {
                throw new Exception($"Mercadologicos/Kpi/Get: {ex.Message}");
            }
        }

        /// <summary>
        /// Sends the whole collection in one POST, so the server accepts or rejects it as a single
        /// request, and this method reports one flag for the whole batch.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> PostAsync(ICollection<Mercadologico> mercadologicos)
        {
            try
            {
                var httpResponse = await _httpClient.PostAsJsonAsync($"{apiVersion}/mercadologicos", mercadologicos);
                // The body is read on every status, so on success Message holds whatever the
                // server returned and on failure it holds the error text.
                string httpContent = await httpResponse.Content.ReadAsStringAsync();

                return new ApiResponseDTO<bool>()
                {
                    IsSuccess = httpResponse.IsSuccessStatusCode,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpContent,
                    Value = httpResponse.IsSuccessStatusCode
                };
            }
            catch (Exception ex)
            {
                throw new Exception($"Mercadologicos/Post: {ex.Message}");
            }
        }

        /// <summary>
        /// Updates one item's status through route segments only; the id and status both travel in
        /// the URL, e.g. id 7 and "I" give "{apiVersion}/mercadologico/atualizar/7/I".
        /// </summary>
        public async Task<ApiResponseDTO<bool>> PutAsync(int id, string status)
        {
            try
            {
                // PutAsJsonAsync serializes string.Empty as the JSON string "" and sends it as the
                // body, so the request still carries a JSON content type even though the data is
                // in the path.
                var httpResponse = await _httpClient.PutAsJsonAsync($"{apiVersion}/mercadologico/atualizar/{id}/{status}", string.Empty);
                string httpContent = await httpResponse.Content.ReadAsStringAsync();

                return new ApiResponseDTO<bool>()
                {
                    IsSuccess = httpResponse.IsSuccessStatusCode,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpContent,
                    Value = httpResponse.IsSuccessStatusCode
                };
            }
            catch (Exception ex)
            {
                throw new Exception($"Mercadologico/Put: {ex.Message}");
            }
        }

        /// <summary>
        /// Despite its name, this method sends the collection with POST to the "atualizar/kpi"
        /// route, so that route on the server must accept POST.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> PutKpiAsync(ICollection<Mercadologico> mercadologicos)
        {
            try
            {
                var httpResponse = await _httpClient.PostAsJsonAsync($"{apiVersion}/mercadologicos/atualizar/kpi", mercadologicos);
                // As in the other write methods, the raw response text is kept as Message
                // regardless of status, and no JSON parsing takes place.
                string httpContent = await httpResponse.Content.ReadAsStringAsync();

                return new ApiResponseDTO<bool>()
                {
                    IsSuccess = httpResponse.IsSuccessStatusCode,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpContent,
                    Value = httpResponse.IsSuccessStatusCode
                };
            }
            catch (Exception ex)
            {
                // The prefix "Mercadologicos/Put:" is what callers see for failures of this call,
                // even though the request itself is sent as a POST.
                throw new Exception($"Mercadologicos/Put: {ex.Message}");
            }
        }

    }
}
