/*
 * Client for Setting records: read one by id, list all as SettingOutputDTO, create one or a batch,
 * and replace one. Reads treat only 200 as success and deserialize case-insensitively. A 204 gives
 * IsSuccess false with a fixed text; other statuses give the response body. Writes serialize their
 * argument as JSON and return a bool mirroring IsSuccessStatusCode, with the body as Message.
 * Routes are split by number: /setting for one record, /settings for the list and the batch.
 * Thrown exceptions are rewrapped with a label, keeping only the message.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Infrastructure.Services.ApiClient.Interface;

namespace Infrastructure.Services.ApiClient;

public class SettingApiService(HttpClient httpClient) : ApiServiceBase(httpClient), ISettingApiService    
{
    public async Task<ApiResponseDTO<Setting>> GetAsync(int id)
    {
        try
        {
            // The id goes in the path under the singular route, and the result is the entity
            // itself rather than an output DTO.
            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/setting/{id}");

            // A 204 falls through to the failure result. A missing record and a server error both
            // give IsSuccess false, and StatusCode tells them apart.
            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                var json = await httpResponse.Content.ReadAsStringAsync();
                var setting = JsonSerializer.Deserialize<Setting>(json, new JsonSerializerOptions() { PropertyNameCaseInsensitive = true });
                return new ApiResponseDTO<Setting>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = setting
                };
            }

            return new ApiResponseDTO<Setting>
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = (httpResponse.StatusCode == HttpStatusCode.NoContent ? "Parâmetros não localizados!" : await httpResponse.Content.ReadAsStringAsync())
            };
        }
        catch (Exception ex)
        {
            throw new Exception("Setting/Get: " + ex.Message);
        }
    }

    public async Task<ApiResponseDTO<ICollection<SettingOutputDTO>>> GetAsync()
    {
        try
        {
            // Plural route with no arguments; the list comes back as DTOs, not entities.
            var httpResponse = await _httpClient.GetAsync(apiVersion + "/settings");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                var json = await httpResponse.Content.ReadAsStringAsync();
                // An empty JSON array gives an empty collection with IsSuccess true, whereas a 204
                // gives IsSuccess false and no Value.
                var settingOutputDTO = JsonSerializer.Deserialize<ICollection<SettingOutputDTO>>(json, new JsonSerializerOptions() { PropertyNameCaseInsensitive = true });
                return new ApiResponseDTO<ICollection<SettingOutputDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = settingOutputDTO
                };
            }

            return new ApiResponseDTO<ICollection<SettingOutputDTO>>
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = (httpResponse.StatusCode == HttpStatusCode.NoContent ? "Parâmetros não localizados!" : await httpResponse.Content.ReadAsStringAsync())
            };
        }
        catch (Exception ex)
        {
            throw new Exception("Settings/Get: " + ex.Message);
        }
    }

    /// <summary>
    /// Batch overload: the collection is serialized as one JSON array in a single request, so the
    /// whole batch shares one status and one message.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> PostAsync(ICollection<Setting> settings)
    {
        try
        {
            var httpResponse = await _httpClient.PostAsJsonAsync(apiVersion + "/settings", settings);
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
            throw new Exception("Settings/Post: " + ex.Message);
        }
    }

    /// <summary>
    /// Single-record overload. Overload resolution picks it for a Setting argument and the
    /// collection overload for an ICollection&lt;Setting&gt;.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> PostAsync(Setting setting)
    {
        try
        {
            var httpResponse = await _httpClient.PostAsJsonAsync(apiVersion + "/setting", setting);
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
            throw new Exception("Setting/Post: " + ex.Message);
        }
    }

    public async Task<ApiResponseDTO<bool>> PutAsync(Setting setting)
    {
        try
        {
            // Same singular route as the single POST; the path carries no id, only the serialized
            // entity.
            var httpResponse = await _httpClient.PutAsJsonAsync(apiVersion + "/setting", setting);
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
            throw new Exception("Setting/Put: " + ex.Message);
        }
    }
}
