/*
 * Creates, updates and deletes Post records over HTTP through the inherited `_httpClient`, with
 * every route built from `apiVersion` plus "/post". Each method returns an ApiResponseDTO<bool>
 * whose IsSuccess and Value both mirror whether the status was 2xx, and wraps any exception in a
 * plain Exception prefixed with the operation name.
 */
using System.Net.Http.Json;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Infrastructure.Services.ApiClient.Interface;

namespace Infrastructure.Services.ApiClient;

public class PostApiService(HttpClient httpClient) : ApiServiceBase(httpClient), IPostApiService
{
    #region POST
    public async Task<ApiResponseDTO<bool>> PostAsync(Post post)
    {
        try
        {
            // The entity is serialized to JSON by PostAsJsonAsync, and the response body is
            // returned as Message whether the call succeeded or not.
            var httpResponse = await _httpClient.PostAsJsonAsync(apiVersion + "/post", post);

            string responseContent = await httpResponse.Content.ReadAsStringAsync();

            return new ApiResponseDTO<bool>
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = responseContent,
                Value = httpResponse.IsSuccessStatusCode
            };
        }
        catch (Exception ex)
        {
            throw new Exception("Post/Post: " + ex.Message);
        }
    }
    #endregion

    #region PUT
    public async Task<ApiResponseDTO<bool>> PutAsync(Post post)
    {
        try
        {
            var httpResponse = await _httpClient.PutAsJsonAsync(apiVersion + "/post", post);

            string responseContent = await httpResponse.Content.ReadAsStringAsync();

            return new ApiResponseDTO<bool>
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = responseContent,
                Value = httpResponse.IsSuccessStatusCode
            };
        }
        catch (Exception ex)
        {
            throw new Exception("Post/Put: " + ex.Message);
        }
    }
    #endregion

    #region DELETE
    /// <summary>
    /// Takes a long id, interpolated into post/{id}; a 204 reply keeps IsSuccess and Value true but
    /// replaces the body with the fixed "Post não localizado!" text, and the body is read only when
    /// the status is not 204.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> DeleteAsync(long id)
    {
        try
        {
            var httpResponse = await _httpClient.DeleteAsync($"{apiVersion}/post/{id}");

            return new ApiResponseDTO<bool>()
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == System.Net.HttpStatusCode.NoContent ? "Post não localizado!" : await httpResponse.Content.ReadAsStringAsync(),
                Value = httpResponse.IsSuccessStatusCode
            };
        }
        catch (Exception ex)
        {
            throw new Exception("Post/Delete: " + ex.Message);
        }
    }
    #endregion
}
