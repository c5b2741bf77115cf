using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Infrastructure.Services.ApiClient.Interface;
using System.Net;
using System.Text.Json;

namespace Infrastructure.Services.ApiClient
{
    /// <summary>
    /// Client for the notification endpoints. Every method reports HTTP failures through
    /// ApiResponseDTO and only throws when the call itself fails, with the route name prefixed to
    /// the message.
    /// </summary>
    public class NotificacaoApiService(HttpClient httpClient) : ApiServiceBase(httpClient), INotificacaoApiService
    {
        /// <summary>
        /// Envia uma solicitação PUT para marcar todas as notificações como lidas na API.
        /// </summary>
        /// <returns>True se bem-sucedido (status 2xx), caso contrário, False.</returns>
        public async Task<ApiResponseDTO<bool>> PutAsync()
        {
            // No request body is sent. Success is just the status code, so Value always equals
            // IsSuccess.
            try
            {
                // Cria uma solicitação PUT sem body
                // Definir um Content vazio
                var httpResponse = await _httpClient.PutAsync($"{apiVersion}/notificacao", null);
                // The body is read even on success, so Message holds whatever the server returned,
                // possibly an empty string.
                var readerText = await httpResponse.Content.ReadAsStringAsync();

                return new ApiResponseDTO<bool>
                {
                    IsSuccess = httpResponse.IsSuccessStatusCode,
                    StatusCode = httpResponse.StatusCode,
                    Message = readerText,
                    Value = httpResponse.IsSuccessStatusCode
                };
            }
            catch (Exception ex)
            {
                // Wrapping in a plain Exception keeps only the message, so the original exception
                // type and stack trace are lost; callers can't tell a timeout from a cancellation.
                throw new Exception("Notificacao/Put: " + ex.Message);
            }
        }

        /// <summary>
        /// Recebe a quantidade de Notificação
        /// </summary>
        /// <returns>Retorna a quantidade de Notificação</returns>
        public async Task<ApiResponseDTO<int>> GetAsync()
        {
            // Returns the notification count. A 200 with a body that isn't a JSON number makes
            // Deserialize throw, and that surfaces through the catch below.
            try
            {
                // Envia a solicitação GET
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/notificacoes/contador");

                // Verifica se a resposta foi bem-sucedida (status 2xx)
                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    // Lê o conteúdo da resposta como string (geralmente é JSON)
                    var responseContent = await httpResponse.Content.ReadAsStringAsync();

                    // Desserializa o JSON para o tipo desejado (ex.: um DTO ou entidade)
                    var returnValue = JsonSerializer.Deserialize<int>(responseContent, new JsonSerializerOptions
                    {
                        PropertyNameCaseInsensitive = true // Ignora diferença de maiúsculas/minúsculas nos nomes das propriedades
                    });

                    // Only an exact 200 reaches here; any other 2xx, such as 204, falls through to
                    // the failure branch even though IsSuccessStatusCode was true.
                    return new ApiResponseDTO<int>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = returnValue // Retorna o objeto desserializado
                    };
                }

                // A 204 becomes a failure with a fixed message instead of a count of zero, so
                // callers must treat "no notifications" as IsSuccess false.
                var returnApi = new ApiResponseDTO<int>
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Quantidade de Notificação não localizado!" : await httpResponse.Content.ReadAsStringAsync()
                };

                return returnApi;
            }
            catch (Exception ex)
            {
                throw new Exception("Notificacao/Contador/Get: " + ex.Message);
            }
        }

        /// <summary>
        /// Recebe a lista de Notificação
        /// </summary>
        /// <returns>Retorna uma lista de Notificação</returns>
        public async Task<ApiResponseDTO<ICollection<NotificacaoDTO>>> GetAllAsync(int dias)
        {
            // dias is put into the route as is; zero or negative values are passed through
            // unchecked.
            try
            {
                // Envia a solicitação GET
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/notificacoes/{dias}");

                // Verifica se a resposta foi bem-sucedida (status 2xx)
                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    // Lê o conteúdo da resposta como string (geralmente é JSON)
                    var responseContent = await httpResponse.Content.ReadAsStringAsync();

                    // Desserializa o JSON para o tipo desejado (ex.: um DTO ou entidade)
                    var returnValue = JsonSerializer.Deserialize<ICollection<NotificacaoDTO>>(responseContent, new JsonSerializerOptions
                    {
                        PropertyNameCaseInsensitive = true // Ignora diferença de maiúsculas/minúsculas nos nomes das propriedades
                    });

                    // Value may be null if the server sends the JSON literal null.
                    return new ApiResponseDTO<ICollection<NotificacaoDTO>>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = returnValue // Retorna o objeto desserializado
                    };
                }

                // Same rule as the count: 204 is reported as failure with a fixed message, not as
                // an empty list.
                var returnApi = new ApiResponseDTO<ICollection<NotificacaoDTO>>
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Notificacao sem dados!" : await httpResponse.Content.ReadAsStringAsync()
                };

                return returnApi;
            }
            catch (Exception ex)
            {
                throw new Exception("Notificacao/Get: " + ex.Message);
            }
        }
    }
}
