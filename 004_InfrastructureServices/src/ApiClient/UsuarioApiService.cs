/*
 * Client for the user endpoints. It reads single users, status-filtered lists, an admin list and a
 * user-group list, creates and updates users from DTOs or entities, blocks and unblocks users,
 * resets passwords and checks whether a login exists. Every method uses the injected HttpClient
 * and the apiVersion prefix inherited from ApiServiceBase. Each one wraps the reply in an
 * ApiResponseDTO instead of throwing on HTTP errors. Reads deserialize case-insensitively only on
 * 200 OK and give a fixed not-found message on 204. Writes copy the raw body into Message and the
 * success flag into Value. Transport and JSON exceptions are rethrown with a route-style prefix.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Infrastructure.Services.ApiClient.Interface;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;

namespace Infrastructure.Services.ApiClient;

public class UsuarioApiService : ApiServiceBase, IUsuarioApiService
{
    public UsuarioApiService(HttpClient httpClient) : base(httpClient)
    {
    }

    /// <summary>
    /// A 204 is a success status, so IsSuccess and Value are true while Message says the user was
    /// not found. Callers must check StatusCode to tell these cases apart.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> DeleteAsync(int id)
    {
        try
        {
            HttpResponseMessage httpResponse = await _httpClient.DeleteAsync($"{apiVersion}/usuario/{id}");

            ApiResponseDTO<bool> apiResponse = new()
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Usuário não localizado!" : await httpResponse.Content.ReadAsStringAsync(),
                Value = httpResponse.IsSuccessStatusCode
            };

            return apiResponse;
        }
        catch (Exception ex)
        {
            throw new Exception($"Usuario/Delete: {ex.Message}");
        }
    }

    public async Task<ApiResponseDTO<Usuario>> GetAsync(int id)
    {
        try
        {
            HttpResponseMessage httpResponse = await _httpClient.GetAsync($"{apiVersion}/usuario/{id}");

            // Only an exact 200 reaches the deserializer. A 204 has an empty body, which would
            // make JsonSerializer throw.
            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                // A JSON null body yields a null Value even though IsSuccess is true.
                Usuario? usuario = JsonSerializer.Deserialize<Usuario>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                return new ApiResponseDTO<Usuario>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = usuario!
                };
            }

            // Value is not set on this path, so callers should read it only when IsSuccess is
            // true.
            ApiResponseDTO<Usuario> apiResponse = new()
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Usuário não localizado!" : await httpResponse.Content.ReadAsStringAsync()
            };

            return apiResponse;
        }
        catch (Exception ex)
        {
            throw new Exception($"Usuario/Get: {ex.Message}");
        }
    }

    public async Task<ApiResponseDTO<ICollection<UsuarioOutputDTO>>> GetAsync(string status)
    {
        try
        {
            // status becomes the last path segment, for example "A" requests
            // {apiVersion}/usuarios/A.
            HttpResponseMessage httpResponse = await _httpClient.GetAsync($"{apiVersion}/usuarios/{status}");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                ICollection<UsuarioOutputDTO>? usuarioOutputDtos = JsonSerializer.Deserialize<ICollection<UsuarioOutputDTO>>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                return new ApiResponseDTO<ICollection<UsuarioOutputDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = usuarioOutputDtos!
                };
            }

            ApiResponseDTO<ICollection<UsuarioOutputDTO>> apiResponse = new()
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Usuário(s) não localizado(s)!" : await httpResponse.Content.ReadAsStringAsync()
            };

            return apiResponse;
        }
        catch (Exception ex)
        {
            throw new Exception($"Usuarios/Get: {ex.Message}");
        }
    }

    /// <summary>
    /// This overload hits the plural route with no status segment and returns
    /// UsuarioGrupoConexaoDTO rows. Its error prefix matches the status overload, so a rethrown
    /// message alone does not show which overload failed.
    /// </summary>
    public async Task<ApiResponseDTO<ICollection<UsuarioGrupoConexaoDTO>>> GetAsync()
    {
        try
        {
            HttpResponseMessage httpResponse = await _httpClient.GetAsync($"{apiVersion}/usuarios");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                ICollection<UsuarioGrupoConexaoDTO>? tipoEntradaOutputDtos = JsonSerializer.Deserialize<ICollection<UsuarioGrupoConexaoDTO>>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                return new ApiResponseDTO<ICollection<UsuarioGrupoConexaoDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = tipoEntradaOutputDtos!
                };
            }

            ApiResponseDTO<ICollection<UsuarioGrupoConexaoDTO>> apiResponse = new()
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Usuário(s) não localizado(s)!" : await httpResponse.Content.ReadAsStringAsync()
            };

            return apiResponse;
        }
        catch (Exception ex)
        {
            throw new Exception($"Usuarios/Get: {ex.Message}");
        }
    }

    public async Task<ApiResponseDTO<ICollection<UsuarioOutputDTO>>> GetAdminAsync(string status)
    {
        try
        {
            // The admin list uses its own route, {apiVersion}/usuarios/admin/{status}, with the
            // same reply handling as the status-filtered list.
            HttpResponseMessage httpResponse = await _httpClient.GetAsync($"{apiVersion}/usuarios/admin/{status}");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                ICollection<UsuarioOutputDTO>? usuarioOutputDtos = JsonSerializer.Deserialize<ICollection<UsuarioOutputDTO>>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                return new ApiResponseDTO<ICollection<UsuarioOutputDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = usuarioOutputDtos!
                };
            }

            ApiResponseDTO<ICollection<UsuarioOutputDTO>> apiResponse = new()
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Usuário(s) não localizado(s)!" : await httpResponse.Content.ReadAsStringAsync()
            };

            return apiResponse;
        }
        catch (Exception ex)
        {
            throw new Exception($"Usuarios/Admin/Get: {ex.Message}");
        }
    }

    /// <summary>
    /// This overload and PostAsync(Usuario) post to the same route. Only the serialized body shape
    /// differs, UsuarioInsertDTO versus the entity.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> PostAsync(UsuarioInsertDTO usuarioDto)
    {
        try
        {
            HttpResponseMessage httpResponse = await _httpClient.PostAsJsonAsync($"{apiVersion}/usuario", usuarioDto);
            string response = await httpResponse.Content.ReadAsStringAsync();

            ApiResponseDTO<bool> apiResponse = new()
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = response,
                Value = httpResponse.IsSuccessStatusCode
            };

            return apiResponse;
        }
        catch (Exception ex)
        {
            throw new Exception($"Usuario/Post: {ex.Message}");
        }
    }

    /// <summary>
    /// This overload and PutAsync(Usuario) share the same route. The server receives whichever
    /// shape is passed in.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> PutAsync(UsuarioDTO usuarioDto)
    {
        try
        {
            HttpResponseMessage httpResponse = await _httpClient.PutAsJsonAsync($"{apiVersion}/usuario", usuarioDto);
            string response = await httpResponse.Content.ReadAsStringAsync();

            ApiResponseDTO<bool> apiResponse = new()
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = response,
                Value = httpResponse.IsSuccessStatusCode
            };

            return apiResponse;
        }
        catch (Exception ex)
        {
            throw new Exception($"Usuario/Put: {ex.Message}");
        }
    }

    /// <summary>
    /// Entity overload of the create call, with the same reply handling as the DTO overload.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> PostAsync(Usuario usuario)
    {
        try
        {
            HttpResponseMessage httpResponse = await _httpClient.PostAsJsonAsync($"{apiVersion}/usuario", usuario);
            string response = await httpResponse.Content.ReadAsStringAsync();

            ApiResponseDTO<bool> apiResponse = new()
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = response,
                Value = httpResponse.IsSuccessStatusCode
            };

            return apiResponse;
        }
        catch (Exception ex)
        {
            throw new Exception($"Usuario/Post: {ex.Message}");
        }
    }

    /// <summary>
    /// Entity overload of the update call. The raw reply becomes Message regardless of status.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> PutAsync(Usuario usuario)
    {
        try
        {
            HttpResponseMessage httpResponse = await _httpClient.PutAsJsonAsync($"{apiVersion}/usuario", usuario);
            string response = await httpResponse.Content.ReadAsStringAsync();

            ApiResponseDTO<bool> apiResponse = new()
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = response,
                Value = httpResponse.IsSuccessStatusCode
            };

            return apiResponse;
        }
        catch (Exception ex)
        {
            throw new Exception($"Usuario/Put: {ex.Message}");
        }
    }

    public async Task<ApiResponseDTO<bool>> PutBloquearAsync(int id)
    {
        try
        {
            // string.Empty is serialized to the JSON text "" as the body. The id in the path is
            // what identifies the user.
            HttpResponseMessage httpResponse = await _httpClient.PutAsJsonAsync($"{apiVersion}/usuario/bloquear/{id}", string.Empty);
            string response = await httpResponse.Content.ReadAsStringAsync();

            ApiResponseDTO<bool> apiResponse = new()
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = response,
                Value = httpResponse.IsSuccessStatusCode
            };

            return apiResponse;
        }
        catch (Exception ex)
        {
            throw new Exception($"Usuario/Bloquear/Put: {ex.Message}");
        }
    }

    public async Task<ApiResponseDTO<bool>> PutDesbloquearAsync(int id)
    {
        try
        {
            // Same shape as PutBloquearAsync but on the desbloquear route, again with "" as the
            // body.
            HttpResponseMessage httpResponse = await _httpClient.PutAsJsonAsync($"{apiVersion}/usuario/desbloquear/{id}", string.Empty);
            string response = await httpResponse.Content.ReadAsStringAsync();

            ApiResponseDTO<bool> apiResponse = new()
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = response,
                Value = httpResponse.IsSuccessStatusCode
            };

            return apiResponse;
        }
        catch (Exception ex)
        {
            throw new Exception($"Usuario/Desbloquear/Put: {ex.Message}");
        }
    }

    public async Task<ApiResponseDTO<bool>> PutRedefinirSenhaAsync(int id, string senha)
    {
        try
        {
            // Both id and senha are interpolated into the path as given, so characters such as /
            // or ? in senha change the route the server receives.
            HttpResponseMessage httpResponse = await _httpClient.PutAsJsonAsync($"{apiVersion}/usuario/redefinirsenha/{id}/{senha}", string.Empty);
            string response = await httpResponse.Content.ReadAsStringAsync();

            ApiResponseDTO<bool> apiResponse = new()
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = response,
                Value = httpResponse.IsSuccessStatusCode
            };

            return apiResponse;
        }
        catch (Exception ex)
        {
            throw new Exception($"Usuario/RedefinirSenha/Put: {ex.Message}");
        }
    }

    public async Task<ApiResponseDTO<bool>> GetExisteAsync(string login)
    {
        try
        {
            // login is placed in the path as given, like senha above.
            HttpResponseMessage httpResponse = await _httpClient.GetAsync($"{apiVersion}/usuario/existe/{login}");
            // The body is read before the status is inspected, so Message holds whatever the
            // server sent, possibly an empty string on 204.
            string response = await httpResponse.Content.ReadAsStringAsync();

            ApiResponseDTO<bool> apiResponse = new()
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = response,
                Value = httpResponse.StatusCode != HttpStatusCode.NoContent && httpResponse.IsSuccessStatusCode
            };

            return apiResponse;
        }
        catch (Exception ex)
        {
            throw new Exception($"Usuario/Existe: {ex.Message}");
        }
    }
}
