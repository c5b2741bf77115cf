/*
 * Sends HTTP calls for GrupoUsuario records: delete, get by id, a list filtered by status, create
 * and update. Each outcome comes back as an ApiResponseDTO. Reads deserialize only on a 200
 * response and report every other status through StatusCode and Message. A 204 gets a fixed text
 * and other statuses get the response body. Delete, post and put set IsSuccess and Value from
 * IsSuccessStatusCode. Exceptions from the client or the JSON parser are rewrapped with a route
 * label. No state is kept between calls beyond the inherited HttpClient.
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
    public class GrupoUsuarioApiService : ApiServiceBase, IGrupoUsuarioApiService
    {
        public GrupoUsuarioApiService(HttpClient httpClient) : base(httpClient)
        {}

        /// <summary>
        /// Because IsSuccess follows IsSuccessStatusCode, a 204 is reported as a successful delete
        /// while Message carries the fixed not-located text. A 404 is reported as false with the
        /// body as Message.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> DeleteAsync(int id)
        {
            try
            {
                var httpResponse = await _httpClient.DeleteAsync($"{apiVersion}/grupousuario/{id}");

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
                throw new Exception($"GrupoUsuario/Delete: {ex.Message}");
            }
        }

        /// <summary>
        /// Requests "{apiVersion}/grupousuario/{id}" and, on a 200 only, deserializes the body
        /// case-insensitively into a GrupoUsuario.
        /// </summary>
        public async Task<ApiResponseDTO<GrupoUsuario>> GetAsync(int id)
        {
            try
            {
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/grupousuario/{id}");

                // Other 2xx codes such as 204 fail the OK check and go to the else branch with
                // IsSuccess false.
                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var jsonContent = await httpResponse.Content.ReadAsStringAsync();

                    var grupoConta = JsonSerializer.Deserialize<GrupoUsuario>(jsonContent, new JsonSerializerOptions {PropertyNameCaseInsensitive = true});

                    return new ApiResponseDTO<GrupoUsuario>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,  
                        Value = grupoConta
                    };
                }
                else
                {
                    return new ApiResponseDTO<GrupoUsuario>
                    {
                        IsSuccess = false,
                        StatusCode = httpResponse.StatusCode, 
                        Message = httpResponse.StatusCode == System.Net.HttpStatusCode.NoContent ? "Grupo não localizado!" : await httpResponse.Content.ReadAsStringAsync()
                    };
                }
            }
            catch (Exception ex)
            {
                throw new Exception($"GrupoUsuario/Get: {ex.Message}");
            }
        }

        /// <summary>
        /// status is concatenated into the path unescaped, so GetAsync("X") requests
        /// "{apiVersion}/gruposusuarios/X"; a '/' inside status adds a path segment.
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<GrupoUsuarioOutputDTO>>> GetAsync(string status)
        {
            try
            {
                var httpResponse = await _httpClient.GetAsync(apiVersion + "/gruposusuarios/" + status);

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var jsonContent = await httpResponse.Content.ReadAsStringAsync();

                    // An empty JSON array gives an empty collection with IsSuccess true. Malformed
                    // JSON throws a JsonException, which the catch below rewraps.
                    var grupoContas = JsonSerializer.Deserialize<ICollection<GrupoUsuarioOutputDTO>>(jsonContent, new JsonSerializerOptions { PropertyNameCaseInsensitive = true});

                    return new ApiResponseDTO<ICollection<GrupoUsuarioOutputDTO>>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,  
                        Value = grupoContas
                    };
                }
                else
                {
                    return new ApiResponseDTO<ICollection<GrupoUsuarioOutputDTO>>
                    {
                        IsSuccess = false,
                        StatusCode = httpResponse.StatusCode, 
                        Message = httpResponse.StatusCode == System.Net.HttpStatusCode.NoContent ? "Grupos não localizados!" : await httpResponse.Content.ReadAsStringAsync()
                    };
                }
            }
            catch (Exception ex)
            {
                throw new Exception($"GrupoUsuarios/GetAsync: {ex.Message}");
            }
        }

        /// <summary>
        /// Posts to "{apiVersion}/gruposusuario", a different path from the one PutAsync uses. The
        /// response body is returned as Message on every status.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> PostAsync(GrupoUsuario grupoUsuario)
        {
            try
            {
                var httpResponse = await _httpClient.PostAsJsonAsync($"{apiVersion}/gruposusuario", grupoUsuario);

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
        /// Sends the entity as JSON by PUT to "{apiVersion}/grupousuario". Value only mirrors
        /// IsSuccess.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> PutAsync(GrupoUsuario grupoUsuario)
        {
            try
            {
                var httpResponse = await _httpClient.PutAsJsonAsync($"{apiVersion}/grupousuario", grupoUsuario);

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
                // Keeps only the label and inner message; callers receive a plain Exception.
                throw new Exception($"GrupoUsuario/Put: {ex.Message}");
            }
        }
    }
}
