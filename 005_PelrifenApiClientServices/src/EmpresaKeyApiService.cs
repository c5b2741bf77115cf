/*
 * Wraps the company key and contract endpoints of the same versioned API, in the same manner as
 * EmpresaApiService. Creating and updating a contract send an EmpresaKeyContratoDTO as JSON. The
 * block, cancel and reactivate calls put only an id and an authorization string in the route. All
 * writes report success from IsSuccessStatusCode and echo the body, while the reads accept only
 * 200 OK as success and give 204 a fixed not-found message. Exceptions are rethrown with an
 * operation label before their message.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Interfaces.ApiServices;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;


namespace Pelrifen.Api.Client.Services;
public class EmpresaKeyApiService : ApiServiceBase, IEmpresaKeyApiService
{
    public EmpresaKeyApiService(HttpClient httpClient) : base(httpClient)
    {
    }

    /// <summary>
    /// Create and update hit the same {apiVersion}/empresakey route with the same DTO, so only the
    /// HTTP method, POST here and PUT below, tells the server which to do.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> PostAsync(EmpresaKeyContratoDTO empresaKeyContratoDto)
    {
        try
        {
            var httpResponse = await _httpClient.PostAsJsonAsync($"{apiVersion}/empresakey", empresaKeyContratoDto);

            var message = await httpResponse.Content.ReadAsStringAsync();

            return new ApiResponseDTO<bool>
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = message,
                Value = httpResponse.IsSuccessStatusCode
            };
        }
        catch (Exception ex)
        {
            throw new Exception("EmpresaKey/Post: " + ex.Message);
        }
    }

    public async Task<ApiResponseDTO<bool>> PutAsync(EmpresaKeyContratoDTO empresaKeyContratoDto)
    {
        try
        {
            var httpResponse = await _httpClient.PutAsJsonAsync($"{apiVersion}/empresakey", empresaKeyContratoDto);

            var message = await httpResponse.Content.ReadAsStringAsync();

            return new ApiResponseDTO<bool>
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = message,
                Value = httpResponse.IsSuccessStatusCode
            };
        }
        catch (Exception ex)
        {
            throw new Exception("EmpresaKey/Put: " + ex.Message);
        }
    }

    /// <summary>
    /// Contract state changes take the id and authorization in the path; for example, id 12 with
    /// autorizacao "abc" gives {apiVersion}/empresakey/contrato/bloquear/12/abc. The body is the
    /// JSON string "", and autorizacao goes in unescaped, so it must be a single path segment.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> PutBloquearAsync(int id, string autorizacao)
    {
        try
        {
            var httpResponse = await _httpClient.PutAsJsonAsync($"{apiVersion}/empresakey/contrato/bloquear/{id}/{autorizacao}", string.Empty);

            var message = await httpResponse.Content.ReadAsStringAsync();

            return new ApiResponseDTO<bool>
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = message,
                Value = httpResponse.IsSuccessStatusCode
            };
        }
        catch (Exception ex)
        {
            throw new Exception("EmpresaKey/Contrato/Bloquear/Put: " + ex.Message);
        }
    }

    /// <summary>
    /// Same layout as the block call, with cancelar in the route.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> PutCancelarAsync(int id, string autorizacao)
    {
        try
        {
            var httpResponse = await _httpClient.PutAsJsonAsync($"{apiVersion}/empresakey/contrato/cancelar/{id}/{autorizacao}", string.Empty);

            var message = await httpResponse.Content.ReadAsStringAsync();

            return new ApiResponseDTO<bool>
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = message,
                Value = httpResponse.IsSuccessStatusCode
            };
        }
        catch (Exception ex)
        {
            throw new Exception("EmpresaKey/Contrato/Cancelar/Put: " + ex.Message);
        }
    }

    /// <summary>
    /// Same layout with reativar; any 2xx sets both IsSuccess and Value to true.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> PutReativarAsync(int id, string autorizacao)
    {
        try
        {
            var httpResponse = await _httpClient.PutAsJsonAsync($"{apiVersion}/empresakey/contrato/reativar/{id}/{autorizacao}", string.Empty);

            var message = await httpResponse.Content.ReadAsStringAsync();

            return new ApiResponseDTO<bool>
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = message,
                Value = httpResponse.IsSuccessStatusCode
            };
        }
        catch (Exception ex)
        {
            throw new Exception("EmpresaKey/Contrato/Reativar/Put: " + ex.Message);
        }
    }

    /// <summary>
    /// The chave string goes directly into the path. Overload choice is fixed by argument type: a
    /// string binds here, an int to the contract lookup and no argument to the list.
    /// </summary>
    public async Task<ApiResponseDTO<EmpresaKey>> GetAsync(string chave)
    {
        try
        {
            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/empresakey/{chave}");

            // Only exactly 200 counts as success. A 204 becomes a failed response with the fixed
            // not-found text, and any other status carries the body as Message.
            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                var empresaKey = JsonSerializer.Deserialize<EmpresaKey>(await httpResponse.Content.ReadAsStringAsync(),
                    new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                return new ApiResponseDTO<EmpresaKey> { IsSuccess = true, StatusCode = httpResponse.StatusCode, Value = empresaKey };
            }

            return new ApiResponseDTO<EmpresaKey>
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Chave não localizada!" : await httpResponse.Content.ReadAsStringAsync()
            };
        }
        catch (Exception ex)
        {
            // JsonException from Deserialize also lands here and surfaces with this label.
            throw new Exception("EmpresaKey/Get: " + ex.Message);
        }
    }

    /// <summary>
    /// Fetches the contract for one company id as an EmpresaKeyContratoDTO, the same type that
    /// PostAsync and PutAsync send.
    /// </summary>
    public async Task<ApiResponseDTO<EmpresaKeyContratoDTO>> GetAsync(int empresaId)
    {
        try
        {
            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/empresakey/contrato/{empresaId}");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                var empresaKey = JsonSerializer.Deserialize<EmpresaKeyContratoDTO>(await httpResponse.Content.ReadAsStringAsync(),
                    new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                return new ApiResponseDTO<EmpresaKeyContratoDTO> { IsSuccess = true, StatusCode = httpResponse.StatusCode, Value = empresaKey };
            }

            return new ApiResponseDTO<EmpresaKeyContratoDTO>
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Contrato não localizada(s)!" : await httpResponse.Content.ReadAsStringAsync()
            };
        }
        catch (Exception ex)
        {
            throw new Exception("EmpresaKey/Contrato/Get: " + ex.Message);
        }
    }

    /// <summary>
    /// Takes no filter and reads the plural route {apiVersion}/empresaskeys. A body of JSON null
    /// yields IsSuccess true with a null Value.
    /// </summary>
    public async Task<ApiResponseDTO<ICollection<EmpresaKeyContratoDTO>>> GetAsync()
    {
        try
        {
            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/empresaskeys");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                var empresaKeys = JsonSerializer.Deserialize<ICollection<EmpresaKeyContratoDTO>>(await httpResponse.Content.ReadAsStringAsync(),
                    new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                return new ApiResponseDTO<ICollection<EmpresaKeyContratoDTO>> { IsSuccess = true, StatusCode = httpResponse.StatusCode, Value = empresaKeys };
            }

            return new ApiResponseDTO<ICollection<EmpresaKeyContratoDTO>>
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Lista de Contratos não localizada(s)!" : await httpResponse.Content.ReadAsStringAsync()
            };
        }
        catch (Exception ex)
        {
            throw new Exception("EmpresasKey/Get: " + ex.Message);
        }
    }
}
