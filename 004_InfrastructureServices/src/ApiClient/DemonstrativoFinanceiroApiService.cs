/*
 * Client for the financial statement endpoints. It deletes statements and consolidated records,
 * reads a statement's items, lists statements by filter or through the horizontal route, and posts
 * to the gerar and consolidar routes. Each method issues one request through the inherited
 * _httpClient under the apiVersion prefix and turns the answer into an ApiResponseDTO. Reads count
 * only a 200 as success and deserialize with case-insensitive names; they map a 204 to a fixed
 * not-found text and pass any other status body through as Message. Deletes and posts treat any
 * 2xx as success. Routes use a singular prefix for deletes and posts and a plural one for reads.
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
    public class DemonstrativoFinanceiroApiService : ApiServiceBase, IDemonstrativoFinanceiroApiService
    {
        public DemonstrativoFinanceiroApiService(HttpClient httpClient) : base(httpClient) { }

        /// <summary>
        /// Deletes one statement, with entradaDadoId optional. When it is null the interpolation
        /// writes nothing, so id 5 with null becomes {apiVersion}/demonstrativofinanceiro/5/ with a
        /// trailing slash.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> DeleteAsync(int id, int? entradaDadoId)
        {
            try
            {
                var httpResponse = await _httpClient.DeleteAsync($"{apiVersion}/demonstrativofinanceiro/{id}/{entradaDadoId}");
                // A 204 sets the not-found message while IsSuccess and Value remain true, since
                // 204 is a success status.
                return new ApiResponseDTO<bool>
                {
                    IsSuccess = httpResponse.IsSuccessStatusCode,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Registro não localizado!" : await httpResponse.Content.ReadAsStringAsync(),
                    Value = httpResponse.IsSuccessStatusCode
                };
            }
            catch (Exception e)
            {
                throw new Exception($"DemonstrativoFinanceiro/Delete: {e.Message}");
            }
        }

        /// <summary>
        /// Deletes by id on the consolidado sub-route. Unlike DeleteAsync, this route takes no
        /// second segment.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> DeleteConsolidadoAsync(int id)
        {
            try
            {
                var httpResponse = await _httpClient.DeleteAsync($"{apiVersion}/demonstrativofinanceiro/consolidado/{id}");
                return new ApiResponseDTO<bool>
                {
                    IsSuccess = httpResponse.IsSuccessStatusCode,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Registro não localizado!" : await httpResponse.Content.ReadAsStringAsync(),
                    Value = httpResponse.IsSuccessStatusCode
                };
            }
            catch (Exception e)
            {
                throw new Exception($"DemonstrativoFinanceiroConsolidado/Delete: {e.Message}");
            }
        }

        /// <summary>
        /// Reads the items of one statement from the plural itens route. The same null rule for
        /// entradaDadoId applies, so id 5 with null requests .../itens/5/.
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<DemonstrativoFinanceiroItemOutputDTO>>> GetAsync(int id, int? entradaDadoId)
        {
            try
            {
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/demonstrativosfinanceiros/itens/{id}/{entradaDadoId}");

                // Only an exact 200 reaches the deserializer. A 204 has no body to parse and goes
                // to the not-found branch.
                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    // Names are matched case-insensitively. A JSON null body leaves Value null
                    // with IsSuccess true.
                    var response = JsonSerializer.Deserialize<ICollection<DemonstrativoFinanceiroItemOutputDTO>>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                    return new ApiResponseDTO<ICollection<DemonstrativoFinanceiroItemOutputDTO>>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = response
                    };
                }
                else
                    return new ApiResponseDTO<ICollection<DemonstrativoFinanceiroItemOutputDTO>>
                    {
                        IsSuccess = false,
                        StatusCode = httpResponse.StatusCode,
                        Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Itens do Demonstrativo Financeiro não localizados!" : await httpResponse.Content.ReadAsStringAsync()
                    };
            }
            catch (Exception e)
            {
                // The label names the items read, which keeps it distinct from the list and
                // horizontal reads.
                throw new Exception($"DemonstrativosFinanceirosItens/Get: {e.Message}");
            }
        }

        /// <summary>
        /// Lists statements matching the filter. Besides stores and period, it also sends
        /// filter.Tipo, written in its ToString form. A null filter fails while the URL is built
        /// and is rethrown wrapped.
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<DemonstrativoFinanceiroOutputDTO>>> GetAsync(DemonstrativoFinanceiroFilter filter)
        {
            try
            {
                // The period bounds use the yyyy-MM-dd custom format: four-digit year, two-digit
                // month and day, no time part. The lojasId fragment from Conversion.ParameterUrl
                // comes first after the question mark.
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/demonstrativosfinanceiros?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&tipo={filter.Tipo}&periodoInicial={filter.PeriodoInicial:yyyy-MM-dd}&periodoFinal={filter.PeriodoFinal:yyyy-MM-dd}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    var response = JsonSerializer.Deserialize<ICollection<DemonstrativoFinanceiroOutputDTO>>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                    return new ApiResponseDTO<ICollection<DemonstrativoFinanceiroOutputDTO>>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = response
                    };
                }
                else
                    return new ApiResponseDTO<ICollection<DemonstrativoFinanceiroOutputDTO>>
                    {
                        IsSuccess = false,
                        StatusCode = httpResponse.StatusCode,
                        Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Demonstrativos Financeiros não localizados!" : await httpResponse.Content.ReadAsStringAsync()
                    };
            }
            catch (Exception e)
            {
                throw new Exception($"DemonstrativosFinanceiros/Get: {e.Message}");
            }
        }

        /// <summary>
        /// Uses the same request shape as the filtered list, but without tipo, sent to the
        /// horizontal sub-route and deserialized into DemonstrativoFinanceiroHorizontalDTO.
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<DemonstrativoFinanceiroHorizontalDTO>>> GetHorizontalAsync(DemonstrativoHorizontalFilter filter)
        {
            try
            {
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/demonstrativosfinanceiros/horizontal?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&periodoInicial={filter.PeriodoInicial:yyyy-MM-dd}&periodoFinal={filter.PeriodoFinal:yyyy-MM-dd}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    var response = JsonSerializer.Deserialize<ICollection<DemonstrativoFinanceiroHorizontalDTO>>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                    return new ApiResponseDTO<ICollection<DemonstrativoFinanceiroHorizontalDTO>>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = response
                    };
                }
                else
                    return new ApiResponseDTO<ICollection<DemonstrativoFinanceiroHorizontalDTO>>
                    {
                        IsSuccess = false,
                        StatusCode = httpResponse.StatusCode,
                        Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Demonstrativos Financeiros não localizados!" : await httpResponse.Content.ReadAsStringAsync()
                    };
            }
            catch (Exception e)
            {
                throw new Exception($"DemonstrativosFinanceiros/Horizontal/Get: {e.Message}");
            }
        }

        /// <summary>
        /// Posts an EntradaDado to the gerar route. The body text is kept as Message whatever the
        /// status, and Value equals IsSuccessStatusCode.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> PostAsync(EntradaDado entradaDado)
        {
            try
            {
                var httpResponse = await _httpClient.PostAsJsonAsync($"{apiVersion}/demonstrativofinanceiro/gerar", entradaDado);

                var resultadoString = await httpResponse.Content.ReadAsStringAsync();

                return new ApiResponseDTO<bool>
                {
                    IsSuccess = httpResponse.IsSuccessStatusCode,
                    StatusCode = httpResponse.StatusCode,
                    Message = resultadoString,
                    Value = httpResponse.IsSuccessStatusCode
                };
            }
            catch (Exception e)
            {
                throw new Exception($"DemonstrativoFinanceiro/Post: {e.Message}");
            }
        }

        /// <summary>
        /// Posts a list of statements as one JSON array to the consolidar route, so a single status
        /// covers the whole list. An empty list is still sent, as [].
        /// </summary>
        public async Task<ApiResponseDTO<bool>> PostAsync(List<DemonstrativoFinanceiro> demonstrativosFinanceiros)
        {
            try
            {
                var httpResponse = await _httpClient.PostAsJsonAsync($"{apiVersion}/demonstrativofinanceiro/consolidar", demonstrativosFinanceiros);

                var resultadoString = await httpResponse.Content.ReadAsStringAsync();

                return new ApiResponseDTO<bool>
                {
                    IsSuccess = httpResponse.IsSuccessStatusCode,
                    StatusCode = httpResponse.StatusCode,
                    Message = resultadoString,
                    Value = httpResponse.IsSuccessStatusCode
                };
            }
            catch (Exception e)
            {
                // This label is identical to the one in the EntradaDado overload, so the message
                // alone does not show which of the two posts failed.
                throw new Exception($"DemonstrativoFinanceiro/Post: {e.Message}");
            }
        }
    }
}
