/*
 * Wraps the HTTP endpoints for financial monitoring records in typed calls returning
 * ApiResponseDTO results, using the inherited _httpClient and apiVersion. Writes report whether
 * the status was 2xx, with the raw response body as the message. Reads deserialize
 * case-insensitively, and only on 200 OK; other statuses come back as failures whose message is a
 * fixed not-found text for 204 or else the body. Any exception is rethrown as a plain Exception
 * carrying a route label and the original message only.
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
    /// Has no fields of its own; each method is a single independent request.
    /// </summary>
    public class MonitoramentoFinanceiroApiService : ApiServiceBase, IMonitoramentoFinanceiroApiService
    {
        public MonitoramentoFinanceiroApiService(HttpClient httpClient) : base(httpClient) { }
        /// <summary>
        /// On 204 the message is "Registro não localizado!", a different text from the one the read
        /// methods use. IsSuccess and Value are still true, because 204 is a 2xx status.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> DeleteAsync(int orcamentoId)
        {
            try
            {
                var httpResponse = await _httpClient.DeleteAsync($"{apiVersion}/monitoramentosfinanceiros/{orcamentoId}");

                var response = new ApiResponseDTO<bool>()
                {
                    IsSuccess = httpResponse.IsSuccessStatusCode,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Registro não localizado!" : await httpResponse.Content.ReadAsStringAsync(),
                    Value = httpResponse.IsSuccessStatusCode
                };
                return response;

            }
            catch (Exception e)
            {

                throw new Exception("MonitoramentosFinanceiros/Delete: " + e.Message);
            }
        }

        /// <summary>
        /// Loads per-day editable rows for a set of stores between two days. The store list goes
        /// through Conversion.ParameterUrl, and the days are formatted yyyy-MM-dd.
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<MonitoramentoFinanceiroEditarDTO>>> GetEditarPorDiaAsync(MonitoramentoFinanceiroEditarFilter filter)
        {

            try
            {
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/monitoramentosfinanceiros/editar/pordia?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&diaInicial={filter.DiaInicial:yyyy-MM-dd}&diaFinal={filter.DiaFinal:yyyy-MM-dd}");

                // Statuses such as 204 fail this test even though they count as successful, so
                // they take the failure branch with a null Value.
                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    // Ler como string (já que a API retorna JSON como string)
                    var apiResponse = await httpResponse.Content.ReadAsStringAsync();

                    // Desserializa a string JSON
                    var dados = JsonSerializer.Deserialize<ICollection<MonitoramentoFinanceiroEditarDTO>>(apiResponse, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                    var response = new ApiResponseDTO<ICollection<MonitoramentoFinanceiroEditarDTO>>()
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = dados
                    };
                    return response;
                }

                return new ApiResponseDTO<ICollection<MonitoramentoFinanceiroEditarDTO>>()
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Dado(s) não localizado(s)!" : await httpResponse.Content.ReadAsStringAsync()
                };

            }
            catch (Exception e)
            {

                throw new Exception("MonitoramentosFinanceiros/Editar/PorDia/Get: " + e.Message);
            }
        }

        /// <summary>
        /// Same pattern as GetEditarPorDiaAsync, but it also sends exibirDetalhes ("True"/"False")
        /// and tipo, and returns the output DTOs.
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<MonitoramentoFinanceiroOutputDTO>>> GetAsync(MonitoramentoFinanceiroFilter filter)
        {

            try
            {
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/monitoramentosfinanceiros?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&exibirDetalhes={filter.ExibirDetalhes}&tipo={filter.Tipo}&diaInicial={filter.DiaInicial:yyyy-MM-dd}&diaFinal={filter.DiaFinal:yyyy-MM-dd}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    // Ler como string (já que a API retorna JSON como string)
                    var apiResponse = await httpResponse.Content.ReadAsStringAsync();

                    // Desserializa a string JSON
                    var dados = JsonSerializer.Deserialize<ICollection<MonitoramentoFinanceiroOutputDTO>>(apiResponse, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                    var response = new ApiResponseDTO<ICollection<MonitoramentoFinanceiroOutputDTO>>()
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = dados
                    };
                    return response;
                }

                return new ApiResponseDTO<ICollection<MonitoramentoFinanceiroOutputDTO>>()
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Dado(s) não localizado(s)!" : await httpResponse.Content.ReadAsStringAsync()
                };

            }
            catch (Exception e)
            {

                throw new Exception("MonitoramentosFinanceiros/Get: " + e.Message);
            }
        }

        /// <summary>
        /// POST and the PutAsync below share the same route and body shape; only the HTTP verb
        /// differs.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> PostAsync(int orcamentoId, List<MonitoramentoFinanceiro> monitoramentosFinanceiros)
        {
            try
            {
                var httpResponse = await _httpClient.PostAsJsonAsync($"{apiVersion}/monitoramentosfinanceiros/{orcamentoId}", monitoramentosFinanceiros);

                var apiResponse = await httpResponse.Content.ReadAsStringAsync();

                var response = new ApiResponseDTO<bool>()
                {
                    IsSuccess = httpResponse.IsSuccessStatusCode,
                    StatusCode = httpResponse.StatusCode,
                    Message = apiResponse,
                    Value = httpResponse.IsSuccessStatusCode
                };
                return response;

            }
            catch (Exception e)
            {

                throw new Exception("MonitoramentosFinanceiros/Post: " + e.Message);
            }
        }

        /// <summary>
        /// The budget id sits in the route here, unlike the lojasId overload, which targets the
        /// "editado" route.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> PutAsync(int orcamentoId, List<MonitoramentoFinanceiro> monitoramentosFinanceiros)
        {
            try
            {
                var httpResponse = await _httpClient.PutAsJsonAsync($"{apiVersion}/monitoramentosfinanceiros/{orcamentoId}", monitoramentosFinanceiros);

                var apiResponse = await httpResponse.Content.ReadAsStringAsync();

                var response = new ApiResponseDTO<bool>()
                {
                    IsSuccess = httpResponse.IsSuccessStatusCode,
                    StatusCode = httpResponse.StatusCode,
                    Message = apiResponse,
                    Value = httpResponse.IsSuccessStatusCode
                };
                return response;

            }
            catch (Exception e)
            {

                throw new Exception("MonitoramentosFinanceiros/Put: " + e.Message);
            }
        }

        /// <summary>
        /// Sends edited rows for several stores at once. The store id list is carried inside the
        /// URL path, not the query string.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> PutAsync(List<int> lojasId, List<MonitoramentoFinanceiroEditadoDTO> monitoramentosFinanceirosEditadoDto)
        {
            try
            {
                // Serialization turns the list into a JSON array, for example ids 1 and 2 become
                // "[1,2]", an empty list becomes "[]" and a null list becomes "null".
                // PropertyNameCaseInsensitive only affects reading JSON, so it has no effect here.
                var jsonUrl = JsonSerializer.Serialize(
                           lojasId,
                           new JsonSerializerOptions { PropertyNameCaseInsensitive = true }
                       );

                // The serialized array is appended as the final path segment, giving a route like
                // "/editado/[1,2]". The edited DTOs go in the JSON body.
                var httpResponse = await _httpClient.PutAsJsonAsync($"{apiVersion}/monitoramentosfinanceiros/editado/" + jsonUrl, monitoramentosFinanceirosEditadoDto);

                var apiResponse = await httpResponse.Content.ReadAsStringAsync();

                var response = new ApiResponseDTO<bool>()
                {
                    IsSuccess = httpResponse.IsSuccessStatusCode,
                    StatusCode = httpResponse.StatusCode,
                    Message = apiResponse,
                    Value = httpResponse.IsSuccessStatusCode
                };
                return response;

            }
            catch (Exception e)
            {

                throw new Exception("MonitoramentoFinanceiro/Editado/Put: " + e.Message);
            }
        }
    }
}
