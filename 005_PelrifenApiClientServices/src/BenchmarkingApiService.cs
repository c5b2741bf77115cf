/*
 * Performs create, read, update and delete calls for benchmarking records against the versioned
 * API through the inherited HttpClient, turning each reply into an ApiResponseDTO. Reads succeed
 * only on 200, when the body is parsed case-insensitively into a Benchmarking entity or a
 * collection of BenchmarkingOutputDTO. A 204 reply gets a fixed not-found message instead of the
 * body. Writes and deletes take success straight from the status code, and every exception is
 * rethrown as a plain Exception tagged with the operation.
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
    public class BenchmarkingApiService : ApiServiceBase, IBenchmarkingApiService
    {
        public BenchmarkingApiService(HttpClient httpClient) : base(httpClient)
        {

        }

        public async Task<ApiResponseDTO<bool>> DeleteAsync(int id)
        {
            try
            {
                // On a 204 reply the body is not read and the fixed not-found text is used
                // instead. A 204 still counts as success here, so the result is IsSuccess true,
                // Value true, with that message.
                var httpResponse = await _httpClient.DeleteAsync($"{apiVersion}/benchmarking/{id}");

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
                throw new Exception($"Benchmarking/Delete: {ex.Message}");
            }
        }

        public async Task<ApiResponseDTO<Benchmarking>> GetAsync(int id)
        {
            try
            {
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/benchmarking/{id}");

                // Only 200 is parsed. A 204, though a success status, goes to the failure result
                // below with IsSuccess false.
                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    var response = await httpResponse.Content.ReadAsStringAsync();

                    var item = JsonSerializer.Deserialize<Benchmarking>(response, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                    return new ApiResponseDTO<Benchmarking>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = item
                    };
                }

                // Reached for 204 and for every non-success status. For a 404 or 500 the raw body
                // becomes Message, and Value is left null.
                return new ApiResponseDTO<Benchmarking>
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Benchmarking não localizado!" : await httpResponse.Content.ReadAsStringAsync()
                };
            }
            catch (Exception ex)
            {
                throw new Exception($"Benchmarking/Get: {ex.Message}");
            }
        }

        public async Task<ApiResponseDTO<ICollection<BenchmarkingOutputDTO>>> GetAsync(string status)
        {
            try
            {
                // The status text fills the same path position that the id fills in GetAsync(int
                // id).
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/benchmarking/{status}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    var response = await httpResponse.Content.ReadAsStringAsync();

                    // A JSON array such as [] gives an empty collection with IsSuccess true, while
                    // a literal null body gives a null Value.
                    var item = JsonSerializer.Deserialize<ICollection<BenchmarkingOutputDTO>>(response, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                    return new ApiResponseDTO<ICollection<BenchmarkingOutputDTO>>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = item
                    };
                }

                return new ApiResponseDTO<ICollection<BenchmarkingOutputDTO>>
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Benchmarking não localizado!" : await httpResponse.Content.ReadAsStringAsync()
                };
            }
            catch (Exception ex)
            {
                throw new Exception($"Benchmarking/Get: {ex.Message}");
            }
        }

        public async Task<ApiResponseDTO<bool>> PostAsync(Benchmarking benchmarking)
        {
            try
            {
                // PostAsJsonAsync sends the entity with web serializer defaults, which produce
                // camel-case names.
                var httpResponse = await _httpClient.PostAsJsonAsync($"{apiVersion}/benchmarking", benchmarking);

                var response = await httpResponse.Content.ReadAsStringAsync();

                // Value duplicates IsSuccess, and Message holds the body for both outcomes.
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
                throw new Exception($"Benchmarking/Post: {ex.Message}");
            }
        }

        public async Task<ApiResponseDTO<bool>> PutAsync(Benchmarking benchmarking)
        {
            try
            {
                // Same JSON body and route as the POST, sent with the PUT method.
                var httpResponse = await _httpClient.PutAsJsonAsync($"{apiVersion}/benchmarking", benchmarking);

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
                // The tag in the message lets callers tell which operation failed, since every
                // method here throws the same plain Exception type.
                throw new Exception($"Benchmarking/Put: {ex.Message}");
            }
        }
    }
}
