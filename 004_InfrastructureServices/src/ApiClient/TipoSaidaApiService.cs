/*
 * Wraps the exit-type endpoints over an injected HttpClient and reports every HTTP outcome as an
 * ApiResponseDTO rather than an exception. The client and the apiVersion prefix come from
 * ApiServiceBase. Reads deserialize case-insensitively only when the status is exactly 200 OK. A
 * 204 becomes a fixed not-found message, and other statuses pass the raw body through as Message.
 * Transport and JSON failures are rethrown as an Exception whose message starts with the operation
 * name.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Infrastructure.Services.ApiClient.Interface;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;

namespace Infrastructure.Services.ApiClient;

public class TipoSaidaApiService : ApiServiceBase, ITipoSaidaApiService
{
    public TipoSaidaApiService(HttpClient httpClient) : base(httpClient)
    {
    }

    /// <summary>
    /// A 204 is a success status, so this returns IsSuccess and Value true together with the
    /// not-found message. StatusCode is the only way to tell it from a real delete.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> DeleteAsync(int id)
    {
        try
        {
            HttpResponseMessage httpResponse = await _httpClient.DeleteAsync($"{apiVersion}/tiposaida/{id}");

            ApiResponseDTO<bool> apiResponse = new()
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Tipo Saida não localizado!" : await httpResponse.Content.ReadAsStringAsync(),
                Value = httpResponse.IsSuccessStatusCode
            };

            return apiResponse;
        }
        catch (Exception ex)
        {
            throw new Exception($"TipoSaida/Delete: {ex.Message}");
        }
    }

    public async Task<ApiResponseDTO<TipoSaida>> GetAsync(int id)
    {
        try
        {
            HttpResponseMessage httpResponse = await _httpClient.GetAsync($"{apiVersion}/tiposaida/{id}");

            // The exact OK test keeps a 204 out of this branch, because deserializing its empty
            // body would throw.
            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                // If the body is the JSON literal null, Value ends up null while IsSuccess is
                // still true.
                TipoSaida? tipoSaida = JsonSerializer.Deserialize<TipoSaida>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                return new ApiResponseDTO<TipoSaida>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = tipoSaida!
                };
            }

            // Covers 204 and all non-2xx replies. Value is not assigned here.
            ApiResponseDTO<TipoSaida> apiResponse = new()
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Tipo Saida não localizado!" : await httpResponse.Content.ReadAsStringAsync()
            };

            return apiResponse;
        }
        catch (Exception ex)
        {
            throw new Exception($"TipoSaida/Get: {ex.Message}");
        }
    }

    public async Task<ApiResponseDTO<ICollection<TipoSaidaOutputDTO>>> GetAsync(string status)
    {
        try
        {
            // status is inserted as a path segment, so "I" requests {apiVersion}/tiposaidas/I on
            // the plural route.
            HttpResponseMessage httpResponse = await _httpClient.GetAsync($"{apiVersion}/tiposaidas/{status}");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                ICollection<TipoSaidaOutputDTO>? tipoSaidaOutputDtos = JsonSerializer.Deserialize<ICollection<TipoSaidaOutputDTO>>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                return new ApiResponseDTO<ICollection<TipoSaidaOutputDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = tipoSaidaOutputDtos!
                };
            }

            ApiResponseDTO<ICollection<TipoSaidaOutputDTO>> apiResponse = new()
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Tipo Saida(s) não localizado(s)!" : await httpResponse.Content.ReadAsStringAsync()
            };

            return apiResponse;
        }
        catch (Exception ex)
        {
            throw new Exception($"TipoSaidas/Get: {ex.Message}");
        }
    }

    public async Task<ApiResponseDTO<bool>> PostAsync(ICollection<TipoSaida> tipoSaidas)
    {
        try
        {
            // The collection is serialized as a single JSON array. The raw reply becomes Message
            // on success and failure alike.
            HttpResponseMessage httpResponse = await _httpClient.PostAsJsonAsync($"{apiVersion}/tiposaidas", tipoSaidas);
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
            throw new Exception($"TipoSaidas/Post: {ex.Message}");
        }
    }
}
