/*
 * Wraps the account endpoints of a remote HTTP API: password login, key login, token refresh, user
 * creation and password reset requests. Each method builds its route from the inherited apiVersion
 * prefix and sends it through the HttpClient held by ApiServiceBase. It then folds the reply into
 * an ApiResponseDTO that carries the status code. The three token calls deserialize a body only on
 * exactly 200, while the create and forgot calls return the raw body and treat any 2xx as success.
 * Any thrown exception is replaced by a plain Exception whose message starts with a route label.
 */
using Pelrifen.Domain.Dtos;
using Infrastructure.Services.ApiClient.Interface;
using System.Net.Http.Json;
using System.Text.Json;

namespace Infrastructure.Services.ApiClient;

public class AccountApiService : ApiServiceBase , IAccountApiService
{
    public AccountApiService(HttpClient httpClient):base(httpClient)
    {
       
    }

    /// <summary>
    /// Login with credentials. A TokenOutputDTO is returned only on exactly 200 OK; any other status,
    /// including other 2xx codes, comes back with IsSuccess false and the raw body as Message.
    /// </summary>
    public async Task<ApiResponseDTO<TokenOutputDTO>> PostAsync(LoginDTO loginDTO)
    {
        try
        {
            // The body is serialized with default serializer options, so property names go out
            // exactly as declared on LoginDTO. The create and forgot calls below use
            // PostAsJsonAsync, whose web defaults write camelCase names instead.
            string json = JsonSerializer.Serialize(loginDTO);
            HttpResponseMessage httpResponse = await _httpClient.PostAsync(apiVersion + "/Account/Login", new StringContent(json, System.Text.Encoding.UTF8, "application/json"));

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
            {

                // Case-insensitive matching lets camelCase JSON fill PascalCase properties. A body
                // of literal null yields a null Value with IsSuccess still true. An empty or
                // malformed body throws JsonException, which the catch turns into a plain
                // Exception.
                TokenOutputDTO tokenDTO = JsonSerializer.Deserialize<TokenOutputDTO>
               (await httpResponse.Content.ReadAsStringAsync(),
               new JsonSerializerOptions
               {
                   PropertyNameCaseInsensitive = true
               });
                return new ApiResponseDTO<TokenOutputDTO>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = tokenDTO,
                };
            }
            var message = await httpResponse.Content.ReadAsStringAsync();
            return new ApiResponseDTO<TokenOutputDTO>
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = message,
            };
        }
        catch (Exception ex)
        {
            // Only the message text survives, because the original exception is not attached as
            // InnerException. Callers therefore cannot catch HttpRequestException or
            // TaskCanceledException by type from these methods.
            throw new Exception($"Account/Login: {ex.Message}");
        }
    }

    /// <summary>
    /// Key-based login follows the same flow as the credential login, but it posts to Login/Key and
    /// decodes the 200 body as TokenDTO rather than TokenOutputDTO.
    /// </summary>
    public async Task<ApiResponseDTO<TokenDTO>> PostAsync(LoginKeyDTO loginKeyDto)
    {
        try
        {
            string json = JsonSerializer.Serialize(loginKeyDto);
            HttpResponseMessage httpResponse = await _httpClient.PostAsync(apiVersion + "/Account/Login/Key", new StringContent(json, System.Text.Encoding.UTF8, "application/json"));

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
            {

                TokenDTO tokenDTO = JsonSerializer.Deserialize<TokenDTO>
               (await httpResponse.Content.ReadAsStringAsync(),
               new JsonSerializerOptions
               {
                   PropertyNameCaseInsensitive = true
               });
                return new ApiResponseDTO<TokenDTO>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = tokenDTO,
                };
            }
            var message = await httpResponse.Content.ReadAsStringAsync();
            return new ApiResponseDTO<TokenDTO>
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = message,
            };
        }
        catch (Exception ex)
        {
            throw new Exception($"Account/Chave: {ex.Message}");
        }
    }
    /// <summary>
    /// Requests a new token with no request body and no headers of its own. The two ids become path
    /// segments, so empresaId 12 and deviceType 1 post to v5/Account/refresh/token/12/1.
    /// </summary>
    public async Task<ApiResponseDTO<TokenOutputDTO>> PostAsync(int empresaId,int deviceType)
    {
        try
        {
            HttpResponseMessage httpResponse = await _httpClient.PostAsync($"{apiVersion}/Account/refresh/token/{empresaId}/{deviceType}", null);

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
            {

                TokenOutputDTO tokenDTO = JsonSerializer.Deserialize<TokenOutputDTO>
               (await httpResponse.Content.ReadAsStringAsync(),
               new JsonSerializerOptions
               {
                   PropertyNameCaseInsensitive = true
               });
                return new ApiResponseDTO<TokenOutputDTO>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = tokenDTO,
                };

            }
            var message = await httpResponse.Content.ReadAsStringAsync();
            return new ApiResponseDTO<TokenOutputDTO>
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = message,
            };
        }
        catch (Exception ex)
        {
            throw new Exception($"Account/Refresh/Token: {ex.Message}");
        }
    }

    /// <summary>
    /// Posts the new user with web JSON defaults. Any 2xx counts as success and is mirrored into
    /// both IsSuccess and Value, and the body is read as Message in every case. A 201 with an empty
    /// body therefore gives Value true and an empty Message.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> PostAsync(UsuarioCreateDTO usuarioCreateDto)
    {
        try
        {
            var httpResponse = await _httpClient.PostAsJsonAsync(apiVersion + "/Account/Create", usuarioCreateDto);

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
            throw new Exception($"Account/Create: {ex.Message}");
        }
    }

    /// <summary>
    /// Uses the same result shape as account creation: any 2xx counts as success, and the raw reply
    /// body is returned as Message.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> PostForgotAsync(LoginForgotDTO loginForgotDto)
    {
        try
        {
            var httpResponse = await _httpClient.PostAsJsonAsync(apiVersion + "/Account/Forgot", loginForgotDto);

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
            throw new Exception($"Account/Forgot: {ex.Message}");
        }
    }
}
