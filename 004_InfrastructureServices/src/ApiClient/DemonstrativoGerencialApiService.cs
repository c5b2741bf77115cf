/*
 * Wraps the remote API's demonstrativo gerencial endpoints and turns each HTTP exchange into an
 * ApiResponseDTO, so callers inspect that object instead of raw responses. Each method builds a
 * route from the inherited apiVersion prefix and sends it through the inherited _httpClient. It
 * then copies the status code, the body text and, for reads, a deserialized payload into the DTO.
 * Reads count as successful only on exactly 200 OK, while deletes and posts copy
 * IsSuccessStatusCode, so a 204 there still reports success. Any exception raised along the way,
 * including transport and JSON errors, is rethrown as a plain Exception whose message starts with
 * an operation label.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Filters;
using Pelrifen.Domain.Utils;
using Infrastructure.Services.ApiClient.Interface;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;

namespace Infrastructure.Services.ApiClient
{
    /// <summary>
    /// The HttpClient arrives through the primary constructor and goes straight to ApiServiceBase;
    /// the methods below reach it only through the inherited _httpClient field.
    /// </summary>
    public class DemonstrativoGerencialApiService(HttpClient httpClient) : ApiServiceBase(httpClient), IDemonstrativoGerencialApiService
    {
        /// <summary>
        /// Deletes one record by id and optional entradaDadoId. A 204 reply still yields IsSuccess
        /// and Value true, with the fixed "not located" text in place of the body, so a caller that
        /// must tell a deletion from a missing record has to check StatusCode.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> DeleteAsync(int id, int? entradaDadoId)
        {
            try
            {
                // A null entradaDadoId interpolates as an empty string, so id 5 with no
                // entradaDadoId requests ".../demonstrativogerencial/5/" with a trailing slash.
                HttpResponseMessage httpResponse = await _httpClient.DeleteAsync($"{apiVersion}/demonstrativogerencial/{id}/{entradaDadoId}");

                // Value mirrors IsSuccess, so the bool payload carries no extra information beyond
                // the status check.
                return new ApiResponseDTO<bool>()
                {
                    IsSuccess = httpResponse.IsSuccessStatusCode,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Registro não localizado!" : await httpResponse.Content.ReadAsStringAsync(),
                    Value = httpResponse.IsSuccessStatusCode
                };
            }
            catch (Exception ex)
            {
                // The label names the operation; the new exception keeps only the caught message
                // text, not the caught exception object or its type.
                throw new Exception($"DemonstrativoGerencial/Delete: {ex.Message}");
            }
        }

        public async Task<ApiResponseDTO<bool>> DeleteConsolidadoAsync(int id)
        {
            try
            {
                // Uses the same response mapping as DeleteAsync, but the consolidated record is
                // addressed by id alone on the consolidado route.
                HttpResponseMessage httpResponse = await _httpClient.DeleteAsync($"{apiVersion}/demonstrativogerencial/consolidado/{id}");

                return new ApiResponseDTO<bool>()
                {
                    IsSuccess = httpResponse.IsSuccessStatusCode,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Registro não localizado!" : await httpResponse.Content.ReadAsStringAsync(),
                    Value = httpResponse.IsSuccessStatusCode
                };
            }
            catch (Exception ex)
            {
                throw new Exception($"DemonstrativoGerencialConsolidado/Delete: {ex.Message}");
            }
        }

        /// <summary>
        /// Fetches the items of one demonstrativo; a null entradaDadoId leaves the last path
        /// segment empty, as in DeleteAsync.
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<DemonstrativoGerencialItemOutputDTO>>> GetAsync(int id, int? entradaDadoId)
        {
            try
            {
                HttpResponseMessage httpResponse = await _httpClient.GetAsync($"{apiVersion}/demonstrativosgerenciais/itens/{id}/{entradaDadoId}");

                // Exactly 200 is required: a 204 or any other 2xx passes IsSuccessStatusCode but
                // falls through to the failure branch below.
                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    // Case-insensitive matching lets camelCase JSON fill PascalCase properties. A
                    // body holding the JSON literal null would leave Value null while IsSuccess is
                    // true.
                    ICollection<DemonstrativoGerencialItemOutputDTO> todosItens = JsonSerializer.Deserialize<ICollection<DemonstrativoGerencialItemOutputDTO>>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions() { PropertyNameCaseInsensitive = true });

                    return new ApiResponseDTO<ICollection<DemonstrativoGerencialItemOutputDTO>>()
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = todosItens
                    };
                }

                // For 204 the fixed "not located" text is used; for any other non-200 status the
                // server's body text becomes Message.
                return new ApiResponseDTO<ICollection<DemonstrativoGerencialItemOutputDTO>>()
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Itens do Demonstrativo Gerencial não localizados!" : await httpResponse.Content.ReadAsStringAsync()
                };
            }
            catch (Exception ex)
            {
                throw new Exception($"DemonstrativosGerenciaisItens/Get: {ex.Message}");
            }
        }

        /// <summary>
        /// Lists demonstrativos matching the filter's lojas, tipo and period.
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<DemonstrativoGerencialOutputDTO>>> GetAsync(DemonstrativoGerencialFilter filter)
        {
            try
            {
                // The output of Conversion.ParameterUrl for LojasId opens the query string,
                // followed by tipo and the two period bounds. The bounds are formatted as
                // four-digit year, month and day joined by hyphens, so the server receives
                // date-only values with no time part.
                HttpResponseMessage httpResponse = await _httpClient.GetAsync($"{apiVersion}/demonstrativosgerenciais?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&tipo={filter.Tipo}&periodoInicial={filter.PeriodoInicial:yyyy-MM-dd}&periodoFinal={filter.PeriodoFinal:yyyy-MM-dd}");

                // Same 200-only rule as the item read.
                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    ICollection<DemonstrativoGerencialOutputDTO> todosDemonstrativosGerenciais = JsonSerializer.Deserialize<ICollection<DemonstrativoGerencialOutputDTO>>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions() { PropertyNameCaseInsensitive = true });

                    return new ApiResponseDTO<ICollection<DemonstrativoGerencialOutputDTO>>()
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = todosDemonstrativosGerenciais
                    };
                }

                // Same failure mapping as the item read, with a message about the demonstrativos
                // list.
                return new ApiResponseDTO<ICollection<DemonstrativoGerencialOutputDTO>>()
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Demonstrativos Gerenciais não localizados!" : await httpResponse.Content.ReadAsStringAsync()
                };
            }
            catch (Exception ex)
            {
                throw new Exception($"DemonstrativosGerenciais/Get: {ex.Message}");
            }
        }

        /// <summary>
        /// Returns the horizontal view for the filter's lojas and period.
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<DemonstrativoGerencialHorizontalDTO>>> GetHorizontalAsync(DemonstrativoHorizontalFilter filter)
        {
            try
            {
                // Same query shape as the filtered GetAsync, without the tipo parameter.
                HttpResponseMessage httpResponse = await _httpClient.GetAsync($"{apiVersion}/demonstrativosgerenciais/horizontal?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&periodoInicial={filter.PeriodoInicial:yyyy-MM-dd}&periodoFinal={filter.PeriodoFinal:yyyy-MM-dd}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    ICollection<DemonstrativoGerencialHorizontalDTO> demonstrativosGerenciaisHorizontais = JsonSerializer.Deserialize<ICollection<DemonstrativoGerencialHorizontalDTO>>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions() { PropertyNameCaseInsensitive = true });

                    return new ApiResponseDTO<ICollection<DemonstrativoGerencialHorizontalDTO>>()
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = demonstrativosGerenciaisHorizontais
                    };
                }

                return new ApiResponseDTO<ICollection<DemonstrativoGerencialHorizontalDTO>>()
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Demonstrativos Gerenciais não localizados!" : await httpResponse.Content.ReadAsStringAsync()
                };
            }
            catch (Exception ex)
            {
                throw new Exception($"DemonstrativosGerenciais/Horizontal/Get: {ex.Message}");
            }
        }

        /// <summary>
        /// Asks the server to generate demonstrativos from the given EntradaDado, which is
        /// serialized as the JSON request body.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> PostAsync(EntradaDado entradaDado)
        {
            try
            {
                HttpResponseMessage httpResponse = await _httpClient.PostAsJsonAsync($"{apiVersion}/demonstrativogerencial/gerar", entradaDado);

                // The body is read before the status is looked at, so Message holds the server's
                // text on success as well as on failure.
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
                throw new Exception($"DemonstrativosGerenciais/Post: {ex.Message}");
            }
        }

        /// <summary>
        /// Sends the whole list as one JSON array to the consolidar route; one status and one
        /// message cover the entire batch.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> PostAsync(List<DemonstrativoGerencial> demonstrativosGerenciais)
        {
            try
            {
                HttpResponseMessage httpResponse = await _httpClient.PostAsJsonAsync($"{apiVersion}/demonstrativogerencial/consolidar", demonstrativosGerenciais);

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
                // This label matches the Delete label's prefix, so the trailing "Post" is what
                // identifies the operation.
                throw new Exception($"DemonstrativoGerencial/Post: {ex.Message}");
            }
        }
    }
}
