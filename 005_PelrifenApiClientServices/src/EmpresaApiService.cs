/*
 * Wraps the company and store endpoints of a versioned HTTP API in typed calls that return an
 * ApiResponseDTO instead of raw HTTP results. Each read builds a route under apiVersion and sends
 * a GET through the base class's _httpClient. On exactly 200 OK it deserializes the body
 * case-insensitively into Value; 204 No Content gets a fixed not-found message, and any other
 * status passes the response body through as Message. Each write sends JSON by POST or PUT,
 * reports success from IsSuccessStatusCode alone and echoes the body as Message. Any exception,
 * from transport or from deserialization, is rethrown as a plain Exception whose message starts
 * with the operation label.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Interfaces.ApiServices;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;

namespace Pelrifen.Api.Client.Services;
public class EmpresaApiService : ApiServiceBase, IEmpresaApiService
{
    public EmpresaApiService(HttpClient httpClient) : base(httpClient)
    {
    }

    /// <summary>
    /// Fetches one company by company id and store id, which become consecutive path segments; for
    /// example, id 3 and lojaId 7 give {apiVersion}/empresa/3/7.
    /// </summary>
    public async Task<ApiResponseDTO<Empresa>> GetAsync(int id, int lojaId)
    {
        try
        {
            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/empresa/{id}/{lojaId}");

            // Success needs exactly 200, so another 2xx such as 201 passes IsSuccessStatusCode but
            // still falls to the failure branch with its body as Message.
            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                // Case-insensitive matching lets camelCase JSON names fill PascalCase properties.
                // A body of literal null yields a successful response with a null Value, while an
                // empty or malformed body throws JsonException and reaches the catch below.
                var empresa = JsonSerializer.Deserialize<Empresa>(await httpResponse.Content.ReadAsStringAsync(),
                    new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                return new ApiResponseDTO<Empresa> { IsSuccess = true, StatusCode = httpResponse.StatusCode, Value = empresa };
            }

            // For 204 the fixed text stands in for the empty body such a reply carries; for any
            // other status the server's body text becomes Message.
            return new ApiResponseDTO<Empresa>
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Empresa não localizada!" : await httpResponse.Content.ReadAsStringAsync()
            };
        }
        catch (Exception ex)
        {
            // Transport errors, timeouts and JSON failures all end here, and the caller receives a
            // plain Exception holding the label followed by the original message text.
            throw new Exception("Empresa/Get: " + ex.Message);
        }
    }

    /// <summary>
    /// Lists companies under an id- and store-scoped route; for example, 3, 7, "T", "A" give
    /// {apiVersion}/empresas/3/7/T/A. The strings go into the path unescaped, so each must form a
    /// single path segment.
    /// </summary>
    public async Task<ApiResponseDTO<ICollection<EmpresaOutputDTO>>> GetAsync(int id, int lojaid, string tipo, string status)
    {
        try
        {
            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/empresas/{id}/{lojaid}/{tipo}/{status}");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                var empresaOutputs = JsonSerializer.Deserialize<ICollection<EmpresaOutputDTO>>(await httpResponse.Content.ReadAsStringAsync(),
                    new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                return new ApiResponseDTO<ICollection<EmpresaOutputDTO>> { IsSuccess = true, StatusCode = httpResponse.StatusCode, Value = empresaOutputs };
            }

            return new ApiResponseDTO<ICollection<EmpresaOutputDTO>>
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Empresas não localizadas!" : await httpResponse.Content.ReadAsStringAsync()
            };
        }
        catch (Exception ex)
        {
            throw new Exception("Empresas/Get: " + ex.Message);
        }
    }

    /// <summary>
    /// Any call with two string arguments binds here, since the (string, bool) overload cannot take
    /// a string as its second argument.
    /// </summary>
    public async Task<ApiResponseDTO<ICollection<EmpresaOutputDTO>>> GetAsync(string tipo, string status)
    {
        try
        {
            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/empresas/{tipo}/{status}");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                var empresaOutputs = JsonSerializer.Deserialize<ICollection<EmpresaOutputDTO>>(await httpResponse.Content.ReadAsStringAsync(),
                    new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                return new ApiResponseDTO<ICollection<EmpresaOutputDTO>> { IsSuccess = true, StatusCode = httpResponse.StatusCode, Value = empresaOutputs };
            }

            return new ApiResponseDTO<ICollection<EmpresaOutputDTO>>
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Lojas não localizadas!" : await httpResponse.Content.ReadAsStringAsync()
            };
        }
        catch (Exception ex)
        {
            throw new Exception("Empresas/Get: " + ex.Message);
        }
    }

    /// <summary>
    /// A single int argument binds to this store lookup, and two ints bind to the (id, lojaId)
    /// overload above.
    /// </summary>
    public async Task<ApiResponseDTO<Empresa>> GetAsync(int lojaId)
    {
        try
        {
            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/empresa/loja/{lojaId}");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                var loja = JsonSerializer.Deserialize<Empresa>(await httpResponse.Content.ReadAsStringAsync(),
                    new JsonSerializerOptions { PropertyNameCaseInsensitive = true});

                return new ApiResponseDTO<Empresa> { IsSuccess = true, StatusCode = httpResponse.StatusCode, Value = loja };
            }

            return new ApiResponseDTO<Empresa>
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Loja não localizada!" : await httpResponse.Content.ReadAsStringAsync()
            };
        }
        catch (Exception ex)
        {
            throw new Exception("Loja/Get: " + ex.Message);
        }
    }

    /// <summary>
    /// The bool is formatted with bool.ToString, so the route ends in True or False; for example,
    /// status "A" with the default gives {apiVersion}/empresa/lojas/A/False.
    /// </summary>
    public async Task<ApiResponseDTO<ICollection<EmpresaLojaOutputDTO>>> GetAsync(string status, bool aplicarPermissao = false)
    {
        try
        {
            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/empresa/lojas/{status}/{aplicarPermissao}");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                var empresaLojaOutputs = JsonSerializer.Deserialize<ICollection<EmpresaLojaOutputDTO>>(await httpResponse.Content.ReadAsStringAsync(),
                    new JsonSerializerOptions { PropertyNameCaseInsensitive = true});

                return new ApiResponseDTO<ICollection<EmpresaLojaOutputDTO>> { IsSuccess = true, StatusCode = httpResponse.StatusCode, Value = empresaLojaOutputs };
            }

            return new ApiResponseDTO<ICollection<EmpresaLojaOutputDTO>>
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Lojas não localizadas!" : await httpResponse.Content.ReadAsStringAsync()
            };
        }
        catch (Exception ex)
        {
            throw new Exception("Empresa/Lojas/Get: " + ex.Message);
        }
    }

    /// <summary>
    /// Adds a type segment before status under the same /empresa/lojas prefix; for example, ("T",
    /// "A", true) gives {apiVersion}/empresa/lojas/T/A/True.
    /// </summary>
    public async Task<ApiResponseDTO<ICollection<EmpresaLojaOutputDTO>>> GetAsync(string tipo, string status, bool aplicarPermissao)
    {
        try
        {
            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/empresa/lojas/{tipo}/{status}/{aplicarPermissao}");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                var empresaLojaOutputs = JsonSerializer.Deserialize<ICollection<EmpresaLojaOutputDTO>>(await httpResponse.Content.ReadAsStringAsync(),
                    new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                return new ApiResponseDTO<ICollection<EmpresaLojaOutputDTO>> { IsSuccess = true, StatusCode = httpResponse.StatusCode, Value = empresaLojaOutputs };
            }

            return new ApiResponseDTO<ICollection<EmpresaLojaOutputDTO>>
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Lojas não localizadas!" : await httpResponse.Content.ReadAsStringAsync()
            };
        }
        catch (Exception ex)
        {
            throw new Exception("Empresa/Lojas/Get: " + ex.Message);
        }
    }

    /// <summary>
    /// Takes no parameters, reads a fixed route and deserializes items as EmpresaAtivarOutputDTO.
    /// </summary>
    public async Task<ApiResponseDTO<ICollection<EmpresaAtivarOutputDTO>>> GetEmpresaConsultoriaAsync()
    {
        try
        {
            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/empresas/consultoria");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                var empresagerar = JsonSerializer.Deserialize<ICollection<EmpresaAtivarOutputDTO>>(await httpResponse.Content.ReadAsStringAsync(),
                    new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                return new ApiResponseDTO<ICollection<EmpresaAtivarOutputDTO>> { IsSuccess = true, StatusCode = httpResponse.StatusCode, Value = empresagerar };
            }

            return new ApiResponseDTO<ICollection<EmpresaAtivarOutputDTO>>
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Empresa(s) não localizada(s)!" : await httpResponse.Content.ReadAsStringAsync()
            };
        }
        catch (Exception ex)
        {
            throw new Exception("Empresas/Consultoria/Get: " + ex.Message);
        }
    }

    /// <summary>
    /// Sends the whole collection as one JSON array in a single request, so only the overall status
    /// comes back, not a result per item.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> PostAsync(ICollection<Empresa> empresas)
    {
        try
        {
            var httpResponse = await _httpClient.PostAsJsonAsync($"{apiVersion}/empresas", empresas);

            // The body is read for every status, so Message holds whatever the server returned on
            // success as well as on failure.
            var message = await httpResponse.Content.ReadAsStringAsync();

            // IsSuccess and Value both mirror IsSuccessStatusCode, so any 2xx, including 201 or
            // 204, counts as success here, unlike the GET methods, which demand 200.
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
            throw new Exception("Empresas/Post: " + ex.Message);
        }
    }

    /// <summary>
    /// Posts a single Empresa to the singular route, and reports the result the same way as the
    /// collection overload.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> PostAsync(Empresa empresa)
    {
        try
        {
            var httpResponse = await _httpClient.PostAsJsonAsync($"{apiVersion}/empresa", empresa);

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

            throw new Exception("Empresa/Post: " + ex.Message);
        }
    }

    /// <summary>
    /// The replicaLogo flag travels in the path while the Empresa is the JSON body; for example,
    /// true gives {apiVersion}/empresa/True.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> PutAsync(Empresa empresa, bool replicaLogo)
    {
        try
        {
            var httpResponse = await _httpClient.PutAsJsonAsync($"{apiVersion}/empresa/{replicaLogo}", empresa);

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
            throw new Exception("Empresa/Put: " + ex.Message);
        }
    }

    /// <summary>
    /// The ids and the authorization string are all path segments, with autorizacao inserted
    /// unescaped. The body is string.Empty serialized as JSON, which sends the two-character string
    /// "" rather than an empty body.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> PutInativarAsync(int id, int lojaId, string autorizacao)
    {
        try
        {
            var httpResponse = await _httpClient.PutAsJsonAsync($"{apiVersion}/empresa/loja/inativar/{id}/{lojaId}/{autorizacao}", string.Empty);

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
            throw new Exception("Empresa/Loja/Inativar/Put: " + ex.Message);
        }
    }
    /// <summary>
    /// Uses the same path layout, empty JSON string body and result rules as PutInativarAsync, with
    /// reativar in the route.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> PutReativarAsync(int id, int lojaId, string autorizacao)
    {
        try
        {
            var httpResponse = await _httpClient.PutAsJsonAsync($"{apiVersion}/empresa/loja/reativar/{id}/{lojaId}/{autorizacao}", string.Empty);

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
            throw new Exception("Empresa/Loja/Reativar/Put: " + ex.Message);
        }
    }
}
