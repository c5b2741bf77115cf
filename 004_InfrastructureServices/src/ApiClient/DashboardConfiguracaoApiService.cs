/*
 * Client for the dashboard configuration endpoints of the remote API, following the same
 * request-and-wrap pattern as the dashboard client. Each method sends one request under the
 * inherited apiVersion prefix and returns an ApiResponseDTO. Reads succeed only on a 200 and
 * deserialize the body case-insensitively; a 204 maps to a fixed not-found message and other
 * statuses to the raw body. Writes come in two forms: a batch form that posts a whole collection
 * to the plural route, and single-item forms that post or put one entity to the singular route.
 * All writes report any 2xx as success. Exceptions are rethrown as a plain Exception prefixed with
 * a route label.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Infrastructure.Services.ApiClient.Interface;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;

namespace Infrastructure.Services.ApiClient
{
    public class DashboardConfiguracaoApiService : ApiServiceBase, IDashboardConfiguracaoApiService
    {
        public DashboardConfiguracaoApiService(HttpClient httpClient) : base(httpClient) { }

        /// <summary>
        /// Returns all configurations as output DTOs. An empty JSON array gives an empty collection
        /// with IsSuccess true, while a 204 gives IsSuccess false.
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<DashboardConfiguracaoOutputDTO>>> GetAsync()
        {
            try
            {
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/dashboard/configuracoes");

                // Requiring exactly 200 keeps an empty 204 body away from JsonSerializer, which
                // would throw on empty input.
                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    // A fresh options object is built on each call. PropertyNameCaseInsensitive
                    // lets camelCase keys bind to PascalCase properties.
                    var dashboardConfiguracoes = JsonSerializer.Deserialize<ICollection<DashboardConfiguracaoOutputDTO>>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                    return new ApiResponseDTO<ICollection<DashboardConfiguracaoOutputDTO>>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = dashboardConfiguracoes
                    };
                }
                else
                    return new ApiResponseDTO<ICollection<DashboardConfiguracaoOutputDTO>>
                    {
                        IsSuccess = false,
                        StatusCode = httpResponse.StatusCode,
                        Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Configurações do Dashboard não localizadas!" : await httpResponse.Content.ReadAsStringAsync()
                    };
            }
            catch (Exception e)
            {
                // The label names the plural route, so its message differs from the one raised by
                // the single-item read.
                throw new Exception($"DashboardConfiguracoes/Get: {e.Message}");
            }
        }

        /// <summary>
        /// Loads one configuration by id as the entity type rather than the output DTO, e.g. id 7
        /// requests {apiVersion}/dashboard/configuracao/7.
        /// </summary>
        public async Task<ApiResponseDTO<DashboardConfiguracao>> GetAsync(int id)
        {
            try
            {
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/dashboard/configuracao/{id}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    var dashboardConfiguracao = JsonSerializer.Deserialize<DashboardConfiguracao>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                    return new ApiResponseDTO<DashboardConfiguracao>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = dashboardConfiguracao
                    };
                }
                else
                    return new ApiResponseDTO<DashboardConfiguracao>
                    {
                        IsSuccess = false,
                        StatusCode = httpResponse.StatusCode,
                        Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Configuração do Dashboard não localizada!" : await httpResponse.Content.ReadAsStringAsync()
                    };
            }
            catch (Exception e)
            {
                throw new Exception($"DashboardConfiguracao/Get: {e.Message}");
            }
        }

        /// <summary>
        /// Batch create: the whole collection is serialized as one JSON array in a single POST, so
        /// one status code covers the entire batch. An empty collection is still sent, as [].
        /// </summary>
        public async Task<ApiResponseDTO<bool>> PostAsync(ICollection<DashboardConfiguracao> dashboardConfiguracoes)
        {
            try
            {
                var httpResponse = await _httpClient.PostAsJsonAsync($"{apiVersion}/dashboard/configuracoes", dashboardConfiguracoes);

                // This is read before the result is built, so Message carries the server text on
                // both success and failure.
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
                throw new Exception($"DashboardConfiguracoes/Post: {e.Message}");
            }
        }

        /// <summary>
        /// Single-item create on the singular route. It differs from the batch overload only in
        /// route and payload shape.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> PostAsync(DashboardConfiguracao dashboardConfiguracao)
        {
            try
            {
                var httpResponse = await _httpClient.PostAsJsonAsync($"{apiVersion}/dashboard/configuracao", dashboardConfiguracao);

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
                throw new Exception($"DashboardConfiguracao/Post: {e.Message}");
            }
        }

        /// <summary>
        /// Sends the entity with PUT to the same singular route as the single create. No id is
        /// placed in the URL.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> PutAsync(DashboardConfiguracao dashboardConfiguracao)
        {
            try
            {
                var httpResponse = await _httpClient.PutAsJsonAsync($"{apiVersion}/dashboard/configuracao", dashboardConfiguracao);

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
                // As in every catch here, only the message of the original exception survives in
                // the rethrown one.
                throw new Exception($"DashboardConfiguracao/Put: {e.Message}");
            }
        }
    }
}
