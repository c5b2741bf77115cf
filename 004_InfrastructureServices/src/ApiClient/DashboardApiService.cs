/*
 * Wraps the dashboard endpoints of a remote HTTP API behind IDashboardApiService. Each method
 * builds a relative route with the inherited apiVersion prefix, sends it through the inherited
 * _httpClient and folds the outcome into an ApiResponseDTO. Reads count only a 200 response as
 * success and deserialize its body case-insensitively. Writes and the delete count any 2xx status
 * as success and keep the response body as the message. Every method catches any exception and
 * rethrows a new Exception whose message is a route label plus the original message, so callers
 * get either a filled ApiResponseDTO or that one exception type.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Utils;
using Infrastructure.Services.ApiClient.Interface;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Pelrifen.Domain.Filters;

namespace Infrastructure.Services.ApiClient
{
    public class DashboardApiService : ApiServiceBase, IDashboardApiService
    {
        /// <summary>
        /// The client is passed to ApiServiceBase, and every method here uses that base's
        /// _httpClient and apiVersion.
        /// </summary>
        public DashboardApiService(HttpClient httpClient) : base(httpClient) { }

        /// <summary>
        /// Fetches one dashboard action by id. A 200 is deserialized into DashboardAcao, and a 204
        /// becomes a failure with a fixed not-found message. Any other status, including other 2xx
        /// codes such as 201, becomes a failure whose Message is the raw response body.
        /// </summary>
        public async Task<ApiResponseDTO<DashboardAcao>> GetAcaoAsync(int dashboardAcaoId)
        {
            try
            {
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/dashboard/acao/{dashboardAcaoId}");

                // IsSuccessStatusCode alone would also accept 204. The explicit OK check keeps an
                // empty 204 body away from JsonSerializer, which throws on empty input, and sends
                // it to the not-found branch instead.
                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    // Case-insensitive matching lets camelCase JSON keys fill PascalCase
                    // properties. A literal JSON null body yields a null Value while IsSuccess is
                    // still true.
                    var data = JsonSerializer.Deserialize<DashboardAcao>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                    return new ApiResponseDTO<DashboardAcao>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = data
                    };
                }
                else
                    return new ApiResponseDTO<DashboardAcao>
                    {
                        IsSuccess = false,
                        StatusCode = httpResponse.StatusCode,
                        Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Dashboard Ação não localizado!" : await httpResponse.Content.ReadAsStringAsync()
                    };
            }
            catch (Exception e)
            {
                // Any failure inside the try, whether network, timeout or JSON, is replaced by a
                // plain Exception that carries only this label and the original message. The
                // original exception is not attached as InnerException.
                throw new Exception($"Dashboard/Acao/Get: {e.Message}");
            }
        }

        /// <summary>
        /// This parameterless overload returns every dashboard action as output DTOs from the
        /// plural route. It uses the same 200/204/other-status handling as the single-id lookup.
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<DashboardAcaoOutputDTO>>> GetAcaoAsync()
        {
            try
            {
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/dashboard/acoes");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    var data = JsonSerializer.Deserialize<ICollection<DashboardAcaoOutputDTO>>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                    return new ApiResponseDTO<ICollection<DashboardAcaoOutputDTO>>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = data
                    };
                }
                else
                    return new ApiResponseDTO<ICollection<DashboardAcaoOutputDTO>>
                    {
                        IsSuccess = false,
                        StatusCode = httpResponse.StatusCode,
                        Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Dashboards Ações não localizados!" : await httpResponse.Content.ReadAsStringAsync()
                    };
            }
            catch (Exception e)
            {
                throw new Exception($"Dashboard/Acoes/Get: {e.Message}");
            }
        }

        /// <summary>
        /// Lists dashboards for the stores and period in the filter. A null filter throws while the
        /// URL is being built, inside the try, so it surfaces as the wrapped exception.
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<DashboardOutputDTO>>> GetAsync(DashboardFilter filter)
        {
            try
            {
                // The query starts with the lojasId fragment built by Conversion.ParameterUrl,
                // followed by both period bounds in yyyy-MM-dd form, so no time of day is sent.
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/dashboard?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&periodoInicial={filter.PeriodoInicial:yyyy-MM-dd}&periodoFinal={filter.PeriodoFinal:yyyy-MM-dd}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    var response = JsonSerializer.Deserialize<ICollection<DashboardOutputDTO>>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                    return new ApiResponseDTO<ICollection<DashboardOutputDTO>>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = response
                    };
                }
                else
                    return new ApiResponseDTO<ICollection<DashboardOutputDTO>>
                    {
                        IsSuccess = false,
                        StatusCode = httpResponse.StatusCode,
                        Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Dashboards não localizados!" : await httpResponse.Content.ReadAsStringAsync()
                    };
            }
            catch (Exception e)
            {
                throw new Exception($"Dashboard/Get: {e.Message}");
            }
        }

        /// <summary>
        /// Creates a dashboard action by posting it as JSON. Value simply mirrors
        /// IsSuccessStatusCode, so any 2xx status counts as success.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> PostAsync(DashboardAcao dashboardAcao)
        {
            try
            {
                var httpResponse = await _httpClient.PostAsJsonAsync($"{apiVersion}/dashboard/acao", dashboardAcao);

                // The body is read on every outcome, so Message holds the server's text for both
                // success and error responses.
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
                throw new Exception($"Dashboard/Acao/Post: {e.Message}");
            }
        }

        /// <summary>
        /// Updates a dashboard action with PUT on the same route the create uses. The URL carries
        /// no id, so the serialized entity is all the server receives.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> PutAsync(DashboardAcao dashboardAcao)
        {
            try
            {
                var httpResponse = await _httpClient.PutAsJsonAsync($"{apiVersion}/dashboard/acao", dashboardAcao);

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
                throw new Exception($"Dashboard/Acao/Put: {e.Message}");
            }
        }

        /// <summary>
        /// Deletes a dashboard action by id, e.g. id 12 sends DELETE to
        /// {apiVersion}/dashboard/acao/12.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> DeleteAsync(int dashboardAcaoId)
        {
            try
            {
                var httpResponse = await _httpClient.DeleteAsync($"{apiVersion}/dashboard/acao/{dashboardAcaoId}");

                // A 204 puts the not-found text in Message, yet IsSuccess and Value stay true
                // because 204 is a 2xx status. Callers that need to tell that case apart must
                // check StatusCode.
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
                throw new Exception($"Dashboard/Acao/Delete: {e.Message}");
            }
        }
    }
}
