/*
 * Client for task boards over HTTP: fetch one board by id, list boards by a status string, list
 * boards from the member endpoint, and create, replace or delete a board. Reads succeed only on
 * 200 and deserialize the body case-insensitively into the entity or a DTO collection. Every other
 * status, 204 included, returns IsSuccess false, with a fixed text for 204 or the body otherwise.
 * Writes return a bool result that mirrors the 2xx check, with the body as Message. Any thrown
 * exception is rewrapped with a route label, keeping only its message.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Infrastructure.Services.ApiClient.Interface;

namespace Infrastructure.Services.ApiClient;

public class QuadroTarefaApiService(HttpClient httpClient) : ApiServiceBase(httpClient), IQuadroTarefaApiService
{
    public async Task<ApiResponseDTO<bool>> DeleteAsync(int id)
    {
        try
        {
            // Uses the client's own DeleteAsync with a relative path, so the route resolves
            // against BaseAddress; no body is sent.
            var httpResponse = await _httpClient.DeleteAsync($"{apiVersion}/quadrotarefa/{id}");

            // A 204 is 2xx, so IsSuccess and Value come out true while Message says the board was
            // not found.
            return new ApiResponseDTO<bool>
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = (httpResponse.StatusCode == HttpStatusCode.NoContent ? "Quadro não localizado!" : await httpResponse.Content.ReadAsStringAsync()),
                Value = httpResponse.IsSuccessStatusCode
            };
        }
        catch (Exception ex)
        {
            throw new Exception("QuadroTarefa/Delete: " + ex.Message);
        }
    }

    public async Task<ApiResponseDTO<QuadroTarefa>> GetAsync(int id)
    {
        try
        {
            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/quadrotarefa/{id}");

            // A 204, or any other non-200 2xx, skips deserialization and lands in the failure
            // result below. Callers therefore see IsSuccess false for an empty board lookup.
            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                var json = await httpResponse.Content.ReadAsStringAsync();
                // Deserialized straight into the entity type rather than a DTO. A JSON null body
                // leaves Value null with IsSuccess true.
                var quadroTarefa = JsonSerializer.Deserialize<QuadroTarefa>(json, new JsonSerializerOptions() { PropertyNameCaseInsensitive = true });
                return new ApiResponseDTO<QuadroTarefa>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = quadroTarefa
                };
            }

            return new ApiResponseDTO<QuadroTarefa>
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = (httpResponse.StatusCode == HttpStatusCode.NoContent ? "Quadro não localizado!" : await httpResponse.Content.ReadAsStringAsync())
            };
        }
        catch (Exception ex)
        {
            throw new Exception("QuadroTarefa/Get: " + ex.Message);
        }
    }

    public async Task<ApiResponseDTO<ICollection<QuadroTarefaOutputDTO>>> GetAsync(string status)
    {
        try
        {
            // status is placed into the path as given, with no escaping applied here. The route
            // uses the plural segment, distinct from the singular one used for a lookup by id.
            var httpResponse = await _httpClient.GetAsync(apiVersion + $"/quadrostarefas/{status}");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                var json = await httpResponse.Content.ReadAsStringAsync();
                // Each element becomes a QuadroTarefaOutputDTO. An empty JSON array gives an empty
                // collection with IsSuccess true, whereas a 204 gives IsSuccess false with no
                // Value.
                var quadros = JsonSerializer.Deserialize<ICollection<QuadroTarefaOutputDTO>>(json, new JsonSerializerOptions() { PropertyNameCaseInsensitive = true });
                return new ApiResponseDTO<ICollection<QuadroTarefaOutputDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = quadros
                };
            }

            return new ApiResponseDTO<ICollection<QuadroTarefaOutputDTO>>
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = (httpResponse.StatusCode == HttpStatusCode.NoContent ? "Quadros não localizados!" : await httpResponse.Content.ReadAsStringAsync())
            };
        }
        catch (Exception ex)
        {
            throw new Exception("QuadrosTarefas/GetAsync: " + ex.Message);
        }
    }

    public async Task<ApiResponseDTO<ICollection<QuadroTarefaMembroDTO>>> GetByMembroAsync()
    {
        try
        {
            // The route carries no id or filter from the caller, so every call sends the same
            // request.
            var httpResponse = await _httpClient.GetAsync(apiVersion + $"/quadrostarefasmembro");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                var json = await httpResponse.Content.ReadAsStringAsync();
                var quadros = JsonSerializer.Deserialize<ICollection<QuadroTarefaMembroDTO>>(json, new JsonSerializerOptions() { PropertyNameCaseInsensitive = true });
                return new ApiResponseDTO<ICollection<QuadroTarefaMembroDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = quadros
                };
            }

            // Same 204 text as the status listing; other non-200 codes carry the server body.
            return new ApiResponseDTO<ICollection<QuadroTarefaMembroDTO>>
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = (httpResponse.StatusCode == HttpStatusCode.NoContent ? "Quadros não localizados!" : await httpResponse.Content.ReadAsStringAsync())
            };
        }
        catch (Exception ex)
        {
            throw new Exception("QuadrosTarefasMembros/GetAsync: " + ex.Message);
        }
    }

    public async Task<ApiResponseDTO<bool>> PostAsync(QuadroTarefa quadroTarefa)
    {
        try
        {
            // The whole entity is serialized as the body. POST and PUT hit the same route and
            // differ only in HTTP method.
            var httpResponse = await _httpClient.PostAsJsonAsync(apiVersion + "/quadrotarefa", quadroTarefa);            
            var ret = await httpResponse.Content.ReadAsStringAsync();

            return new ApiResponseDTO<bool>
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = ret,
                Value = httpResponse.IsSuccessStatusCode
            };
       }
        catch (Exception ex)
        {
            throw new Exception("QuadroTarefa/Post: " + ex.Message);
        }
    }

    public async Task<ApiResponseDTO<bool>> PutAsync(QuadroTarefa quadroTarefa)
    {
        try
        {
            // Replaces a board by sending the full entity; the path carries no id, only the
            // serialized entity.
            var httpResponse = await _httpClient.PutAsJsonAsync(apiVersion + "/quadrotarefa", quadroTarefa);
            var ret = await httpResponse.Content.ReadAsStringAsync();

            return new ApiResponseDTO<bool>
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = ret,
                Value = httpResponse.IsSuccessStatusCode
            };
        }
        catch (Exception ex)
        {
            throw new Exception("QuadroTarefa/Put: " + ex.Message);
        }
    }
}
