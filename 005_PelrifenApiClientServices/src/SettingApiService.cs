/*
 * Reads and writes settings through the API: one setting by id, the whole list, and create or
 * update calls for a single setting or a batch. The reads accept only a 200 reply and deserialize
 * its body with case-insensitive property names. The writes treat any 2xx status as success and
 * copy that flag into Value. Every call turns a thrown exception, including a JSON parse error,
 * into a new Exception whose message starts with a route label.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Interfaces.ApiServices;
using System.Net.Http.Json;
using System.Text.Json;

namespace Pelrifen.Api.Client.Services;

public class SettingApiService : ApiServiceBase, ISettingApiService
{
    public SettingApiService(HttpClient httpClient) : base(httpClient) { }

    /// <summary>
    /// Returns the Setting entity itself rather than an output DTO, and puts the id straight into
    /// the path.
    /// </summary>
    public async Task<ApiResponseDTO<Setting>> GetAsync(int id)
    {
        try
        {
            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/setting/{id}");

            // A 204 reply fails this test and yields IsSuccess false with the not-found message.
            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
            {
                // A body of JSON null deserializes to a null Setting, which is still returned as a
                // success.
                Setting? setting = JsonSerializer.Deserialize<Setting>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                return new ApiResponseDTO<Setting> { IsSuccess = true, StatusCode = httpResponse.StatusCode, Value = setting };
            }

            return new ApiResponseDTO<Setting> { IsSuccess = false, StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == System.Net.HttpStatusCode.NoContent ? "Parâmetros não localizados!" : await httpResponse.Content.ReadAsStringAsync() };
        }
        catch (Exception ex)
        {
            throw new Exception("Setting/Get: " + ex.Message);
        }
    }

    /// <summary>
    /// Lists settings as SettingOutputDTO items from the plural route, and its error label
    /// Settings/Get sets it apart from the by-id read.
    /// </summary>
    public async Task<ApiResponseDTO<ICollection<SettingOutputDTO>>>
            GetAsync()
    {
        try
        {
            var httpResponse = await _httpClient.GetAsync(apiVersion + "/settings");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
            {
                ICollection<SettingOutputDTO>? settings = JsonSerializer.Deserialize<ICollection<SettingOutputDTO>>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                return new ApiResponseDTO<ICollection<SettingOutputDTO>> { IsSuccess = true, StatusCode = httpResponse.StatusCode, Value = settings };
            }

            return new ApiResponseDTO<ICollection<SettingOutputDTO>> { IsSuccess = false, StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == System.Net.HttpStatusCode.NoContent ? "Parâmetros não localizados!" : await httpResponse.Content.ReadAsStringAsync() };
        }
        catch (Exception ex)
        {
            throw new Exception("Settings/Get: " + ex.Message);
        }
    }

    /// <summary>
    /// Sends the whole batch as one JSON array to the plural settings route.
    /// </summary>
    public async Task<ApiResponseDTO<bool>>
        PostAsync(ICollection<Setting> settings)
    {
        try
        {
            HttpResponseMessage httpResponse = await _httpClient.PostAsJsonAsync(apiVersion + "/settings", settings);

            // The body is read whatever the status, so Message holds the server's reply text on
            // success and on failure alike.
            string message = await httpResponse.Content.ReadAsStringAsync();

            // Value repeats IsSuccess: a 201 sets both to true, and a 400 sets both to false.
            return new ApiResponseDTO<bool> { IsSuccess = httpResponse.IsSuccessStatusCode, StatusCode = httpResponse.StatusCode, Message = message, Value = httpResponse.IsSuccessStatusCode };
        }
        catch (Exception ex)
        {
            throw new Exception("Settings/Post: " + ex.Message);
        }
    }

    public async Task<ApiResponseDTO<bool>>
        PostAsync(Setting setting)
    {
        try
        {
            HttpResponseMessage httpResponse = await _httpClient.PostAsJsonAsync(apiVersion + "/setting", setting);

            string message = await httpResponse.Content.ReadAsStringAsync();

            return new ApiResponseDTO<bool> { IsSuccess = httpResponse.IsSuccessStatusCode, StatusCode = httpResponse.StatusCode, Message = message, Value = httpResponse.IsSuccessStatusCode };
        }
        catch (Exception ex)
        {
            throw new Exception("Setting/Post: " + ex.Message);
        }
    }

    /// <summary>
    /// Follows the same steps as the single-setting post but sends a PUT to the same singular
    /// route.
    /// </summary>
    public async Task<ApiResponseDTO<bool>>
        PutAsync(Setting setting)
    {
        try
        {
            HttpResponseMessage httpResponse = await _httpClient.PutAsJsonAsync(apiVersion + "/setting", setting);

            string message = await httpResponse.Content.ReadAsStringAsync();

            return new ApiResponseDTO<bool> { IsSuccess = httpResponse.IsSuccessStatusCode, StatusCode = httpResponse.StatusCode, Message = message, Value = httpResponse.IsSuccessStatusCode };
        }
        catch (Exception ex)
        {
            throw new Exception("Setting/Put: " + ex.Message);
        }
    }
}
