/*
 * Client for the remote API's empresa and loja endpoints that converts each HTTP exchange into an
 * ApiResponseDTO. Reads build a route from the inherited apiVersion prefix plus path segments and
 * accept only a 200 OK, deserializing the body case-insensitively. Otherwise they report failure,
 * using a fixed "not located" text for 204 or the server's body for other statuses. Writes send
 * JSON with POST or PUT, read the reply body into Message, and copy IsSuccessStatusCode into both
 * IsSuccess and Value. The GetAsync overloads differ only in parameter types, so the argument
 * types at the call site decide which route is requested.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Infrastructure.Services.ApiClient.Interface;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;

namespace Infrastructure.Services.ApiClient
{
    /// <summary>
    /// The HttpClient is passed through the primary constructor to ApiServiceBase and used below
    /// only as the inherited _httpClient.
    /// </summary>
    public class EmpresaApiService(HttpClient httpClient) : ApiServiceBase(httpClient), IEmpresaApiService
    {
        /// <summary>
        /// Returns one company by id and lojaId, deserialized straight into the Empresa entity
        /// instead of an output DTO.
        /// </summary>
        public async Task<ApiResponseDTO<Empresa>> GetAsync(int id, int lojaId)
        {
            try
            {
                // Both ids become path segments; id 3 and lojaId 7 request ".../empresa/3/7".
                HttpResponseMessage httpResponse = await _httpClient.GetAsync($"{apiVersion}/empresa/{id}/{lojaId}");

                // Only exactly 200 counts as found; a 204 drops to the failure branch and gets the
                // "not located" text.
                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    // Case-insensitive matching maps camelCase JSON onto the entity; a body of the
                    // JSON literal null leaves Value null with IsSuccess true.
                    Empresa empresa = JsonSerializer.Deserialize<Empresa>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions() { PropertyNameCaseInsensitive = true });

                    return new ApiResponseDTO<Empresa>()
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = empresa
                    };
                }

                // For statuses other than 204, the server's body text becomes Message so the
                // caller can show the API's own explanation.
                return new ApiResponseDTO<Empresa>()
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Empresa não localizada!" : await httpResponse.Content.ReadAsStringAsync()
                };
            }
            catch (Exception ex)
            {
                // Only the caught message text is kept, prefixed with the operation label; the
                // caught exception object is not attached.
                throw new Exception($"Empresa/Get: {ex.Message}");
            }
        }

        /// <summary>
        /// Lists companies filtered by all four values as path segments. tipo and status are
        /// inserted as given, so a null string leaves an empty segment, e.g. id 1, lojaid 2, tipo
        /// null and status "A" request ".../empresas/1/2//A".
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<EmpresaOutputDTO>>> GetAsync(int id, int lojaid, string tipo, string status)
        {
            try
            {
                HttpResponseMessage httpResponse = await _httpClient.GetAsync($"{apiVersion}/empresas/{id}/{lojaid}/{tipo}/{status}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    ICollection<EmpresaOutputDTO> todasEmpresas = JsonSerializer.Deserialize<ICollection<EmpresaOutputDTO>>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions() { PropertyNameCaseInsensitive = true });

                    return new ApiResponseDTO<ICollection<EmpresaOutputDTO>>()
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = todasEmpresas
                    };
                }

                return new ApiResponseDTO<ICollection<EmpresaOutputDTO>>()
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Empresas não localizadas!" : await httpResponse.Content.ReadAsStringAsync()
                };
            }
            catch (Exception ex)
            {
                // This label is shared with the two-string overload, so the label alone does not
                // say which of the two calls failed.
                throw new Exception($"Empresas/Get: {ex.Message}");
            }
        }

        /// <summary>
        /// A call with two string arguments binds here rather than to GetAsync(string, bool),
        /// because that overload's second parameter is a bool; the route is
        /// ".../empresas/{tipo}/{status}".
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<EmpresaOutputDTO>>> GetAsync(string tipo, string status)
        {
            try
            {
                HttpResponseMessage httpResponse = await _httpClient.GetAsync($"{apiVersion}/empresas/{tipo}/{status}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    ICollection<EmpresaOutputDTO> todasEmpresas = JsonSerializer.Deserialize<ICollection<EmpresaOutputDTO>>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions() { PropertyNameCaseInsensitive = true });

                    return new ApiResponseDTO<ICollection<EmpresaOutputDTO>>()
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = todasEmpresas
                    };
                }

                return new ApiResponseDTO<ICollection<EmpresaOutputDTO>>()
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Lojas não localizadas!" : await httpResponse.Content.ReadAsStringAsync()
                };
            }
            catch (Exception ex)
            {
                throw new Exception($"Empresas/Get: {ex.Message}");
            }
        }

        /// <summary>
        /// Looks up the company of a loja through the "loja" route segment; a call with a single
        /// int argument picks this overload rather than GetAsync(int, int).
        /// </summary>
        public async Task<ApiResponseDTO<Empresa>> GetAsync(int lojaId)
        {
            try
            {
                HttpResponseMessage httpResponse = await _httpClient.GetAsync($"{apiVersion}/empresa/loja/{lojaId}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    Empresa empresa = JsonSerializer.Deserialize<Empresa>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions() { PropertyNameCaseInsensitive = true });

                    return new ApiResponseDTO<Empresa>()
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = empresa
                    };
                }

                // A 204 here is reported with the "Loja" wording, matching the Loja/Get label
                // below.
                return new ApiResponseDTO<Empresa>()
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Loja não localizada!" : await httpResponse.Content.ReadAsStringAsync()
                };
            }
            catch (Exception ex)
            {
                throw new Exception($"Loja/Get: {ex.Message}");
            }
        }

        /// <summary>
        /// A call with only a status string picks this overload with aplicarPermissao false.
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<EmpresaLojaOutputDTO>>> GetAsync(string status, bool aplicarPermissao = false)
        {
            try
            {
                // bool.ToString yields "True" or "False", so GetAsync("A", true) requests
                // ".../empresa/lojas/A/True".
                HttpResponseMessage httpResponse = await _httpClient.GetAsync($"{apiVersion}/empresa/lojas/{status}/{aplicarPermissao}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    ICollection<EmpresaLojaOutputDTO> todasLojas = JsonSerializer.Deserialize<ICollection<EmpresaLojaOutputDTO>>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions() { PropertyNameCaseInsensitive = true });

                    return new ApiResponseDTO<ICollection<EmpresaLojaOutputDTO>>()
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = todasLojas
                    };
                }

                return new ApiResponseDTO<ICollection<EmpresaLojaOutputDTO>>()
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Lojas não localizadas!" : await httpResponse.Content.ReadAsStringAsync()
                };
            }
            catch (Exception ex)
            {
                throw new Exception($"Empresa/Lojas/Get: {ex.Message}");
            }
        }

        /// <summary>
        /// With three arguments, tipo is inserted before status on the same lojas route.
        /// aplicarPermissao is required here, so a two-string call still goes to the
        /// GetAsync(string, string) overload.
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<EmpresaLojaOutputDTO>>> GetAsync(string tipo, string status, bool aplicarPermissao)
        {
            try
            {
                HttpResponseMessage httpResponse = await _httpClient.GetAsync($"{apiVersion}/empresa/lojas/{tipo}/{status}/{aplicarPermissao}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    ICollection<EmpresaLojaOutputDTO> todasLojas = JsonSerializer.Deserialize<ICollection<EmpresaLojaOutputDTO>>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions() { PropertyNameCaseInsensitive = true });

                    return new ApiResponseDTO<ICollection<EmpresaLojaOutputDTO>>()
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = todasLojas
                    };
                }

                return new ApiResponseDTO<ICollection<EmpresaLojaOutputDTO>>()
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Lojas não localizadas!" : await httpResponse.Content.ReadAsStringAsync()
                };
            }
            catch (Exception ex)
            {
                // Shares its label with the status-only lojas overload.
                throw new Exception($"Empresa/Lojas/Get: {ex.Message}");
            }
        }

        /// <summary>
        /// Takes no arguments and always requests the fixed consultoria route; the payload type is
        /// EmpresaAtivarOutputDTO.
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<EmpresaAtivarOutputDTO>>> GetEmpresaConsultoriaAsync()
        {
            try
            {
                HttpResponseMessage httpResponse = await _httpClient.GetAsync($"{apiVersion}/empresas/consultoria");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    // Deserialized with the same case-insensitive options as the other reads.
                    ICollection<EmpresaAtivarOutputDTO> todasLojas = JsonSerializer.Deserialize<ICollection<EmpresaAtivarOutputDTO>>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions() { PropertyNameCaseInsensitive = true });

                    return new ApiResponseDTO<ICollection<EmpresaAtivarOutputDTO>>()
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = todasLojas
                    };
                }

                return new ApiResponseDTO<ICollection<EmpresaAtivarOutputDTO>>()
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Empresa(s) não localizada(s)!" : await httpResponse.Content.ReadAsStringAsync()
                };
            }
            catch (Exception ex)
            {
                throw new Exception($"Empresas/Consultoria/Get: {ex.Message}");
            }
        }

        /// <summary>
        /// Posts the whole collection as one JSON array to the plural route; a single status and
        /// message cover the batch.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> PostAsync(ICollection<Empresa> empresas)
        {
            try
            {
                HttpResponseMessage httpResponse = await _httpClient.PostAsJsonAsync($"{apiVersion}/empresas", empresas);

                // The body is read whatever the status, so Message carries the server's text on
                // success too.
                string retorno = await httpResponse.Content.ReadAsStringAsync();

                return new ApiResponseDTO<bool>()
                {
                    IsSuccess = httpResponse.IsSuccessStatusCode,
                    StatusCode = httpResponse.StatusCode,
                    Message = retorno,
                    Value = httpResponse.IsSuccessStatusCode
                };
            }
            catch (Exception ex)
            {
                throw new Exception($"Empresas/Post: {ex.Message}");
            }
        }

        /// <summary>
        /// Posts a single Empresa as the JSON body to the singular route, with the same response
        /// mapping as the batch post.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> PostAsync(Empresa empresa)
        {
            try
            {
                HttpResponseMessage httpResponse = await _httpClient.PostAsJsonAsync($"{apiVersion}/empresa", empresa);

                string retorno = await httpResponse.Content.ReadAsStringAsync();

                return new ApiResponseDTO<bool>()
                {
                    IsSuccess = httpResponse.IsSuccessStatusCode,
                    StatusCode = httpResponse.StatusCode,
                    Message = retorno,
                    Value = httpResponse.IsSuccessStatusCode
                };
            }
            catch (Exception ex)
            {
                throw new Exception($"Empresa/Post: {ex.Message}");
            }
        }

        /// <summary>
        /// replicaLogo goes into the path as "True" or "False", while the Empresa itself travels as
        /// the JSON body.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> PutAsync(Empresa empresa, bool replicaLogo)
        {
            try
            {
                HttpResponseMessage httpResponse = await _httpClient.PutAsJsonAsync($"{apiVersion}/empresa/{replicaLogo}", empresa);

                string retorno = await httpResponse.Content.ReadAsStringAsync();

                return new ApiResponseDTO<bool>()
                {
                    IsSuccess = httpResponse.IsSuccessStatusCode,
                    StatusCode = httpResponse.StatusCode,
                    Message = retorno,
                    Value = httpResponse.IsSuccessStatusCode
                };
            }
            catch (Exception ex)
            {
                throw new Exception($"Empresa/Put: {ex.Message}");
            }
        }
        /// <summary>
        /// id, lojaId and autorizacao all travel in the path; the JSON body only carries
        /// string.Empty and no data.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> PutInativarAsync(int id, int lojaId, string autorizacao)
        {
            try
            {
                HttpResponseMessage httpResponse = await _httpClient.PutAsJsonAsync($"{apiVersion}/empresa/loja/inativar/{id}/{lojaId}/{autorizacao}", string.Empty);

                // Read before the status is checked, so a refusal from the server comes back as
                // Message with IsSuccess false.
                string retorno = await httpResponse.Content.ReadAsStringAsync();

                return new ApiResponseDTO<bool>()
                {
                    IsSuccess = httpResponse.IsSuccessStatusCode,
                    StatusCode = httpResponse.StatusCode,
                    Message = retorno,
                    Value = httpResponse.IsSuccessStatusCode
                };
            }
            catch (Exception ex)
            {
                // Label for the inactivation call, kept distinct from the reactivation label.
                throw new Exception($"Empresa/Loja/Inativar/Put: {ex.Message}");
            }
        }

        /// <summary>
        /// Mirrors PutInativarAsync on the reativar route, with the same path parameters, empty
        /// body and response mapping.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> PutReativarAsync(int id, int lojaId, string autorizacao)
        {
            try
            {
                HttpResponseMessage httpResponse = await _httpClient.PutAsJsonAsync($"{apiVersion}/empresa/loja/reativar/{id}/{lojaId}/{autorizacao}", string.Empty);

                string retorno = await httpResponse.Content.ReadAsStringAsync();

                return new ApiResponseDTO<bool>()
                {
                    IsSuccess = httpResponse.IsSuccessStatusCode,
                    StatusCode = httpResponse.StatusCode,
                    Message = retorno,
                    Value = httpResponse.IsSuccessStatusCode
                };
            }
            catch (Exception ex)
            {
                // Label for the reactivation call.
                throw new Exception($"Empresa/Loja/Reativar/Put: {ex.Message}");
            }
        }
    }
}
