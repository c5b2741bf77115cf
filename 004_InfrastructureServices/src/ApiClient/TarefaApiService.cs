/*
 * Wraps the tarefa REST endpoints in typed async methods. Each method sends one HTTP request
 * through the shared _httpClient and turns the reply into an ApiResponseDTO. Read methods
 * deserialize the body only on a 200 reply, matching property names case-insensitively; otherwise
 * they return IsSuccess false, with a fixed Portuguese text for 204 or the raw body as Message.
 * Write and delete methods take success from the status code and pass the body through as Message.
 * Every method catches any exception and rethrows a plain Exception whose message starts with an
 * endpoint tag such as "Tarefa/Put: ".
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;


namespace Infrastructure.Services.ApiClient;

/// <summary>
/// The primary constructor hands the client to ApiServiceBase, which supplies _httpClient and
/// apiVersion; every route below is apiVersion followed by a relative path.
/// </summary>
public class TarefaApiService(HttpClient httpClient) : ApiServiceBase(httpClient), ITarefaApiService
{
    /// <summary>
    /// Deletes one tarefa by id. Value and IsSuccess both come from IsSuccessStatusCode, so the two
    /// always agree.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> DeleteAsync(long id)
    {
        try
        {

            var httpResponse = await _httpClient.DeleteAsync($"{apiVersion}/tarefa/{id}");

            ApiResponseDTO<bool> apiResponseDTO = new()
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = (httpResponse.StatusCode == HttpStatusCode.NoContent) ? "Tarefa não localizado!" : await httpResponse.Content.ReadAsStringAsync(),
                Value = httpResponse.IsSuccessStatusCode
            };

            return apiResponseDTO;
        }
        catch (Exception ex)
        {
            // Only the caught exception's message text is carried over, so callers must read the
            // prefix to tell which call failed; every method ends with this same pattern.
            throw new Exception("Tarefa/Delete: " + ex.Message);
        }
    }

    public async Task<ApiResponseDTO<int>> GetAsync()
    {
        try
        {

            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/tarefa/contador");

            // Both checks are needed. IsSuccessStatusCode alone would let a 204 or another 2xx
            // reach the deserializer; here only 200 does, and every other status, including 204,
            // drops to the failure branch.
            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                // The body must be a bare JSON number, so "7" gives Value 7. An empty or
                // non-numeric body makes the serializer throw, and the catch below rewraps that
                // with the Tarefa/Contador/Get prefix.
                int result = System.Text.Json.JsonSerializer.Deserialize<int>(await httpResponse.Content.ReadAsStringAsync(),
                                    new JsonSerializerOptions
                                    {
                                        PropertyNameCaseInsensitive = true,
                                    });

                return new ApiResponseDTO<int>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = result
                };
            }

            // On failure Value is left at its default, 0 here, so callers must test IsSuccess
            // before trusting it.
            ApiResponseDTO<int> apiResponseDTO = new()
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = (httpResponse.StatusCode == HttpStatusCode.NoContent) ? "Quantidade de Tarefa não localizado!" : await httpResponse.Content.ReadAsStringAsync()
            };

            return apiResponseDTO;
        }
        catch (Exception ex)
        {

            throw new Exception("Tarefa/Contador/Get: " + ex.Message);
        }
    }

    /// <summary>
    /// Loads a single Tarefa entity by its long id. Overload choice matters: GetAsync(5) with an
    /// int literal binds to the int quadroId overload, which returns a list, so callers wanting
    /// this one must pass a long such as 5L.
    /// </summary>
    public async Task<ApiResponseDTO<Tarefa>> GetAsync(long id)
    {
        try
        {

            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/tarefa/{id}");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                // A body holding the JSON literal null deserializes to null, so IsSuccess can be
                // true while Value is null.
                Tarefa result = System.Text.Json.JsonSerializer.Deserialize<Tarefa>(await httpResponse.Content.ReadAsStringAsync(),
                                    new JsonSerializerOptions
                                    {
                                        PropertyNameCaseInsensitive = true,
                                    });
                return new ApiResponseDTO<Tarefa>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = result
                };
            }

            ApiResponseDTO<Tarefa> apiResponseDTO = new()
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = (httpResponse.StatusCode == HttpStatusCode.NoContent) ? "Tarefa não localizado!" : await httpResponse.Content.ReadAsStringAsync()
            };

            return apiResponseDTO;
        }
        catch (Exception ex)
        {
            throw new Exception("Tarefa/Get: " + ex.Message);
        }

    }

    /// <summary>
    /// Lists the tarefas of one quadro through the plural tarefas route, returning output DTOs
    /// rather than entities.
    /// </summary>
    public async Task<ApiResponseDTO<ICollection<TarefaOutputDTO>>> GetAsync(int quadroId)
    {
        try
        {

            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/tarefas/{quadroId}");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                ICollection<TarefaOutputDTO> result = System.Text.Json.JsonSerializer.Deserialize<ICollection<TarefaOutputDTO>>(await httpResponse.Content.ReadAsStringAsync(),
                                    new JsonSerializerOptions
                                    {
                                        PropertyNameCaseInsensitive = true,
                                    });
                return new ApiResponseDTO<ICollection<TarefaOutputDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = result
                };
            }

            ApiResponseDTO<ICollection<TarefaOutputDTO>> apiResponseDTO = new()
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = (httpResponse.StatusCode == HttpStatusCode.NoContent) ? "Tarefa(s) não localizado(s)!" : await httpResponse.Content.ReadAsStringAsync()
            };

            return apiResponseDTO;

        }
        catch (Exception ex)
        {
            // The three Get overloads for a single tarefa, a list and a scoped tarefa all use
            // "Tarefa/Get: ", so the prefix alone does not tell which of them failed.
            throw new Exception("Tarefa/Get: " + ex.Message);
        }
    }

    /// <summary>
    /// Fetches one tarefa scoped to a quadro, with quadroId before id in the path, and returns an
    /// output DTO.
    /// </summary>
    public async Task<ApiResponseDTO<TarefaOutputDTO>> GetAsync(int quadroId, long id)
    {
        try
        {

            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/tarefa/{quadroId}/{id}");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                TarefaOutputDTO result = System.Text.Json.JsonSerializer.Deserialize<TarefaOutputDTO>(await httpResponse.Content.ReadAsStringAsync(),
                                    new JsonSerializerOptions
                                    {
                                        PropertyNameCaseInsensitive = true,
                                    });
                return new ApiResponseDTO<TarefaOutputDTO>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = result
                };
            }

            ApiResponseDTO<TarefaOutputDTO> apiResponseDTO = new()
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = (httpResponse.StatusCode == HttpStatusCode.NoContent) ? "Tarefa não localizada!" : await httpResponse.Content.ReadAsStringAsync()
            };

            return apiResponseDTO;
        }
        catch (Exception ex)
        {
            throw new Exception("Tarefa/Get: " + ex.Message);
        }

    }

    /// <summary>
    /// Creates a tarefa by posting it as JSON. The body is read whatever the status, so Message
    /// holds either the server's reply text or its error text.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> PostAsync(Tarefa tarefa)
    {
        try
        {

            var response = await _httpClient.PostAsJsonAsync($"{apiVersion}/tarefa", tarefa);

            var apiResponse = await response.Content.ReadAsStringAsync();

            ApiResponseDTO<bool> apiResponseDTO = new()
            {
                IsSuccess = response.IsSuccessStatusCode,
                StatusCode = response.StatusCode,
                Message = apiResponse,
                Value = response.IsSuccessStatusCode
            };

            return apiResponseDTO;
        }
        catch (Exception ex)
        {

            throw new Exception("Tarefa/Post: " + ex.Message);
        }
    }

    /// <summary>
    /// Updates a tarefa the same way PostAsync creates one, but with a PUT to the same route. The
    /// path carries no id; only the serialized tarefa is sent.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> PutAsync(Tarefa tarefa)
    {
        try
        {

            var response = await _httpClient.PutAsJsonAsync($"{apiVersion}/tarefa", tarefa);

            var apiResponse = await response.Content.ReadAsStringAsync();

            ApiResponseDTO<bool> apiResponseDTO = new()
            {
                IsSuccess = response.IsSuccessStatusCode,
                StatusCode = response.StatusCode,
                Message = apiResponse,
                Value = response.IsSuccessStatusCode
            };

            return apiResponseDTO;
        }
        catch (Exception ex)
        {

            throw new Exception("Tarefa/Put: " + ex.Message);
        }
    }

    /// <summary>
    /// Changes only a tarefa's status, which travels in the URL path after the id. The JSON body is
    /// just an empty string literal.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> PutStatusAsync(long id, string status)
    {
        try
        {

            // status is interpolated as is, so its text must form a valid path segment. A value
            // containing a slash would become an extra segment and change the route.
            var response = await _httpClient.PutAsJsonAsync($"{apiVersion}/tarefa/{id}/{status}", string.Empty);

            var apiResponse = await response.Content.ReadAsStringAsync();

            ApiResponseDTO<bool> apiResponseDTO = new()
            {
                IsSuccess = response.IsSuccessStatusCode,
                StatusCode = response.StatusCode,
                Message = apiResponse,
                Value = response.IsSuccessStatusCode
            };

            return apiResponseDTO;
        }
        catch (Exception ex)
        {

            throw new Exception("Tarefa/PutStatus: " + ex.Message);
        }
    }

}
