/*
 * Sends account requests (password login, key login, token refresh, user creation and password
 * reset) to the versioned API through the HttpClient held by ApiServiceBase, and wraps each reply
 * in an ApiResponseDTO. The three token calls share one pattern: only a 200 reply is parsed as
 * JSON into a TokenOutputDTO, and any other status returns IsSuccess false with the raw body in
 * Message. The create and forgot calls take success from the status code alone and keep the body
 * as Message. Any exception, from transport or JSON parsing, is rethrown as a plain Exception
 * whose message starts with a route tag.
 */
using Pelrifen.Domain.Dtos;
using System.Net;
using System.Text.Json;
using System.Net.Http.Json;
using System.Text;
using Pelrifen.Domain.Interfaces.ApiServices;
using System.Net.Http;

namespace Pelrifen.Api.Client.Services
{
    /// <summary>
    /// _httpClient and apiVersion come from ApiServiceBase, so every path below is relative and
    /// resolves against the client's BaseAddress. Without a BaseAddress, HttpClient throws
    /// InvalidOperationException, which the catch blocks rewrap.
    /// </summary>
    public class AccountApiService : ApiServiceBase, IAccountApiService
    {
        public AccountApiService(HttpClient httpClient) : base(httpClient)
        {

        }

        public async Task<ApiResponseDTO<TokenOutputDTO>> PostAsync(LoginDTO loginDTO)
        {
            try
            {
                // Default serializer options send property names exactly as declared on LoginDTO.
                // The PostAsJsonAsync calls further down use web defaults instead, which produce
                // camel-case names.
                string json = JsonSerializer.Serialize(loginDTO);
                HttpContent content = new StringContent(json, Encoding.UTF8, "application/json");

                var httpResponse = await _httpClient.PostAsync($"{apiVersion}/Account/Login", content);

                // Both checks together narrow success to a 200 reply: a 201 or 204 passes
                // IsSuccessStatusCode but lands in the else branch and is reported with IsSuccess
                // false.
                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    var response = await httpResponse.Content.ReadAsStringAsync();

                    // Case-insensitive matching lets camel-case JSON names fill PascalCase
                    // properties. A literal null body gives a null Value while IsSuccess stays
                    // true, and malformed JSON throws JsonException into the catch.
                    var userInfo = JsonSerializer.Deserialize<TokenOutputDTO>(response, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                    return new ApiResponseDTO<TokenOutputDTO>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = userInfo
                    };
                }
                else
                {
                    // The error body is returned unparsed as Message, so callers see whatever text
                    // the server sent.
                    var response = await httpResponse.Content.ReadAsStringAsync();

                    return new ApiResponseDTO<TokenOutputDTO>
                    {
                        IsSuccess = false,
                        StatusCode = httpResponse.StatusCode,
                        Message = response
                    };
                }
            }
            catch (Exception ex)
            {
                // The new exception carries only the original message text, not the inner
                // exception, so callers get the route tag and that text.
                throw new Exception($"Account/Login: {ex.Message}");
            }
        }

        public async Task<ApiResponseDTO<TokenOutputDTO>> PostAsync(LoginKeyDTO loginKeyDto)
        {
            try
            {
                string json = JsonSerializer.Serialize(loginKeyDto);
                HttpContent content = new StringContent(json, Encoding.UTF8, "application/json");

                // Same flow as the password login; only the DTO and the Login/Key route differ.
                var httpResponse = await _httpClient.PostAsync($"{apiVersion}/Account/Login/Key", content);

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    var response = await httpResponse.Content.ReadAsStringAsync();

                    var userInfo = JsonSerializer.Deserialize<TokenOutputDTO>(response, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                    return new ApiResponseDTO<TokenOutputDTO>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = userInfo
                    };
                }
                else
                {
                    var response = await httpResponse.Content.ReadAsStringAsync();

                    return new ApiResponseDTO<TokenOutputDTO>
                    {
                        IsSuccess = false,
                        StatusCode = httpResponse.StatusCode,
                        Message = response
                    };
                }
            }
            catch (Exception ex)
            {
                throw new Exception($"Account/Chave: {ex.Message}");
            }
        }

        public async Task<ApiResponseDTO<TokenOutputDTO>> PostAsync(int empresaId, int deviceType)
        {
            try
            {
                // Both ids become path segments as their decimal text, and the POST is sent with
                // null content, so it carries no body.
                var httpResponse = await _httpClient.PostAsync($"{apiVersion}/Account/refresh/token/{empresaId}/{deviceType}", null);

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    var response = await httpResponse.Content.ReadAsStringAsync();

                    var userInfo = JsonSerializer.Deserialize<TokenOutputDTO>(response, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                    return new ApiResponseDTO<TokenOutputDTO>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = userInfo
                    };
                }
                else
                {
                    var response = await httpResponse.Content.ReadAsStringAsync();

                    return new ApiResponseDTO<TokenOutputDTO>
                    {
                        IsSuccess = false,
                        StatusCode = httpResponse.StatusCode,
                        Message = response
                    };
                }
            }
            catch (Exception ex)
            {
                throw new Exception($"Account/Refresh/Token: {ex.Message}");
            }
        }

        public async Task<ApiResponseDTO<bool>> PostAsync(UsuarioCreateDTO usuarioCreateDto)
        {
            try
            {
                // PostAsJsonAsync serializes with JsonSerializerDefaults.Web, which gives
                // camel-case property names.
                var httpResponse = await _httpClient.PostAsJsonAsync($"{apiVersion}/Account/Create", usuarioCreateDto);

                var response = await httpResponse.Content.ReadAsStringAsync();

                // Value only mirrors IsSuccess, and Message holds the body whether the call
                // succeeded or failed, so callers must check IsSuccess before reading it as an
                // error.
                return new ApiResponseDTO<bool>
                {
                    IsSuccess = httpResponse.IsSuccessStatusCode,
                    StatusCode = httpResponse.StatusCode,
                    Message = response,
                    Value = httpResponse.IsSuccessStatusCode
                };
            }
            catch (Exception ex)
            {
                throw new Exception($"Account/Create: {ex.Message}");
            }
        }
        
        public async Task<ApiResponseDTO<bool>> PostForgotAsync(LoginForgotDTO loginForgotDto)
        {
            try
            {
                // Reports success from the status code alone, the same way Create does, but for
                // the Forgot route.
                var httpResponse = await _httpClient.PostAsJsonAsync($"{apiVersion}/Account/Forgot", loginForgotDto);

                var response = await httpResponse.Content.ReadAsStringAsync();

                return new ApiResponseDTO<bool>
                {
                    IsSuccess = httpResponse.IsSuccessStatusCode,
                    StatusCode = httpResponse.StatusCode,
                    Message = response,
                    Value = httpResponse.IsSuccessStatusCode
                };
            }
            catch (Exception ex)
            {
                throw new Exception($"Account/Forgot: {ex.Message}");
            }
        }
    }
}
