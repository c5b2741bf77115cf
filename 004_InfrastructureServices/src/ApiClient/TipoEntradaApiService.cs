/*
 * Wraps the entry-type endpoints over an injected HttpClient, turning each HTTP reply into an
 * ApiResponseDTO instead of throwing on error status codes. The client and the apiVersion path
 * prefix are inherited from ApiServiceBase, so the base address and headers are whatever that
 * HttpClient was set up with. Lookups deserialize the body case-insensitively only on 200 OK. A
 * 204 No Content maps to a fixed not-found message, and any other status passes the raw body
 * through as Message. Transport and JSON errors are rethrown as an Exception prefixed with the
 * operation name.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Infrastructure.Services.ApiClient.Interface;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;

namespace Infrastructure.Services.ApiClient;

public class TipoEntradaApiService : ApiServiceBase, ITipoEntradaApiService 
{
    public TipoEntradaApiService(HttpClient httpClient) : base(httpClient)
    {
    }

    /// <summary>
    /// IsSuccess and Value both follow IsSuccessStatusCode, so a 204 counts as success while
    /// Message still reads as not found. Callers must look at StatusCode to tell a real delete from
    /// a 204.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> DeleteAsync(int id)
    {
        try
        {
            HttpResponseMessage httpResponse = await _httpClient.DeleteAsync($"{apiVersion}/tipoentrada/{id}");

            ApiResponseDTO<bool> apiResponse = new()
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Tipo Entrada não localizado!" : await httpResponse.Content.ReadAsStringAsync(),
                Value = httpResponse.IsSuccessStatusCode
            };

            return apiResponse;
        }
        catch (Exception ex)
        {
            throw new Exception($"TipoEntrada/Delete: {ex.Message}");
        }
    }

    public async Task<ApiResponseDTO<TipoEntrada>> GetAsync(int id)
    {
        try
        {
            HttpResponseMessage httpResponse = await _httpClient.GetAsync($"{apiVersion}/tipoentrada/{id}");

            // IsSuccessStatusCode alone would also accept 204. The explicit OK check keeps that
            // empty body away from the deserializer, which throws on empty input.
            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                // A body of JSON null deserializes to null, so Value can be null even though
                // IsSuccess is true.
                TipoEntrada? tipoEntrada = JsonSerializer.Deserialize<TipoEntrada>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                return new ApiResponseDTO<TipoEntrada>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = tipoEntrada!
                };
            }

            // Reached for 204 and for every non-2xx status. Value is not set on this path, so
            // callers should read it only after checking IsSuccess.
            ApiResponseDTO<TipoEntrada> apiResponse = new()
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Tipo Entrada não localizado!" : await httpResponse.Content.ReadAsStringAsync()
            };

            return apiResponse;
        }
        catch (Exception ex)
        {
            throw new Exception($"TipoEntrada/Get: {ex.Message}");
        }
    }

    public async Task<ApiResponseDTO<ICollection<TipoEntradaOutputDTO>>> GetAsync(string status)
    {
        try
        {
            // status is a path segment on the plural route, for example "A" requests
            // {apiVersion}/tipoentradas/A, while single-item calls use tipoentrada.
            HttpResponseMessage httpResponse = await _httpClient.GetAsync($"{apiVersion}/tipoentradas/{status}");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                ICollection<TipoEntradaOutputDTO>? tipoEntradaOutputDtos = JsonSerializer.Deserialize<ICollection<TipoEntradaOutputDTO>>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                return new ApiResponseDTO<ICollection<TipoEntradaOutputDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = tipoEntradaOutputDtos!
                };
            }

            ApiResponseDTO<ICollection<TipoEntradaOutputDTO>> apiResponse = new()
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Tipo Entrada(s) não localizado(s)!" : await httpResponse.Content.ReadAsStringAsync()
            };

            return apiResponse;
        }
        catch (Exception ex)
        {
            throw new Exception($"TipoEntradas/Get: {ex.Message}");
        }
    }

    public async Task<ApiResponseDTO<bool>> PostAsync(ICollection<TipoEntrada> tipoEntradas)
    {
        try
        {
            // The whole collection is sent as one JSON array body. The reply body becomes Message
            // whatever the status.
            HttpResponseMessage httpResponse = await _httpClient.PostAsJsonAsync($"{apiVersion}/tipoentradas", tipoEntradas);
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
            throw new Exception($"TipoEntradas/Post: {ex.Message}");
        }
    }
}
