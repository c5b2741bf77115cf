/*
 * Wraps the HTTP endpoints for GrupoConta records in methods that each return an ApiResponseDTO
 * instead of a raw response. Each method builds its path from the inherited apiVersion prefix,
 * sends the request through the shared _httpClient, and copies the status code into the result.
 * Reads deserialize the body only on 200 OK. Writes and the delete echo the body text as Message
 * and set Value to the success flag. Any exception, from the network or from JSON parsing, is
 * rethrown as a plain Exception whose message starts with the operation name.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Interfaces.ApiServices;
using Pelrifen.Domain.Utils;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;

namespace Pelrifen.Api.Client.Services;

public class GrupoContaApiService : ApiServiceBase, IGrupoContaApiService
{
    /// <summary>
    /// The HttpClient is passed to ApiServiceBase, which exposes it as _httpClient along with the
    /// apiVersion prefix that every path below starts with.
    /// </summary>
    public GrupoContaApiService(HttpClient httpClient) : base(httpClient)
    {
    }

    /// <summary>
    /// Value and IsSuccess both hold the response's success flag, so callers can test either one;
    /// no body is parsed here.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> DeleteAsync(int id)
    {
        try
        {
            HttpResponseMessage httpResponse = await _httpClient.DeleteAsync(apiVersion + $"/grupoconta/{id}");
            // On 204 NoContent, Message is the fixed not-found text even though 204 counts as
            // success, so IsSuccess is true alongside that text; for any other status, Message is
            // the body as read.
            return new ApiResponseDTO<bool>
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Grupo não localizado!" : await httpResponse.Content.ReadAsStringAsync(),
                Value = httpResponse.IsSuccessStatusCode
            };
        }
        catch (Exception ex)
        {
            // Only the message text survives, because the new Exception carries no inner
            // exception, so callers lose the original type and stack trace.
            throw new Exception("GrupoConta/Delete: " + ex.Message);
        }
    }

    public async Task<ApiResponseDTO<GrupoConta>> GetAsync(int id)
    {
        try
        {
            // The int id is formatted into the path, so id 7 requests apiVersion +
            // "/grupoconta/7".
            HttpResponseMessage httpResponse = await _httpClient.GetAsync(apiVersion + $"/grupoconta/{id}");
            // Both checks are needed because IsSuccessStatusCode is true for every 2xx code; with
            // the OK test added, a 204 or 201 falls to the failure branch and Value stays unset.
            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                // Case-insensitive matching lets camelCase JSON fields bind to PascalCase
                // properties. A body of "null" gives a null Value while IsSuccess stays true. An
                // empty or malformed body throws JsonException, which the catch below rewraps.
                var grupoConta = JsonSerializer.Deserialize<GrupoConta>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = true
                });

                return new ApiResponseDTO<GrupoConta>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = grupoConta
                };
            }
            else
            {
                return new ApiResponseDTO<GrupoConta>
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Grupo não localizado!" : await httpResponse.Content.ReadAsStringAsync()
                };
            }
        }
        catch (Exception ex)
        {
            throw new Exception("GrupoConta/Get: " + ex.Message);
        }
    }

    /// <summary>
    /// Lists groups by status and layout, and both strings go into the path unescaped. Status "A"
    /// with layout "B" requests "/gruposcontas/A/B", and a value containing a slash would add an
    /// extra path segment.
    /// </summary>
    public async Task<ApiResponseDTO<ICollection<GrupoContaOutputDTO>>> GetAsync(string status, string layout)
    {
        try
        {
            HttpResponseMessage httpResponse = await _httpClient.GetAsync(apiVersion + $"/gruposcontas/{status}/{layout}");
            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                var grupoConta = JsonSerializer.Deserialize<ICollection<GrupoContaOutputDTO>>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = true
                });

                return new ApiResponseDTO<ICollection<GrupoContaOutputDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = grupoConta
                };
            }
            else
            {
                // This branch is reached for 204 and for any status other than 200, including
                // other 2xx codes, whose body text becomes the Message.
                return new ApiResponseDTO<ICollection<GrupoContaOutputDTO>>
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Grupos não localizados!" : await httpResponse.Content.ReadAsStringAsync()
                };
            }
        }
        catch (Exception ex)
        {
            throw new Exception("GrupoContas/GetAsync: " + ex.Message);
        }
    }

    /// <summary>
    /// Follows the same flow as the two-argument overload, but calls the "/gruposcontas/lista"
    /// route with tipo as a third path segment and reads back the list DTO shape.
    /// </summary>
    public async Task<ApiResponseDTO<ICollection<GrupoContaListaOutputDTO>>> GetAsync(string status, string layout, string tipo)
    {
        try
        {
            HttpResponseMessage httpResponse = await _httpClient.GetAsync(apiVersion + $"/gruposcontas/lista/{status}/{layout}/{tipo}");
            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                var grupoConta = JsonSerializer.Deserialize<ICollection<GrupoContaListaOutputDTO>>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = true
                });

                return new ApiResponseDTO<ICollection<GrupoContaListaOutputDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = grupoConta
                };
            }
            else
            {
                return new ApiResponseDTO<ICollection<GrupoContaListaOutputDTO>>
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Lista de Grupos não localizada!" : await httpResponse.Content.ReadAsStringAsync()
                };
            }
        }
        catch (Exception ex)
        {
            throw new Exception("GrupoContas/Lista/GetAsync: " + ex.Message);
        }
    }

    public async Task<ApiResponseDTO<bool>> PostAsync(GrupoConta grupoConta)
    {
        try
        {
            // PostAsJsonAsync without options serializes the entity with the System.Text.Json web
            // defaults, which use camelCase property names.
            HttpResponseMessage httpResponse = await _httpClient.PostAsJsonAsync($"{apiVersion}/grupoconta", grupoConta);
            // The body is read for every status, so on success Message holds whatever the server
            // returned, not only error text.
            var readAs = await httpResponse.Content.ReadAsStringAsync();
            return new ApiResponseDTO<bool>
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = readAs,
                Value = httpResponse.IsSuccessStatusCode
            };
        }
        catch (Exception ex)
        {
            throw new Exception("GrupoConta/Post: " + ex.Message);
        }
    }

    /// <summary>
    /// Sends the whole collection in one request to "/grupocontas"; the result is one flag for the
    /// batch, with no per-item outcome.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> PostAsync(ICollection<GrupoConta> grupoContas)
    {
        try
        {
            HttpResponseMessage httpResponse = await _httpClient.PostAsJsonAsync($"{apiVersion}/grupocontas", grupoContas);
            var readAs = await httpResponse.Content.ReadAsStringAsync();
            return new ApiResponseDTO<bool>
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = readAs,
                Value = httpResponse.IsSuccessStatusCode
            };
        }
        catch (Exception ex)
        {
            throw new Exception("GrupoContas/Post: " + ex.Message);
        }
    }

    public async Task<ApiResponseDTO<bool>> PutAsync(GrupoConta grupoConta)
    {
        try
        {
            HttpResponseMessage httpResponse = await _httpClient.PutAsJsonAsync($"{apiVersion}/grupoconta", grupoConta);
            var readAs = await httpResponse.Content.ReadAsStringAsync();
            return new ApiResponseDTO<bool>
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = readAs,
                Value = httpResponse.IsSuccessStatusCode
            };
        }
        catch (Exception ex)
        {
            throw new Exception("GrupoConta/Put: " + ex.Message);
        }
    }

    /// <summary>
    /// Sends the ordering entries for one layout in a single PUT, with the layout string inserted
    /// into the path unescaped.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> PutClassificarAsync(ICollection<GrupoContaOrdemDTO> grupoContasOrdem, string layout)
    {
        try
        {
            HttpResponseMessage httpResponse = await _httpClient.PutAsJsonAsync($"{apiVersion}/grupoconta/classificar/{layout}", grupoContasOrdem);
            var readAs = await httpResponse.Content.ReadAsStringAsync();
            return new ApiResponseDTO<bool>
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = readAs,
                Value = httpResponse.IsSuccessStatusCode
            };
        }
        catch (Exception ex)
        {
            throw new Exception("GrupoConta/PutClassificar: " + ex.Message);
        }
    }
}
