/*
 * Performs create, read, update and delete calls for consultoria records against the versioned API
 * through the inherited HttpClient, returning each reply as an ApiResponseDTO. Single and list
 * reads succeed only on a 200 reply, whose body is parsed case-insensitively into a Consultoria or
 * a collection of ConsultoriaOutputDTO. A 204 reply is turned into a fixed not-found message
 * instead of the body. Post, put and delete report success from the status code and keep the body
 * as Message. Exceptions are rethrown as plain Exceptions whose message starts with an operation
 * tag.
 */
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Net.Http.Json;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Interfaces.ApiServices;

namespace Pelrifen.Api.Client.Services
{
    public class ConsultoriaApiService : ApiServiceBase, IConsultoriaApiService
    {
        public ConsultoriaApiService(HttpClient httpClient) : base(httpClient)
        {

        }

        public async Task<ApiResponseDTO<bool>> DeleteAsync(int id)
        {
            try
            {
                // When the reply is 204 the body is skipped and the fixed not-found text becomes
                // Message. IsSuccess and Value are still true, because 204 is a success status.
                var httpResponse = await _httpClient.DeleteAsync($"{apiVersion}/consultoria/{id}");

                return new ApiResponseDTO<bool>
                {
                    IsSuccess = httpResponse.IsSuccessStatusCode,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Registro não localizado!" : await httpResponse.Content.ReadAsStringAsync(),
                    Value = httpResponse.IsSuccessStatusCode
                };
            }
            catch (Exception ex)
            {
                throw new Exception($"Consultoria/Delete: {ex.Message}");
            }
        }

        public async Task<ApiResponseDTO<Consultoria>> GetAsync(int id)
        {
            try
            {
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/consultoria/{id}");

                // IsSuccessStatusCode alone would accept 201 or 204; the extra OK check leaves
                // only 200 to be parsed.
                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    var response = await httpResponse.Content.ReadAsStringAsync();

                    // Case-insensitive matching lets camel-case JSON names fill the entity's
                    // properties. Malformed JSON throws JsonException, which is caught and
                    // rewrapped below.
                    var item = JsonSerializer.Deserialize<Consultoria>(response, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                    return new ApiResponseDTO<Consultoria>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = item
                    };
                }

                // Covers 204 and all non-success codes. Only 204 gets the fixed text; any other
                // status passes the server body through, and Value stays null.
                return new ApiResponseDTO<Consultoria>
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Consultoria não localizada!" : await httpResponse.Content.ReadAsStringAsync()
                };
            }
            catch (Exception ex)
            {
                throw new Exception($"Consultoria/Get: {ex.Message}");
            }
        }

        public async Task<ApiResponseDTO<ICollection<ConsultoriaOutputDTO>>> GetAsync(string status)
        {
            try
            {
                // Unlike the other routes in this class, the list call uses the plural
                // consultorias segment, with the status text as the last path segment.
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/consultorias/{status}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    var response = await httpResponse.Content.ReadAsStringAsync();

                    // An empty JSON array yields an empty collection with IsSuccess true, which
                    // callers must tell apart from the 204 failure path.
                    var item = JsonSerializer.Deserialize<ICollection<ConsultoriaOutputDTO>>(response, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                    return new ApiResponseDTO<ICollection<ConsultoriaOutputDTO>>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = item
                    };
                }

                return new ApiResponseDTO<ICollection<ConsultoriaOutputDTO>>
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Consultorias não localizadas!" : await httpResponse.Content.ReadAsStringAsync()
                };
            }
            catch (Exception ex)
            {
                throw new Exception($"Consultorias/Get: {ex.Message}");
            }
        }

        public async Task<ApiResponseDTO<bool>> PostAsync(Consultoria consultoria)
        {
            try
            {
                // PostAsJsonAsync serializes the entity with web defaults, so property names go
                // out in camel case.
                var httpResponse = await _httpClient.PostAsJsonAsync($"{apiVersion}/consultoria", consultoria);

                var response = await httpResponse.Content.ReadAsStringAsync();

                // Value is just a copy of IsSuccess, and Message keeps the body on both success
                // and failure.
                return new ApiResponseDTO<bool>()
                {
                    IsSuccess = httpResponse.IsSuccessStatusCode,
                    StatusCode = httpResponse.StatusCode,
                    Message = response,
                    Value = httpResponse.IsSuccessStatusCode
                };
            }
            catch (Exception ex)
            {
                throw new Exception($"Consultoria/Post: {ex.Message}");
            }
        }

        public async Task<ApiResponseDTO<bool>> PutAsync(Consultoria consultoria)
        {
            try
            {
                // Same body and route as the POST, but sent with the PUT method.
                var httpResponse = await _httpClient.PutAsJsonAsync($"{apiVersion}/consultoria", consultoria);

                var response = await httpResponse.Content.ReadAsStringAsync();

                return new ApiResponseDTO<bool>()
                {
                    IsSuccess = httpResponse.IsSuccessStatusCode,
                    StatusCode = httpResponse.StatusCode,
                    Message = response,
                    Value = httpResponse.IsSuccessStatusCode
                };
            }
            catch (Exception ex)
            {
                // Only the message text of the caught exception survives in the rethrown one,
                // prefixed with the operation tag.
                throw new Exception($"Consultoria/Put: {ex.Message}");
            }
        }
    }
}
