/*
 * Client for the benchmarking resource of the remote API, with delete, fetch by id, list by
 * status, create and update. Each call prefixes the route with apiVersion and goes through the
 * HttpClient inherited from ApiServiceBase, and each result comes back in an ApiResponseDTO
 * carrying the HTTP status. Fetches deserialize only a 200 body, map 204 to a fixed not-found
 * message and otherwise return the raw body. Writes treat any 2xx as success. Exceptions are
 * rethrown as a plain Exception tagged with a route label.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Infrastructure.Services.ApiClient.Interface;
using System.Net.Http.Json;
using System.Text.Json;

namespace Infrastructure.Services.ApiClient;

public class BenchmarkingApiService : ApiServiceBase , IBenchmarkingApiService
{
    public BenchmarkingApiService(HttpClient httpClient) : base(httpClient)
    {
        
    }

    public async Task<ApiResponseDTO<bool>> DeleteAsync(int id)
    {
        try
        {
            // A 204 reply is a success status, so IsSuccess and Value are true while Message holds
            // the not-found text. Any other reply carries its body as Message.
            HttpResponseMessage httpResponse = await _httpClient.DeleteAsync($"{apiVersion}/benchmarking/{id}");
            return new ApiResponseDTO<bool>
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == System.Net.HttpStatusCode.NoContent ? "Registro não localizado!" : await httpResponse.Content.ReadAsStringAsync(),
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
            // An id of 42 requests v5/benchmarking/42, the same path shape the status overload
            // uses. GetAsync("42") and GetAsync(42) therefore hit the same URL, and only the
            // server tells them apart.
            HttpResponseMessage httpResponse = await _httpClient.GetAsync($"{apiVersion}/benchmarking/{id}");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
            {

                Benchmarking benchmarking = JsonSerializer.Deserialize<Benchmarking>
               (await httpResponse.Content.ReadAsStringAsync(),
               new JsonSerializerOptions
               {
                   PropertyNameCaseInsensitive = true
               });
                return new ApiResponseDTO<Benchmarking>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = benchmarking,
                };

            }
            // A 204 reply passes IsSuccessStatusCode but fails the OK test, so it lands here with
            // the fixed message and IsSuccess false. DeleteAsync, by contrast, reports 204 as
            // success.
            return new ApiResponseDTO<Benchmarking>
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == System.Net.HttpStatusCode.NoContent ? "Benchmarking não localizado!" : await httpResponse.Content.ReadAsStringAsync()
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
            // The status is interpolated without escaping, so it must be a single path segment; a
            // value containing a slash or question mark changes the route.
            HttpResponseMessage httpResponse = await _httpClient.GetAsync($"{apiVersion}/benchmarking/{status}");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
            {

                // A JSON array fills the collection, while a literal null body gives a null Value
                // with IsSuccess true.
                ICollection<BenchmarkingOutputDTO> benchmarking = JsonSerializer.Deserialize<ICollection<BenchmarkingOutputDTO>>
               (await httpResponse.Content.ReadAsStringAsync(),
               new JsonSerializerOptions
               {
                   PropertyNameCaseInsensitive = true
               });
                return new ApiResponseDTO<ICollection<BenchmarkingOutputDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = benchmarking,
                };

            }
            return new ApiResponseDTO<ICollection<BenchmarkingOutputDTO>>
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == System.Net.HttpStatusCode.NoContent ? "Benchmarking não localizado!" : await httpResponse.Content.ReadAsStringAsync()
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
            // Create and update send the same entity to the same route and differ only by HTTP
            // method. Both serialize with web defaults, so property names go out in camelCase.
            var httpResponse = await _httpClient.PostAsJsonAsync(apiVersion + "/benchmarking", benchmarking);

            var message = await httpResponse.Content.ReadAsStringAsync();
            return new ApiResponseDTO<bool>
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = message,
                Value = httpResponse.IsSuccessStatusCode,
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
            var httpResponse = await _httpClient.PutAsJsonAsync(apiVersion + "/benchmarking", benchmarking);

            var message = await httpResponse.Content.ReadAsStringAsync();
            return new ApiResponseDTO<bool>
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = message,
                Value = httpResponse.IsSuccessStatusCode,
            };
        }
        catch (Exception ex)
        {
            throw new Exception($"Benchmarking/Put: {ex.Message}");
        }
    }
}
