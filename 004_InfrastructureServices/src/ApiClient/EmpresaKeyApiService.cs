/*
 * Wraps a REST API for company keys and their contracts, turning each HTTP exchange into an
 * ApiResponseDTO. Every method builds a route from the apiVersion prefix and sends it through the
 * _httpClient that the ApiServiceBase constructor receives. The write calls (create, update,
 * block, cancel, reactivate) report success only as a bool plus the raw response body. The three
 * GetAsync overloads deserialize the body only on 200 OK and otherwise return the status with a
 * message. Transport or parsing failures are rethrown as a plain Exception whose text is prefixed
 * with the operation name.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Infrastructure.Services.ApiClient.Interface;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using System.Text.Json;

namespace Infrastructure.Services.ApiClient
{
    /// <summary>
    /// The HttpClient handed to the constructor is the only shared state; no method stores per-call
    /// data, so calls do not depend on each other's order.
    /// </summary>
    public class EmpresaKeyApiService : ApiServiceBase, IEmpresaKeyApiService
    {
        /// <summary>
        /// The injected client is passed to the base class, which exposes it to every method here
        /// as _httpClient.
        /// </summary>
        public EmpresaKeyApiService(HttpClient httpClient) : base(httpClient) { }

        /// <summary>
        /// Sends the contract DTO as a JSON body; an HTTP error status is returned in the DTO
        /// rather than thrown.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> PostAsync(EmpresaKeyContratoDTO empresaKeyContratoDto)
        {
            try
            {
                var httpResponse = await _httpClient.PostAsJsonAsync(apiVersion + "/empresakey", empresaKeyContratoDto);

                // The body is read even on failure, so the server's error text reaches the caller
                // in Message; on success it holds whatever the server returned.
                var mensagem = await httpResponse.Content.ReadAsStringAsync();
                // Value duplicates IsSuccess, so a 400 yields IsSuccess false, Value false,
                // StatusCode 400 and Message set to the error body.
                var apiResponseDto = new ApiResponseDTO<bool>
                {
                    IsSuccess = httpResponse.IsSuccessStatusCode,
                    StatusCode = httpResponse.StatusCode,
                    Message = mensagem,
                    Value = httpResponse.IsSuccessStatusCode
                };

                return apiResponseDto;
            }
            catch (Exception ex)
            {
                // Only the message text survives; the original exception type and stack are not
                // attached, so callers see a generic Exception prefixed with the operation.
                throw new Exception($"EmpresaKey/Post: {ex.Message}");
            }
        }

        /// <summary>
        /// Same flow as PostAsync but with PUT on the same route, so the server tells create from
        /// update by verb alone.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> PutAsync(EmpresaKeyContratoDTO empresaKeyContratoDto)
        {
            try
            {
                var httpResponse = await _httpClient.PutAsJsonAsync(apiVersion + "/empresakey", empresaKeyContratoDto);

                var mensagem = await httpResponse.Content.ReadAsStringAsync();
                var apiResponseDto = new ApiResponseDTO<bool>
                {
                    IsSuccess = httpResponse.IsSuccessStatusCode,
                    StatusCode = httpResponse.StatusCode,
                    Message = mensagem,
                    Value = httpResponse.IsSuccessStatusCode
                };

                return apiResponseDto;
            }
            catch (Exception ex)
            {
                throw new Exception($"EmpresaKey/Put: {ex.Message}");
            }
        }

        public async Task<ApiResponseDTO<bool>> PutBloquearAsync(int id, string autorizacao)
        {
            try
            {
                // id and autorizacao go into the path exactly as given; string.Empty is serialized
                // to the JSON literal "" and sent as the body, since PutAsJsonAsync requires a
                // value.
                var httpResponse = await _httpClient.PutAsJsonAsync($"{apiVersion}/empresakey/contrato/bloquear/{id}/{autorizacao}", string.Empty);

                var mensagem = await httpResponse.Content.ReadAsStringAsync();
                var apiResponseDto = new ApiResponseDTO<bool>
                {
                    IsSuccess = httpResponse.IsSuccessStatusCode,
                    StatusCode = httpResponse.StatusCode,
                    Message = mensagem,
                    Value = httpResponse.IsSuccessStatusCode
                };

                return apiResponseDto;
            }
            catch (Exception ex)
            {
                throw new Exception($"EmpresaKey/Contrato/Bloquear/Put: {ex.Message}");
            }
        }

        public async Task<ApiResponseDTO<bool>> PutCancelarAsync(int id, string autorizacao)
        {
            try
            {
                // Identical to the block call except for the cancelar route segment and the error
                // prefix.
                var httpResponse = await _httpClient.PutAsJsonAsync($"{apiVersion}/empresakey/contrato/cancelar/{id}/{autorizacao}", string.Empty);

                var mensagem = await httpResponse.Content.ReadAsStringAsync();
                var apiResponseDto = new ApiResponseDTO<bool>
                {
                    IsSuccess = httpResponse.IsSuccessStatusCode,
                    StatusCode = httpResponse.StatusCode,
                    Message = mensagem,
                    Value = httpResponse.IsSuccessStatusCode
                };

                return apiResponseDto;
            }
            catch (Exception ex)
            {
                throw new Exception($"EmpresaKey/Contrato/Cancelar/Put: {ex.Message}");
            }
        }

        public async Task<ApiResponseDTO<bool>> PutReativarAsync(int id, string autorizacao)
        {
            try
            {
                // Identical to the block call except for the reativar route segment and the error
                // prefix.
                var httpResponse = await _httpClient.PutAsJsonAsync($"{apiVersion}/empresakey/contrato/reativar/{id}/{autorizacao}", string.Empty);

                var mensagem = await httpResponse.Content.ReadAsStringAsync();
                var apiResponseDto = new ApiResponseDTO<bool>
                {
                    IsSuccess = httpResponse.IsSuccessStatusCode,
                    StatusCode = httpResponse.StatusCode,
                    Message = mensagem,
                    Value = httpResponse.IsSuccessStatusCode
                };

                return apiResponseDto;
            }
            catch (Exception ex)
            {
                throw new Exception($"EmpresaKey/Contrato/Reativar/Put: {ex.Message}");
            }
        }

        /// <summary>
        /// Looks up a single EmpresaKey by its key string, which is appended to the route without
        /// encoding.
        /// </summary>
        public async Task<ApiResponseDTO<EmpresaKey>> GetAsync(string chave)
        {
            try
            {
                var httpResponse = await _httpClient.GetAsync(apiVersion + "/empresakey/" + chave);

                // Only 200 counts as found: a 204, although successful, falls to the else branch,
                // as do all error codes.
                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    var result = await httpResponse.Content.ReadAsStringAsync();
                    // Case-insensitive matching lets camelCase JSON names fill PascalCase
                    // properties; a body of null deserializes to a null Value while IsSuccess
                    // stays true.
                    var empresaKey = JsonSerializer.Deserialize<EmpresaKey>(result, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                    var apiResponseDto = new ApiResponseDTO<EmpresaKey>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = empresaKey
                    };

                    return apiResponseDto;
                }
                else
                {
                    // For 204 the fixed "Chave não localizada!" text is used because there is no
                    // body to read; for, say, a 404 or 500 the server's body becomes Message.
                    // Value is left at its default.
                    var apiResponseDto = new ApiResponseDTO<EmpresaKey>
                    {
                        IsSuccess = false,
                        StatusCode = httpResponse.StatusCode,
                        Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Chave não localizada!" : await httpResponse.Content.ReadAsStringAsync()
                    };

                    return apiResponseDto;
                }
            }
            catch (Exception ex)
            {
                throw new Exception($"EmpresaKey/Get: {ex.Message}");
            }
        }

        /// <summary>
        /// Overload keyed by an int company id; it returns that company's contract DTO rather than
        /// the EmpresaKey entity.
        /// </summary>
        public async Task<ApiResponseDTO<EmpresaKeyContratoDTO>> GetAsync(int empresaId)
        {
            try
            {
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/empresakey/contrato/{empresaId}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    var result = await httpResponse.Content.ReadAsStringAsync();
                    var empresaKeyContrato = JsonSerializer.Deserialize<EmpresaKeyContratoDTO>(result, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                    var apiResponseDto = new ApiResponseDTO<EmpresaKeyContratoDTO>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = empresaKeyContrato
                    };

                    return apiResponseDto;
                }
                else
                {
                    var apiResponseDto = new ApiResponseDTO<EmpresaKeyContratoDTO>
                    {
                        IsSuccess = false,
                        StatusCode = httpResponse.StatusCode,
                        Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Contrato não localizada(s)!" : await httpResponse.Content.ReadAsStringAsync()
                    };

                    return apiResponseDto;
                }
            }
            catch (Exception ex)
            {
                throw new Exception($"EmpresaKey/Contrato/Get: {ex.Message}");
            }
        }

        /// <summary>
        /// Parameterless overload that fetches every contract; note the plural empresaskeys route,
        /// unlike the singular one used by the other methods.
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<EmpresaKeyContratoDTO>>> GetAsync()
        {
            try
            {
                var httpResponse = await _httpClient.GetAsync(apiVersion + "/empresaskeys");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    var result = await httpResponse.Content.ReadAsStringAsync();
                    // Deserialized straight into an ICollection; an empty JSON array gives an
                    // empty collection with IsSuccess true, while a 204 goes to the failure branch
                    // instead.
                    var empresasKeysContratos = JsonSerializer.Deserialize<ICollection<EmpresaKeyContratoDTO>>(result, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                    var apiResponseDto = new ApiResponseDTO<ICollection<EmpresaKeyContratoDTO>>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = empresasKeysContratos
                    };

                    return apiResponseDto;
                }
                else
                {
                    var apiResponseDto = new ApiResponseDTO<ICollection<EmpresaKeyContratoDTO>>
                    {
                        IsSuccess = false,
                        StatusCode = httpResponse.StatusCode,
                        Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Lista de Contratos não localizada(s)!" : await httpResponse.Content.ReadAsStringAsync()
                    };

                    return apiResponseDto;
                }
            }
            catch (Exception ex)
            {
                // The prefix is EmpresasKey, plural, which tells this overload's errors apart from
                // the single-key GetAsync.
                throw new Exception($"EmpresasKey/Get: {ex.Message}");
            }
        }
    }
}
