/*
 * Client for tarefa comments: it posts, lists, edits and deletes comments through the shared
 * _httpClient and maps each reply into an ApiResponseDTO. The list call deserializes only a 200
 * body and turns 204 into the "Nenhum comentário!" message. Write and delete calls take success
 * from the status code and pass the body through as Message. Any exception is rethrown as a plain
 * Exception tagged with an endpoint name.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Infrastructure.Services.ApiClient;

public class TarefaComentarioApiService(HttpClient httpClient) : ApiServiceBase(httpClient), ITarefaComentarioApiService
{
    /// <summary>
    /// Adds a comment by posting the whole entity as JSON to the comentar route.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> PostAsync(TarefaComentario tarefaComentario)
    {
        try
        {

            var response = await _httpClient.PostAsJsonAsync($"{apiVersion}/tarefa/comentar", tarefaComentario);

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

            throw new Exception("TarefaComentario/PostComentar: " + ex.Message);
        }
    }

    /// <summary>
    /// Lists the comments of one tarefa, whose id is passed as postId. A 204 gives IsSuccess false
    /// and a null Value rather than an empty collection.
    /// </summary>
    public async Task<ApiResponseDTO<ICollection<TarefaComentarioDTO>>> GetAsync(long postId)
    {
         try
        {

            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/tarefa/comentarios/{postId}");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                ICollection<TarefaComentarioDTO> result = System.Text.Json.JsonSerializer.Deserialize<ICollection<TarefaComentarioDTO>>(await httpResponse.Content.ReadAsStringAsync(),
                                    new JsonSerializerOptions
                                    {
                                        PropertyNameCaseInsensitive = true,
                                    });

                return new ApiResponseDTO<ICollection<TarefaComentarioDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = result
                };
            }

            ApiResponseDTO<ICollection<TarefaComentarioDTO>> apiResponseDTO = new()
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = (httpResponse.StatusCode == HttpStatusCode.NoContent) ? "Nenhum comentário!" : await httpResponse.Content.ReadAsStringAsync()
            };

            return apiResponseDTO;
        }
        catch (Exception ex)
        {

            throw new Exception("Tarefa/GetComentario: " + ex.Message);
        }
    }

    /// <summary>
    /// Edits a comment. The new text goes in the path after both ids rather than in the body, which
    /// is an empty JSON string, so text holding a slash or a question mark changes the route or
    /// starts a query.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> PutAsync(long id, long tarefaId, string comentario)
    {
        try
        {

            var response = await _httpClient.PutAsJsonAsync($"{apiVersion}/tarefa/comentar/{id}/{tarefaId}/{comentario}", string.Empty);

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

            throw new Exception("Tarefa/PutComentar: " + ex.Message);
        }
    }

    /// <summary>
    /// Deletes a comment identified by both its own id and its tarefa id. As with the tarefa
    /// delete, a 204 yields IsSuccess true together with the not-found text.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> DeleteAsync(long id, long tarefaId)
    {
        try
        {

            var httpResponse = await _httpClient.DeleteAsync($"{apiVersion}/tarefa/comentario/{id}/{tarefaId}");

            ApiResponseDTO<bool> apiResponseDTO = new()
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = (httpResponse.StatusCode == HttpStatusCode.NoContent) ? "Comentário não localizado!" : await httpResponse.Content.ReadAsStringAsync(),
                Value = httpResponse.IsSuccessStatusCode
            };

            return apiResponseDTO;
        }
        catch (Exception ex)
        {
            // This prefix is "Tarefa/Delete: ", the same as the tarefa delete uses, so the message
            // alone cannot tell which delete failed.
            throw new Exception("Tarefa/Delete: " + ex.Message);
        }
    }
}
