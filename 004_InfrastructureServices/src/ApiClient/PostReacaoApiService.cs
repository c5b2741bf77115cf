/*
 * Adds and removes reactions on a post through the shared HttpClient. Each HTTP response becomes
 * an ApiResponseDTO<bool> whose Value mirrors IsSuccessStatusCode. Failures of the call itself are
 * rethrown as a plain Exception labelled with the route, keeping only the original message.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Infrastructure.Services.ApiClient.Interface;

namespace Infrastructure.Services.ApiClient;

public class PostReacaoApiService(HttpClient httpClient) : ApiServiceBase(httpClient), IPostReacaoApiService
{
    public async Task<ApiResponseDTO<bool>> DeleteAsync(long postId, short reacaoId)
    {
        try
        {
            // The post id and reaction id both go in the path, prefixed by BaseAddress so the URI
            // is absolute. The body is empty but typed application/json.
            var url = $"{_httpClient.BaseAddress?.ToString()}{apiVersion}/post/reacao/{postId}/{reacaoId}";
            var request = new HttpRequestMessage(HttpMethod.Delete, url)
            {
                Content = new StringContent(string.Empty, Encoding.UTF8, "application/json")
            };

            var httpResponse = await _httpClient.SendAsync(request);

            // A 204 counts as success in IsSuccess and Value, yet Message reports the fixed
            // not-found text; other statuses carry the response body.
            return new ApiResponseDTO<bool>
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = (httpResponse.StatusCode == HttpStatusCode.NoContent ? "Reação não localizado!" : await httpResponse.Content.ReadAsStringAsync()),
                Value = httpResponse.IsSuccessStatusCode
            };
        }
        catch (Exception ex)
        {
            throw new Exception("PostReacao/Delete: " + ex.Message);
        }
    }

    public async Task<ApiResponseDTO<bool>> PostAsync(PostReacao postReacao)
    {
        try
        {
            // The whole PostReacao entity is serialized as the JSON body, and the response body is
            // kept as Message whatever the status.
            var httpResponse = await _httpClient.PostAsJsonAsync(apiVersion + "/post/reacao", postReacao);            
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
            throw new Exception("PostReacao/Post: " + ex.Message);
        }
    }
}
