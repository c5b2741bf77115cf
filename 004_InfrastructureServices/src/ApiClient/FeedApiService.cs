/*
 * Wraps read-only HTTP calls for feed data and reports each outcome as an ApiResponseDTO, so an
 * HTTP error status does not become an exception. All three methods follow one path. Each sends a
 * GET under the inherited apiVersion prefix and deserializes the body only on a 200. Any other
 * status returns IsSuccess false with the status code and a message. Transport and JSON failures
 * are rethrown as a plain Exception labelled with the route.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Infrastructure.Services.ApiClient.Interface;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace Infrastructure.Services.ApiClient
{
    public class FeedApiService : ApiServiceBase, IFeedApiService
    {

        /// <summary>
        /// The HttpClient is handed to ApiServiceBase, which supplies the _httpClient and
        /// apiVersion members every method here builds its requests from.
        /// </summary>
        public FeedApiService(HttpClient httpClient) : base(httpClient)
        { }

        /// <summary>
        /// page and sizePage go into the path unchecked, so GetPageAsync(2, 20) requests
        /// "{apiVersion}/feeds/2/20" and any range rule is left to the server.
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<FeedPostDTO>>> GetPageAsync(int page, int sizePage)
        {
            try
            {
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/feeds/{page}/{sizePage}");

                // Both tests are needed for this branch. A 201 or 204 passes IsSuccessStatusCode
                // but fails the OK check, so only a 200 is deserialized.
                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
                {   
                    var jsonContent = await httpResponse.Content.ReadAsStringAsync();

                    // Case-insensitive matching lets a JSON name such as "id" bind to Id. A body
                    // of literal null gives a null Value while IsSuccess stays true, and malformed
                    // JSON throws into the catch below.
                    var feedPost = JsonSerializer.Deserialize<ICollection<FeedPostDTO>>(jsonContent, new JsonSerializerOptions {PropertyNameCaseInsensitive = true});

                    return new ApiResponseDTO<ICollection<FeedPostDTO>>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = feedPost
                    };
                }
                else
                {
                    // A 204 gets a fixed message because there is no body to show. Any other
                    // status returns the raw body as Message and leaves Value at its default.
                    return new ApiResponseDTO<ICollection<FeedPostDTO>>
                    {
                        IsSuccess = false,
                        StatusCode = httpResponse.StatusCode,
                        Message = httpResponse.StatusCode == System.Net.HttpStatusCode.NoContent ? "Feed sem dados!" : await httpResponse.Content.ReadAsStringAsync()
                    };
                }
            }
            catch (Exception ex)
            {
                // Only the label and the original message are kept; the original exception type
                // and stack trace are not attached.
                throw new Exception($"Feeds/Get: {ex.Message}");
            }
        }

        /// <summary>
        /// Follows the same 200-only rule and 204 message as GetPageAsync, reading one post from
        /// "{apiVersion}/feed/post/{postId}".
        /// </summary>
        public async Task<ApiResponseDTO<FeedPostDTO>> GetAsync(Int64 postId)
        {
            try
            {
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/feed/post/{postId}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var jsonContent = await httpResponse.Content.ReadAsStringAsync();

                    var feed = JsonSerializer.Deserialize<FeedPostDTO>(jsonContent, new JsonSerializerOptions {PropertyNameCaseInsensitive = true});

                    return new ApiResponseDTO<FeedPostDTO>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,  
                        Value = feed
                    };
                }
                else
                {
                    return new ApiResponseDTO<FeedPostDTO>
                    {
                        IsSuccess = false,
                        StatusCode = httpResponse.StatusCode, 
                        Message = httpResponse.StatusCode == System.Net.HttpStatusCode.NoContent ? "Feed sem dados!" : await httpResponse.Content.ReadAsStringAsync()
                    };
                }
            }
            catch (Exception ex)
            {
                throw new Exception($"Feed/Post/Get: {ex.Message}");
            }
        }
        /// <summary>
        /// Calls "{apiVersion}/feed/{postId}" and expects a JSON array of Feed entities, so Value
        /// is a collection rather than a single item.
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<Feed>>> GetFeedAsync(Int64 postId)
        {
            try
            {
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/feed/{postId}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var jsonContent = await httpResponse.Content.ReadAsStringAsync();

                    var feed = JsonSerializer.Deserialize<ICollection<Feed>>(jsonContent, new JsonSerializerOptions {PropertyNameCaseInsensitive = true});

                    return new ApiResponseDTO<ICollection<Feed>>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,  
                        Value = feed
                    };
                }
                else
                {
                    return new ApiResponseDTO<ICollection<Feed>>
                    {
                        IsSuccess = false,
                        StatusCode = httpResponse.StatusCode, 
                        Message = httpResponse.StatusCode == System.Net.HttpStatusCode.NoContent ? "Feed sem dados!" : await httpResponse.Content.ReadAsStringAsync()
                    };
                }
            }
            catch (Exception ex)
            {
                throw new Exception($"Feed/Get: {ex.Message}");
            }
        }


    }
}
