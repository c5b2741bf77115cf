/*
 * Wraps the server's dashboard action routes in typed async calls and turns each HTTP exchange
 * into an ApiResponseDTO, so HTTP error statuses come back as data rather than exceptions. The
 * reads send a GET, parse the text body case-insensitively into Value only on a 200 OK, and
 * otherwise return IsSuccess false. That Message is a fixed not-found text for 204 NoContent and
 * the raw response body for any other status. Writes and the delete take success directly from the
 * status code and return the body as Message. Transport and parse failures are rethrown as a plain
 * Exception whose message starts with the route name.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Filters;
using Pelrifen.Domain.Interfaces.ApiServices;
using Pelrifen.Domain.Utils;

namespace Pelrifen.Api.Client.Services;

/// <summary>
/// Gets _httpClient and the apiVersion path prefix from ApiServiceBase. The class declares no
/// fields of its own, so each call depends only on that shared client and its arguments.
/// </summary>
public class DashboardApiService : ApiServiceBase, IDashboardApiService
{
    public DashboardApiService(HttpClient httpClient) : base(httpClient) { }

    /// <summary>
    /// Returns the full DashboardAcao entity for one id, unlike the parameterless overload below,
    /// which returns a list of output DTOs.
    /// </summary>
    public async Task<ApiResponseDTO<DashboardAcao>> GetAcaoAsync(int dashboardAcaoId)
    {
        try
        {
            var httpResponse = await _httpClient
                .GetAsync($"{apiVersion}/dashboard/acao/{dashboardAcaoId}");

            // IsSuccessStatusCode covers every 2xx code, so the extra OK check sends 204 and any
            // other non-200 success code to the failure branch below. Only a 200 body is ever
            // parsed.
            if (httpResponse.IsSuccessStatusCode &&
                httpResponse.StatusCode == HttpStatusCode.OK)
            {
                var result = await httpResponse.Content.ReadAsStringAsync();
                // Case-insensitive matching lets camelCase JSON fill PascalCase properties. A body
                // of literal null gives a null Value with IsSuccess still true, and malformed JSON
                // throws a JsonException that lands in the catch.
                var dashboardAcao = JsonSerializer.Deserialize<DashboardAcao>(result, new JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = true,
                });

                return new ApiResponseDTO<DashboardAcao>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = dashboardAcao,
                };
            }

            // Reached for every status other than 200. A 204 gets the fixed not-found text, while
            // something like a 400 or 500 carries the server's response body verbatim.
            return new ApiResponseDTO<DashboardAcao>
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == HttpStatusCode.NoContent
                    ? "Dashboard Ação não localizado!"
                    : await httpResponse.Content.ReadAsStringAsync(),
            };
        }
        catch (Exception ex)
        {
            // Only the caught message is carried over; the original exception is not passed as
            // InnerException, so callers see just this type and text. An HttpClient timeout,
            // surfaced as TaskCanceledException, is wrapped here too.
            throw new Exception($"Dashboard/Acao/Get: {ex.Message}");
        }
    }

    public async Task<ApiResponseDTO<ICollection<DashboardAcaoOutputDTO>>> GetAcaoAsync()
    {
        try
        {
            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/dashboard/acoes");

            if (httpResponse.IsSuccessStatusCode &&
                httpResponse.StatusCode == HttpStatusCode.OK)
            {
                var result = await httpResponse.Content.ReadAsStringAsync();
                var dashboardAcoes = JsonSerializer.Deserialize<ICollection<DashboardAcaoOutputDTO>>(result, new JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = true,
                });

                return new ApiResponseDTO<ICollection<DashboardAcaoOutputDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = dashboardAcoes,
                };
            }

            return new ApiResponseDTO<ICollection<DashboardAcaoOutputDTO>>
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == HttpStatusCode.NoContent
                    ? "Dashboards Ações não localizados!"
                    : await httpResponse.Content.ReadAsStringAsync(),
            };
        }
        catch (Exception ex)
        {
            throw new Exception($"Dashboard/Acoes/Get: {ex.Message}");
        }
    }

    public async Task<ApiResponseDTO<ICollection<DashboardOutputDTO>>> GetAsync(DashboardFilter filter)
    {
        try
        {
            // The query starts with whatever Conversion.ParameterUrl emits for the store ids under
            // the name lojasId. It then appends both period bounds in yyyy-MM-dd form, so no
            // time-of-day part reaches the server.
            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/dashboard?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&periodoInicial={filter.PeriodoInicial:yyyy-MM-dd}&periodoFinal={filter.PeriodoFinal:yyyy-MM-dd}");

            if (httpResponse.IsSuccessStatusCode &&
                httpResponse.StatusCode == HttpStatusCode.OK)
            {
                var result = await httpResponse.Content.ReadAsStringAsync();
                var dashboards = JsonSerializer.Deserialize<ICollection<DashboardOutputDTO>>(result, new JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = true,
                });

                return new ApiResponseDTO<ICollection<DashboardOutputDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = dashboards,
                };
            }

            return new ApiResponseDTO<ICollection<DashboardOutputDTO>>
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == HttpStatusCode.NoContent
                    ? "Dashboards não localizados!"
                    : await httpResponse.Content.ReadAsStringAsync(),
            };
        }
        catch (Exception ex)
        {
            throw new Exception($"Dashboard/Get: {ex.Message}");
        }
    }

    /// <summary>
    /// PostAsJsonAsync serializes with the web defaults (camelCase names). Unlike the reads, any
    /// 2xx counts as success, and the body is read and returned as Message whether the call
    /// succeeded or not.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> PostAsync(DashboardAcao dashboardAcao)
    {
        try
        {
            var httpResponse = await _httpClient.PostAsJsonAsync($"{apiVersion}/dashboard/acao", dashboardAcao);
            var result = await httpResponse.Content.ReadAsStringAsync();

            return new ApiResponseDTO<bool>
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = result,
                Value = httpResponse.IsSuccessStatusCode
            };
        }
        catch (Exception ex)
        {
            throw new Exception($"Dashboard/Acao/Post: {ex.Message}");
        }
    }

    /// <summary>
    /// Same contract as PostAsync and the same route, so only the HTTP verb separates update from
    /// create.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> PutAsync(DashboardAcao dashboardAcao)
    {
        try
        {
            var httpResponse = await _httpClient.PutAsJsonAsync($"{apiVersion}/dashboard/acao", dashboardAcao);
            var result = await httpResponse.Content.ReadAsStringAsync();

            return new ApiResponseDTO<bool>
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = result,
                Value = httpResponse.IsSuccessStatusCode
            };
        }
        catch (Exception ex)
        {
            throw new Exception($"Dashboard/Acao/Put: {ex.Message}");
        }
    }

    /// <summary>
    /// 204 NoContent is itself a 2xx code, so a 204 reply sets IsSuccess and Value to true while
    /// Message holds the not-found text. A caller checking only the flag cannot tell that case from
    /// a 200.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> DeleteAsync(int dashboardAcaoId)
    {
        try
        {
            var httpResponse = await _httpClient.DeleteAsync($"{apiVersion}/dashboard/acao/{dashboardAcaoId}");

            return new ApiResponseDTO<bool>
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = httpResponse.StatusCode == HttpStatusCode.NoContent
                    ? "Registro não localizado!"
                    : await httpResponse.Content.ReadAsStringAsync(),
                Value = httpResponse.IsSuccessStatusCode
            };
        }
        catch (Exception ex)
        {
            throw new Exception($"Dashboard/Acao/Delete: {ex.Message}");
        }
    }
}
