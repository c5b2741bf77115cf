/*
 * Wraps the financial monitoring endpoints of the HTTP API behind
 * IMonitoramentoFinanceiroApiService, using the HttpClient and version prefix inherited from
 * ApiServiceBase. Each method builds a route under that prefix, sends one request and maps the
 * reply into an ApiResponseDTO holding a success flag, the status code, and either a deserialized
 * value or a message. The methods share no state besides the client, so they can be called in any
 * order. Any exception raised inside a method is rethrown as a plain Exception whose message
 * starts with a label naming the operation.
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
    public class MonitoramentoFinanceiroApiService : ApiServiceBase, IMonitoramentoFinanceiroApiService
    {
        /// <summary>
        /// The client is handed to the base type, which exposes it as _httpClient; the routes built
        /// below are relative, so the client's base address decides which server they reach.
        /// </summary>
        public MonitoramentoFinanceiroApiService(HttpClient httpClient) : base(httpClient)
        {
        }

        public async Task<ApiResponseDTO<bool>> DeleteAsync(int orcamentoId)
        {
            try
            {
                // Sends DELETE for the given budget id and reads no value back; the boolean result
                // mirrors the status code alone.
                var httpResponse = await _httpClient.DeleteAsync($"{apiVersion}/monitoramentosfinanceiros/{orcamentoId}");

                // HttpClient counts 204 as a success status, so a 204 gives IsSuccess and Value
                // true with the fixed not-found text as Message; any other status, success or
                // failure, passes the response body through as Message.
                return new ApiResponseDTO<bool>
                {
                    IsSuccess = httpResponse.IsSuccessStatusCode,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Registro não localizado!"
                                                                                  : await httpResponse.Content.ReadAsStringAsync(),
                    Value = httpResponse.IsSuccessStatusCode
                };
            }
            catch (Exception erro)
            {
                // Network and cancellation errors from the client land here and are rethrown with
                // the route label prefixed, keeping only the original message text.
                throw new Exception($"MonitoramentosFinanceiros/Delete: { erro.Message }");
            }
        }

        public async Task<ApiResponseDTO<ICollection<MonitoramentoFinanceiroEditarDTO>>> GetEditarPorDiaAsync(MonitoramentoFinanceiroEditarFilter filter)
        {
            try
            {
                // Store ids are turned into query text by Conversion.ParameterUrl under the name
                // lojasId, and both days are written as four-digit year, month and day, so any
                // time of day in the filter is dropped.
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/monitoramentosfinanceiros/editar/pordia?{ Conversion.ParameterUrl(filter.LojasId, "lojasId") }&diaInicial={ filter.DiaInicial:yyyy-MM-dd}&diaFinal={ filter.DiaFinal:yyyy-MM-dd}");

                // Only a 200 is read as data; other 2xx codes such as 204 fall through to the
                // error branch and come back with IsSuccess false.
                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    // Case-insensitive matching lets camelCase JSON names bind to the DTO
                    // properties; malformed JSON throws and is wrapped by the catch below.
                    var resultado = JsonSerializer.Deserialize<ICollection<MonitoramentoFinanceiroEditarDTO>>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                    return new ApiResponseDTO<ICollection<MonitoramentoFinanceiroEditarDTO>>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = resultado
                    };
                }

                #region Erro de requisição

                // A 204 means the query found nothing, so a fixed message replaces the empty body;
                // for every other status the server's body text is passed through.
                return new ApiResponseDTO<ICollection<MonitoramentoFinanceiroEditarDTO>>
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Dado(s) não localizado(s)!"
                                                                                  : await httpResponse.Content.ReadAsStringAsync()
                };

                #endregion
            }
            catch (Exception erro)
            {
                throw new Exception($"MonitoramentosFinanceiros/Editar/PorDia/Get: { erro.Message }");
            }
        }

        public async Task<ApiResponseDTO<ICollection<MonitoramentoFinanceiroOutputDTO>>> GetAsync(MonitoramentoFinanceiroFilter filter)
        {
            try
            {
                // Same query shape as the per-day edit route plus exibirDetalhes and tipo; a bool
                // written by interpolation appears as True or False.
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/monitoramentosfinanceiros?{ Conversion.ParameterUrl(filter.LojasId, "lojasId") }&exibirDetalhes={ filter.ExibirDetalhes }&tipo={ filter.Tipo }&diaInicial={ filter.DiaInicial:yyyy-MM-dd}&diaFinal={ filter.DiaFinal:yyyy-MM-dd}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    var resultado = JsonSerializer.Deserialize<ICollection<MonitoramentoFinanceiroOutputDTO>>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                    return new ApiResponseDTO<ICollection<MonitoramentoFinanceiroOutputDTO>>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = resultado
                    };
                }

                #region Erro de requisição

                return new ApiResponseDTO<ICollection<MonitoramentoFinanceiroOutputDTO>>
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Dado(s) não localizado(s)!"
                                                                                  : await httpResponse.Content.ReadAsStringAsync()
                };

                #endregion
            }
            catch (Exception erro)
            {
                throw new Exception($"MonitoramentosFinanceiros/Get: { erro.Message }");
            }
        }

        public async Task<ApiResponseDTO<bool>> PostAsync(int orcamentoId, List<MonitoramentoFinanceiro> monitoramentosFinanceiros)
        {
            try
            {
                // PostAsJsonAsync serializes the list into the JSON request body, while the budget
                // id goes into the route.
                var httpResponse = await _httpClient.PostAsJsonAsync($"{apiVersion}/monitoramentosfinanceiros/{orcamentoId}", monitoramentosFinanceiros);

                // The body is read for every status, so on success the server's reply text also
                // ends up in Message.
                string resultado = await httpResponse.Content.ReadAsStringAsync();

                return new ApiResponseDTO<bool>
                {
                    IsSuccess = httpResponse.IsSuccessStatusCode,
                    StatusCode = httpResponse.StatusCode,
                    Message = resultado,
                    Value = httpResponse.IsSuccessStatusCode
                };
            }
            catch (Exception erro)
            {
                throw new Exception($"MonitoramentosFinanceiros/Post: { erro.Message }");
            }
        }

        public async Task<ApiResponseDTO<bool>> PutAsync(int orcamentoId, List<MonitoramentoFinanceiro> monitoramentosFinanceiros)
        {
            try
            {
                // Same route and reply handling as PostAsync, with PUT as the only difference.
                var httpResponse = await _httpClient.PutAsJsonAsync($"{apiVersion}/monitoramentosfinanceiros/{orcamentoId}", monitoramentosFinanceiros);

                string resultado = await httpResponse.Content.ReadAsStringAsync();

                return new ApiResponseDTO<bool>
                {
                    IsSuccess = httpResponse.IsSuccessStatusCode,
                    StatusCode = httpResponse.StatusCode,
                    Message = resultado,
                    Value = httpResponse.IsSuccessStatusCode
                };
            }
            catch (Exception erro)
            {
                throw new Exception($"MonitoramentosFinanceiros/Put: { erro.Message }");
            }
        }

        public async Task<ApiResponseDTO<bool>> PutAsync(List<int> lojasId, List<MonitoramentoFinanceiroEditadoDTO> monitoramentosFinanceirosEditadoDto)
        {
            try
            {
                // The store id list is serialized as a JSON array, for example ids 3 and 7 become
                // [3,7], and that text is used as the path segment after editado/.
                var lojas = JsonSerializer.Serialize(lojasId, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                var httpResponse = await _httpClient.PutAsJsonAsync($"{apiVersion}/monitoramentosfinanceiros/editado/{lojas}", monitoramentosFinanceirosEditadoDto);

                string resultado = await httpResponse.Content.ReadAsStringAsync();

                return new ApiResponseDTO<bool>
                {
                    IsSuccess = httpResponse.IsSuccessStatusCode,
                    StatusCode = httpResponse.StatusCode,
                    Message = resultado,
                    Value = httpResponse.IsSuccessStatusCode
                };
            }
            catch (Exception erro)
            {
                // This label uses the singular MonitoramentoFinanceiro, unlike the prefixes of the
                // other methods.
                throw new Exception($"MonitoramentoFinanceiro/Editado/Put: { erro.Message }");
            }
        }
    }
}
