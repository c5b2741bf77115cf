/*
 * Wraps the comment endpoints of a post in typed calls over the shared HttpClient: create, list by
 * post, edit and delete. Each call prefixes its route with apiVersion from the base class. Each
 * call folds the HTTP outcome into an ApiResponseDTO rather than throwing on a non-2xx code.
 * Failures of the call itself, or of deserialization, are rethrown as a plain Exception whose
 * message carries a route label. The methods keep no state of their own and can be called in any
 * order.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Infrastructure.Services.ApiClient.Interface;

namespace Infrastructure.Services.ApiClient;

public class PostComentarioApiService(HttpClient httpClient) : ApiServiceBase(httpClient), IPostComentarioApiService
{
    public async Task<ApiResponseDTO<bool>> PostAsync(PostComentario postComentario)
    {
        try
        {
            // The entity is serialized to JSON as the body, and the response body is read whatever
            // the status. On success Message holds whatever the server returned; on failure it
            // holds the error text.
            var httpResponse = await _httpClient.PostAsJsonAsync(apiVersion + "/post/comentar", postComentario);            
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
            // Only the message of the caught exception is carried over, behind a label; the
            // original is not attached as an inner exception.
            throw new Exception("PostComentario/PostComentar: " + ex.Message);
        }
    }

    public async Task<ApiResponseDTO<ICollection<FeedPostComentarioDTO>>> GetAsync(long postId)
    {
        try
        {
            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/post/comentarios/{postId}");

            // Only 200 counts as a hit. Any other 2xx, including 204, falls through to the failure
            // result with IsSuccess false and no Value.
            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                var json = await httpResponse.Content.ReadAsStringAsync();
                // Property names match regardless of case, so a camelCase payload fills PascalCase
                // properties. A JSON null body yields a null Value even though IsSuccess is true.
                var feedPostComentarioDTOs = JsonSerializer.Deserialize<ICollection<FeedPostComentarioDTO>>(json, new JsonSerializerOptions() { PropertyNameCaseInsensitive = true });
                return new ApiResponseDTO<ICollection<FeedPostComentarioDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = feedPostComentarioDTOs
                };
            }

            // A 204 gets a fixed no-comments text without the body being read; every other status
            // carries the raw response body as Message.
            return new ApiResponseDTO<ICollection<FeedPostComentarioDTO>>
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = (httpResponse.StatusCode == HttpStatusCode.NoContent ? "Nenhum comentário!" : await httpResponse.Content.ReadAsStringAsync())
            };
        }
        catch (Exception ex)
        {
            throw new Exception("Post/GetComentario: " + ex.Message);
        }
    }

    public async Task<ApiResponseDTO<bool>> PutAsync(long id, long postId, string comentario)
    {
        try
        {
            // The comment text travels in the URL path, not the body. Uri.EscapeDataString
            // percent-encodes it, so "olá mundo" becomes "ol%C3%A1%20mundo", and null is sent as
            // an empty segment. The body is the JSON string literal "" produced by serializing
            // string.Empty.
            var httpResponse = await _httpClient.PutAsJsonAsync($"{apiVersion}/post/comentar/{id}/{postId}/{Uri.EscapeDataString(comentario ?? string.Empty)}", string.Empty);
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
            throw new Exception("Post/PutComentar: " + ex.Message);
        }
    }

    public async Task<ApiResponseDTO<bool>> DeleteAsync(long id, long postId)
    {
        try
        {
            // BaseAddress is prepended so the URI is absolute; when BaseAddress is null the ?.
            // yields nothing. The request carries an empty body typed application/json.
            var url = $"{_httpClient.BaseAddress?.ToString()}{apiVersion}/post/comentario/{id}/{postId}";
            var request = new HttpRequestMessage(HttpMethod.Delete, url)
            {
                Content = new StringContent(string.Empty, Encoding.UTF8, "application/json")
            };

            var httpResponse = await _httpClient.SendAsync(request);

            // A 204 is 2xx, so IsSuccess and Value come out true while Message is the fixed
            // not-found text instead of the body.
            return new ApiResponseDTO<bool>
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = (httpResponse.StatusCode == HttpStatusCode.NoContent ? "Comentário não localizado!" : await httpResponse.Content.ReadAsStringAsync()),
                Value = httpResponse.IsSuccessStatusCode
            };
        }
        catch (Exception ex)
        {
            throw new Exception("Post/Delete: " + ex.Message);
        }
    }
}
