/*
 * Sends create, read, update and delete calls for Gatilho records and turns each HTTP outcome into
 * an ApiResponseDTO. The two reads deserialize the body only on a 200 response. Delete, post and
 * put instead take success from IsSuccessStatusCode and copy it into Value, so any 2xx counts.
 * Failure statuses come back as data, carrying the status code and either the response body or a
 * fixed 204 message. Thrown errors are rewrapped with a route label. Only the inherited HttpClient
 * is shared, and no call depends on another having run first.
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
    public class GatilhoApiService : ApiServiceBase, IGatilhoApiService
    {
        public GatilhoApiService(HttpClient httpClient) : base(httpClient)
        {}

        /// <summary>
        /// IsSuccess and Value both come from IsSuccessStatusCode. A 204 is therefore reported as
        /// success yet still carries the fixed not-located message. A 404 returns false with the
        /// response body as Message.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> DeleteAsync(int id)
        {
            try
            {
                var httpResponse = await _httpClient.DeleteAsync($"{apiVersion}/gatilho/{id}");

                return new ApiResponseDTO<bool>
                {
                    IsSuccess = (httpResponse.IsSuccessStatusCode),
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == System.Net.HttpStatusCode.NoContent ? "Gatilho não localizado!" : await httpResponse.Content.ReadAsStringAsync(),
                    Value = httpResponse.IsSuccessStatusCode
                };
            }
            catch (Exception ex)
            {
                throw new Exception($"Gatilho/Delete: {ex.Message}");
            }
        }

        /// <summary>
        /// Only a 200 response is deserialized, case-insensitively, into Value; the id is placed in
        /// the path as "{apiVersion}/gatilho/{id}".
        /// </summary>
        public async Task<ApiResponseDTO<Gatilho>> GetAsync(int id)
        {
            try
            {
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/gatilho/{id}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var jsonContent = await httpResponse.Content.ReadAsStringAsync();

                    var gatilho = JsonSerializer.Deserialize<Gatilho>(jsonContent, new JsonSerializerOptions {PropertyNameCaseInsensitive = true});

                    return new ApiResponseDTO<Gatilho>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,  
                        Value = gatilho
                    };
                }
                else
                {
                    // Reached by 204 and every other non-200 status, including other 2xx codes;
                    // Value stays unset here.
                    return new ApiResponseDTO<Gatilho>
                    {
                        IsSuccess = false,
                        StatusCode = httpResponse.StatusCode, 
                        Message = httpResponse.StatusCode == System.Net.HttpStatusCode.NoContent ? "Gatilho não localizado!" : await httpResponse.Content.ReadAsStringAsync()
                    };
                }
            }
            catch (Exception ex)
            {
                throw new Exception($"Gatilho/Get: {ex.Message}");
            }
        }

        /// <summary>
        /// The status string is concatenated into the path without escaping. GetAsync("X") requests
        /// "{apiVersion}/gatilhos/X", and a value containing '/' or '?' changes the route.
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<GatilhoOutputDTO>>> GetAsync(string status)
        {
            try
            {
                var httpResponse = await _httpClient.GetAsync(apiVersion + "/gatilhos/" + status);

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var jsonContent = await httpResponse.Content.ReadAsStringAsync();

                    // An empty JSON array yields an empty collection with IsSuccess true, which
                    // differs from a 204 that returns no Value at all.
                    var gatilhos = JsonSerializer.Deserialize<ICollection<GatilhoOutputDTO>>(jsonContent, new JsonSerializerOptions { PropertyNameCaseInsensitive = true});

                    return new ApiResponseDTO<ICollection<GatilhoOutputDTO>>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,  
                        Value = gatilhos
                    };
                }
                else
                {
                    return new ApiResponseDTO<ICollection<GatilhoOutputDTO>>
                    {
                        IsSuccess = false,
                        StatusCode = httpResponse.StatusCode, 
                        Message = httpResponse.StatusCode == System.Net.HttpStatusCode.NoContent ? "Gatilho(s) não localizado(s)!" : await httpResponse.Content.ReadAsStringAsync()
                    };
                }
            }
            catch (Exception ex)
            {
                // This overload uses the same "Gatilho/Get" label as the id lookup, so the message
                // text alone does not show which lookup failed.
                throw new Exception($"Gatilho/Get: {ex.Message}");
            }
        }
        /// <summary>
        /// The entity is serialized as JSON to "{apiVersion}/gatilho". The response body is read on
        /// every status and returned as Message, so callers see server text on both success and
        /// failure.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> PostAsync(Gatilho gatilho)
        {
            try
            {
                var httpResponse = await _httpClient.PostAsJsonAsync($"{apiVersion}/gatilho", gatilho);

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
                throw new Exception($"Gatilho/Post: {ex.Message}");
            }
        }

        /// <summary>
        /// Mirrors PostAsync on the same route but sends PUT. Value only repeats IsSuccess and
        /// carries no data from the server.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> PutAsync(Gatilho gatilho)
        {
            try
            {
                var httpResponse = await _httpClient.PutAsJsonAsync($"{apiVersion}/gatilho", gatilho);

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
                throw new Exception($"Gatilho/Put: {ex.Message}");
            }
        }
    }
}
