/*
 * Covers the HTTP calls for GrupoConta records: delete, get by id, two filtered list queries,
 * single and batch create, update, and a reordering call scoped to a layout. Reads deserialize
 * only on a 200 response. A 204 yields a fixed message, and any other status yields the response
 * body as Message. Write calls take success from IsSuccessStatusCode, copy it into Value, and
 * always return the body text as Message. Every network or JSON exception is rethrown as a plain
 * Exception prefixed with a route label. The class keeps no state beyond the inherited HttpClient
 * and apiVersion, so calls are independent of each other.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Infrastructure.Services.ApiClient.Interface;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;

namespace Infrastructure.Services.ApiClient
{
    public class GrupoContaApiService : ApiServiceBase, IGrupoContaApiService
    {
        public GrupoContaApiService(HttpClient httpClient) : base(httpClient)
        {}

        /// <summary>
        /// IsSuccess and Value both mirror IsSuccessStatusCode, so a 204 counts as success while
        /// Message still holds the fixed not-located text. A 404 returns false with the server body
        /// as Message.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> DeleteAsync(int id)
        {
            try
            {
                var httpResponse = await _httpClient.DeleteAsync($"{apiVersion}/grupoconta/{id}");

                return new ApiResponseDTO<bool>
                {
                    IsSuccess = (httpResponse.IsSuccessStatusCode),
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == System.Net.HttpStatusCode.NoContent ? "Grupo não localizado!" : await httpResponse.Content.ReadAsStringAsync(),
                    Value = httpResponse.IsSuccessStatusCode
                };
            }
            catch (Exception ex)
            {
                throw new Exception($"GrupoConta/Delete: {ex.Message}");
            }
        }

        /// <summary>
        /// Requests "{apiVersion}/grupoconta/{id}" and deserializes one GrupoConta
        /// case-insensitively when the status is 200.
        /// </summary>
        public async Task<ApiResponseDTO<GrupoConta>> GetAsync(int id)
        {
            try
            {
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/grupoconta/{id}");

                // A 200 is the only status that yields a deserialized value; other 2xx codes fall
                // to the else branch with IsSuccess false.
                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var jsonContent = await httpResponse.Content.ReadAsStringAsync();

                    var grupoConta = JsonSerializer.Deserialize<GrupoConta>(jsonContent, new JsonSerializerOptions {PropertyNameCaseInsensitive = true});

                    return new ApiResponseDTO<GrupoConta>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,  
                        Value = grupoConta
                    };
                }
                else
                {
                    return new ApiResponseDTO<GrupoConta>
                    {
                        IsSuccess = false,
                        StatusCode = httpResponse.StatusCode, 
                        Message = httpResponse.StatusCode == System.Net.HttpStatusCode.NoContent ? "Grupo não localizado!" : await httpResponse.Content.ReadAsStringAsync()
                    };
                }
            }
            catch (Exception ex)
            {
                throw new Exception($"GrupoConta/Get: {ex.Message}");
            }
        }

        /// <summary>
        /// status and layout become two path segments, so GetAsync("A", "B") requests
        /// "{apiVersion}/gruposcontas/A/B". Items are read as GrupoContaOutputDTO.
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<GrupoContaOutputDTO>>> GetAsync(string status, string layout)
        {
            try
            {
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/gruposcontas/{status}/{layout}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var jsonContent = await httpResponse.Content.ReadAsStringAsync();

                    var grupoContas = JsonSerializer.Deserialize<ICollection<GrupoContaOutputDTO>>(jsonContent, new JsonSerializerOptions {PropertyNameCaseInsensitive = true});

                    return new ApiResponseDTO<ICollection<GrupoContaOutputDTO>>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,  
                        Value = grupoContas
                    };
                }
                else
                {
                    // A 204 returns the fixed message with no Value. Any other non-200 status
                    // passes the server body through as Message.
                    return new ApiResponseDTO<ICollection<GrupoContaOutputDTO>>
                    {
                        IsSuccess = false,
                        StatusCode = httpResponse.StatusCode, 
                        Message = httpResponse.StatusCode == System.Net.HttpStatusCode.NoContent ? "Grupos não localizados!" : await httpResponse.Content.ReadAsStringAsync()
                    };
                }
            }
            catch (Exception ex)
            {
                throw new Exception($"GrupoContas/GetAsync: {ex.Message}");
            }
        }

        /// <summary>
        /// Adding tipo switches to the "lista" route and a different item type. GetAsync("A", "B",
        /// "C") requests "{apiVersion}/gruposcontas/lista/A/B/C" and deserializes
        /// GrupoContaListaOutputDTO items.
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<GrupoContaListaOutputDTO>>> GetAsync(string status, string layout, string tipo)
        {
            try
            {
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/gruposcontas/lista/{status}/{layout}/{tipo}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var jsonContent = await httpResponse.Content.ReadAsStringAsync();

                    // A JSON array with zero items gives an empty collection with IsSuccess true.
                    // A literal null body gives a null Value, also with IsSuccess true.
                    var grupoContas = JsonSerializer.Deserialize<ICollection<GrupoContaListaOutputDTO>>(jsonContent, new JsonSerializerOptions {PropertyNameCaseInsensitive = true});

                    return new ApiResponseDTO<ICollection<GrupoContaListaOutputDTO>>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,  
                        Value = grupoContas
                    };
                }
                else
                {
                    return new ApiResponseDTO<ICollection<GrupoContaListaOutputDTO>>
                    {
                        IsSuccess = false,
                        StatusCode = httpResponse.StatusCode, 
                        Message = httpResponse.StatusCode == System.Net.HttpStatusCode.NoContent ? "Lista de Grupos não localizada!" : await httpResponse.Content.ReadAsStringAsync()
                    };
                }
            }
            catch (Exception ex)
            {
                throw new Exception($"GrupoContas/Lista/GetAsync: {ex.Message}");
            }
        }
        /// <summary>
        /// Posts a single entity as JSON to "{apiVersion}/grupoconta". The body is read whatever
        /// the status and returned as Message alongside the success flag.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> PostAsync(GrupoConta grupoConta)
        {
            try
            {
                var httpResponse = await _httpClient.PostAsJsonAsync($"{apiVersion}/grupoconta", grupoConta);

               string? jsonContent = await httpResponse.Content.ReadAsStringAsync();

               return new ApiResponseDTO<bool>
               {
                   IsSuccess = httpResponse.IsSuccessStatusCode,
                   StatusCode = httpResponse.StatusCode,
                   Message = jsonContent,
                   Value = httpResponse.IsSuccessStatusCode
               };
            }
            catch (Exception ex)
            {
                throw new Exception($"GrupoConta/Post: {ex.Message}");
            }
        }

        /// <summary>
        /// The collection overload posts the whole list in one request to the plural "grupocontas"
        /// route. The batch gets one status, not one per item, and an empty collection is still
        /// sent as an empty JSON array.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> PostAsync(ICollection<GrupoConta> grupoContas)
        {
            try
            {
                var httpResponse = await _httpClient.PostAsJsonAsync($"{apiVersion}/grupocontas", grupoContas);

               string? jsonContent = await httpResponse.Content.ReadAsStringAsync();

               return new ApiResponseDTO<bool>
               {
                   IsSuccess = httpResponse.IsSuccessStatusCode,
                   StatusCode = httpResponse.StatusCode,
                   Message = jsonContent,
                   Value = httpResponse.IsSuccessStatusCode
               };
            }
            catch (Exception ex)
            {
                throw new Exception($"GrupoContas/Post: {ex.Message}");
            }
        }

        /// <summary>
        /// Sends PUT to the same "{apiVersion}/grupoconta" route that single-item PostAsync uses.
        /// Value repeats IsSuccess and holds no server data.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> PutAsync(GrupoConta grupoConta)
        {
            try
            {
                var httpResponse = await _httpClient.PutAsJsonAsync($"{apiVersion}/grupoconta", grupoConta);

               string? jsonContent = await httpResponse.Content.ReadAsStringAsync();

               return new ApiResponseDTO<bool>
               {
                   IsSuccess = httpResponse.IsSuccessStatusCode,
                   StatusCode = httpResponse.StatusCode,
                   Message = jsonContent,
                   Value = httpResponse.IsSuccessStatusCode
               };
            }
            catch (Exception ex)
            {
                throw new Exception($"GrupoConta/Put: {ex.Message}");
            }
        }

        /// <summary>
        /// Sends the ordering entries in one PUT to "{apiVersion}/grupoconta/classificar/{layout}",
        /// with layout in the path and the list as the JSON body.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> PutClassificarAsync(ICollection<GrupoContaOrdemDTO> grupoContasOrdem, string layout)
        {
            try
            {
                var httpResponse = await _httpClient.PutAsJsonAsync($"{apiVersion}/grupoconta/classificar/{layout}", grupoContasOrdem);

               string? jsonContent = await httpResponse.Content.ReadAsStringAsync();

               return new ApiResponseDTO<bool>
               {
                   IsSuccess = httpResponse.IsSuccessStatusCode,
                   StatusCode = httpResponse.StatusCode,
                   Message = jsonContent,
                   Value = httpResponse.IsSuccessStatusCode
               };
            }
            catch (Exception ex)
            {
                // As in every catch here, the rethrown exception keeps only this label and the
                // inner message, not the original exception object.
                throw new Exception($"GrupoConta/PutClassificar: {ex.Message}");
            }
        }
    }
}
