/*
 * Client for the consultoria resource of the remote API, following the same pattern as the
 * benchmarking client: delete, fetch one by id, list by status, create and update. Routes are
 * built from the shared apiVersion prefix and sent through the inherited HttpClient, and each
 * reply becomes an ApiResponseDTO with its status code. Single and list fetches deserialize only a
 * 200 body and map 204 to fixed not-found texts. Writes count any 2xx as success and return the
 * body as Message. Failures surface as a plain Exception carrying a route label and the original
 * message.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Infrastructure.Services.ApiClient.Interface;
using System.Net.Http.Json;
using System.Text.Json;

namespace Infrastructure.Services.ApiClient;

public class ConsultoriaApiService : ApiServiceBase , IConsultoriaApiService
{
    public ConsultoriaApiService(HttpClient httpClient) : base(httpClient)
    {
        
    }

    public async Task<ApiResponseDTO<bool>> DeleteAsync(int id)
    {
        try
        {
            // As in the benchmarking delete, a 204 gives IsSuccess true alongside the not-found
            // text, because 204 falls in the 2xx range.
            HttpResponseMessage httpResponse = await _httpClient.DeleteAsync($"{apiVersion}/consultoria/{id}");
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
            throw new Exception($"Consultoria/Delete: {ex.Message}");
        }
    }

    public async Task<ApiResponseDTO<Consultoria>> GetAsync(int id)
    {
        try
        {
            // An id of 5 requests v5/consultoria/5. A literal null body deserializes to a null
            // Value while IsSuccess stays true.
            HttpResponseMessage httpResponse = await _httpClient.GetAsync($"{apiVersion}/consultoria/{id}");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
            {

                Consultoria consultoria = JsonSerializer.Deserialize<Consultoria>
               (await httpResponse.Content.ReadAsStringAsync(),
               new JsonSerializerOptions
               {
                   PropertyNameCaseInsensitive = true
               });
                return new ApiResponseDTO<Consultoria>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = consultoria,
                };

            }
            // Every non-200 reply lands here: 204 gets the fixed message, and any other code gets
            // the raw body.
            return new ApiResponseDTO<Consultoria>
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == System.Net.HttpStatusCode.NoContent ? "Consultoria não localizada!" : await httpResponse.Content.ReadAsStringAsync()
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
            // The list uses the plural consultorias route, so unlike the benchmarking client it
            // cannot collide with the by-id path. The status goes in unescaped and must be a
            // single path segment.
            HttpResponseMessage httpResponse = await _httpClient.GetAsync($"{apiVersion}/consultorias/{status}");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
            {

                // Case-insensitive matching maps camelCase item properties. An empty or malformed
                // body throws JsonException, which is rethrown with the Consultorias/Get label.
                ICollection<ConsultoriaOutputDTO> consultoria = JsonSerializer.Deserialize<ICollection<ConsultoriaOutputDTO>>
              (await httpResponse.Content.ReadAsStringAsync(),
              new JsonSerializerOptions
              {
                  PropertyNameCaseInsensitive = true
              });
                return new ApiResponseDTO<ICollection<ConsultoriaOutputDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = consultoria,
                };

            }
            return new ApiResponseDTO<ICollection<ConsultoriaOutputDTO>>
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == System.Net.HttpStatusCode.NoContent ? "Consultorias não localizadas!" : await httpResponse.Content.ReadAsStringAsync()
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
            // Post creates and Put updates, both on the same singular route with the entity
            // serialized by web defaults. Neither reads back an entity; they return only the body
            // text.
            var httpResponse = await _httpClient.PostAsJsonAsync(apiVersion + "/consultoria", consultoria);  

            var message = await httpResponse.Content.ReadAsStringAsync();
            return new ApiResponseDTO<bool>
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = message,
                Value= httpResponse.IsSuccessStatusCode,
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
            var httpResponse = await _httpClient.PutAsJsonAsync(apiVersion +"/consultoria", consultoria);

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
            throw new Exception($"Consultoria/Put: {ex.Message}");
        }
    }
}
