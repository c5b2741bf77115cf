/*
 * Wraps a versioned HTTP API for management statements ("demonstrativo gerencial"): deleting
 * single or consolidated records, reading a statement's items, listing statements by store and
 * period, a horizontal listing, generating statements from an EntradaDado, and consolidating a
 * list of statements. Each method sends one request through the inherited _httpClient, with the
 * inherited apiVersion as the path prefix. It then folds the status code, a success flag and
 * either the response body or a fixed message into an ApiResponseDTO. HTTP error statuses come
 * back as a DTO rather than an exception. Exceptions raised during the call are rethrown as a
 * plain Exception whose message is an operation label plus the original message.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Filters;
using Pelrifen.Domain.Interfaces.ApiServices;
using Pelrifen.Domain.Utils;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;

namespace Pelrifen.Api.Client.Services
{
    /// <summary>
    /// The primary constructor hands the client to ApiServiceBase, which supplies _httpClient and
    /// apiVersion, so this class keeps no state of its own.
    /// </summary>
    public class DemonstrativoGerencialApiService(HttpClient httpClient) : ApiServiceBase(httpClient), IDemonstrativoGerencialApiService
    {     

        /// <summary>
        /// A null entradaDadoId interpolates as an empty segment, so id 5 with no entrada sends
        /// "{apiVersion}/demonstrativogerencial/5/" with a trailing slash. Value just mirrors
        /// IsSuccess.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> DeleteAsync(int id, int? entradaDadoId)
        {
            try
            {
                HttpResponseMessage httpResponse = await _httpClient.DeleteAsync($"{apiVersion}/demonstrativogerencial/{id}/{entradaDadoId}");
                // 204 NoContent is a success status, so that case yields IsSuccess and Value true
                // together with the "not located" message; any other status carries the server's
                // body text as Message.
                ApiResponseDTO<bool> apiResponseDTO = new()
                {
                    IsSuccess = httpResponse.IsSuccessStatusCode,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Registro não localizado!" : await httpResponse.Content.ReadAsStringAsync(),
                    Value = httpResponse.IsSuccessStatusCode
                };
                return apiResponseDTO;
            }
            catch (Exception ex) { throw new Exception($"DemonstrativoGerencial/Delete: {ex.Message}"); }
        }

        /// <summary>
        /// Uses the same result mapping as DeleteAsync but targets the consolidated record by id
        /// alone under the "consolidado" path segment.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> DeleteConsolidadoAsync(int id)
        {
            try
            {
                HttpResponseMessage httpResponse = await _httpClient.DeleteAsync($"{apiVersion}/demonstrativogerencial/consolidado/{id}");
                ApiResponseDTO<bool> apiResponseDTO = new()
                {
                    IsSuccess = httpResponse.IsSuccessStatusCode,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Registro não localizado!" : await httpResponse.Content.ReadAsStringAsync(),
                    Value = httpResponse.IsSuccessStatusCode
                };
                return apiResponseDTO;
            }
            catch (Exception ex) { throw new Exception($"DemonstrativoGerencialConsolidado/Delete: {ex.Message}"); }
        }

        /// <summary>
        /// Reads from the plural "demonstrativosgerenciais/itens" route, while the delete methods
        /// use the singular route; a null entradaDadoId again leaves an empty trailing segment.
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<DemonstrativoGerencialItemOutputDTO>>> GetAsync(int id, int? entradaDadoId)
        {
            try
            {
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/demonstrativosgerenciais/itens/{id}/{entradaDadoId}");
                // Only 200 OK is deserialized; a 204 or any other 2xx status falls through to the
                // failure branch with IsSuccess false, even though the HTTP call succeeded.
                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    // Property names are matched case-insensitively, so camelCase or PascalCase
                    // JSON both bind; a body that is JSON null gives a null Value despite
                    // IsSuccess being true.
                    var demonstrativosGerenciaisItens = JsonSerializer.Deserialize<ICollection<DemonstrativoGerencialItemOutputDTO>>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                    return new ApiResponseDTO<ICollection<DemonstrativoGerencialItemOutputDTO>>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = demonstrativosGerenciaisItens
                    };
                }
                else
                {
                    // For 204 the message is a fixed "items not located" text; for error statuses
                    // it is the raw response body, which may be empty.
                    return new ApiResponseDTO<ICollection<DemonstrativoGerencialItemOutputDTO>>
                    {
                        IsSuccess = false,
                        StatusCode = httpResponse.StatusCode,
                        Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Itens do Demonstrativo Gerencial não localizados!" : await httpResponse.Content.ReadAsStringAsync(),
                    };
                }
            }
            catch (Exception ex) { throw new Exception($"DemonstrativosGerenciaisItens/Get: {ex.Message}"); }
        }

        /// <summary>
        /// Builds the query from the store ids via Conversion.ParameterUrl, then adds tipo and both
        /// period bounds, with the dates formatted as year-month-day using hyphens so that the time
        /// of day is not sent.
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<DemonstrativoGerencialOutputDTO>>> GetAsync(DemonstrativoGerencialFilter filter)
        {
            try
            {
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/demonstrativosgerenciais?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&tipo={filter.Tipo}" +
                    $"&periodoInicial={filter.PeriodoInicial:yyyy-MM-dd}&periodoFinal={filter.PeriodoFinal:yyyy-MM-dd}");
                // Same rule as the items lookup: only 200 OK counts as success and is
                // deserialized.
                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    var demonstrativosGerenciais = JsonSerializer.Deserialize<ICollection<DemonstrativoGerencialOutputDTO>>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                    return new ApiResponseDTO<ICollection<DemonstrativoGerencialOutputDTO>>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = demonstrativosGerenciais
                    };
                }
                else
                {
                    return new ApiResponseDTO<ICollection<DemonstrativoGerencialOutputDTO>>
                    {
                        IsSuccess = false,
                        StatusCode = httpResponse.StatusCode,
                        Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Demonstrativos Gerenciais não localizados!" : await httpResponse.Content.ReadAsStringAsync(),
                    };
                }
            }
            catch (Exception ex) { throw new Exception($"DemonstrativosGerenciais/Get: {ex.Message}"); }
        }

        /// <summary>
        /// The horizontal listing takes the same store and period parameters as the filtered
        /// GetAsync but has no tipo, and it returns DemonstrativoGerencialHorizontalDTO rows.
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<DemonstrativoGerencialHorizontalDTO>>> GetHorizontalAsync(DemonstrativoHorizontalFilter filter)
        {
            try
            {
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/demonstrativosgerenciais/horizontal?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&periodoInicial={filter.PeriodoInicial:yyyy-MM-dd}&periodoFinal={filter.PeriodoFinal:yyyy-MM-dd}");
                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    var demonstrativosGerenciais = JsonSerializer.Deserialize<ICollection<DemonstrativoGerencialHorizontalDTO>>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                    return new ApiResponseDTO<ICollection<DemonstrativoGerencialHorizontalDTO>>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = demonstrativosGerenciais
                    };
                }
                else
                {
                    return new ApiResponseDTO<ICollection<DemonstrativoGerencialHorizontalDTO>>
                    {
                        IsSuccess = false,
                        StatusCode = httpResponse.StatusCode,
                        Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Demonstrativos Gerenciais não localizados!" : await httpResponse.Content.ReadAsStringAsync(),
                    };
                }
            }
            catch (Exception ex) { throw new Exception($"DemonstrativosGerenciais/Horizontal/Get: {ex.Message}"); }
        }

        /// <summary>
        /// Serializes the EntradaDado as the JSON body of a POST to the "gerar" route, asking the
        /// server to generate statements from that input.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> PostAsync(EntradaDado entradaDado)
        {
            try
            {
                HttpResponseMessage httpResponse = await _httpClient.PostAsJsonAsync($"{apiVersion}/demonstrativogerencial/gerar", entradaDado);

                // The body is read regardless of status, so Message holds the server's text on
                // success as well as on failure.
                var message = await httpResponse.Content.ReadAsStringAsync();
                ApiResponseDTO<bool> apiResponseDTO = new()
                {
                    IsSuccess = httpResponse.IsSuccessStatusCode,
                    StatusCode = httpResponse.StatusCode,
                    Message = message,
                    Value = httpResponse.IsSuccessStatusCode
                };
                return apiResponseDTO;
            }
            catch (Exception ex) { throw new Exception($"DemonstrativosGerenciais/Post: {ex.Message}"); }
        }

        /// <summary>
        /// Posts the whole list to the "consolidar" route in a single request; the result mapping
        /// is the same as the generate overload, with Value equal to IsSuccess.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> PostAsync(List<DemonstrativoGerencial> demonstrativosGerenciais)
        {
            try
            {
                HttpResponseMessage httpResponse = await _httpClient.PostAsJsonAsync($"{apiVersion}/demonstrativogerencial/consolidar", demonstrativosGerenciais);

                var message = await httpResponse.Content.ReadAsStringAsync();
                ApiResponseDTO<bool> apiResponseDTO = new()
                {
                    IsSuccess = httpResponse.IsSuccessStatusCode,
                    StatusCode = httpResponse.StatusCode,
                    Message = message,
                    Value = httpResponse.IsSuccessStatusCode
                };
                return apiResponseDTO;
            }
            catch (Exception ex) { throw new Exception($"DemonstrativoGerencial/Post: {ex.Message}"); }
        }

    }
}
