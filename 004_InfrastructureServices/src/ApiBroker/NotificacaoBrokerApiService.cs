using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using System.Net.Http.Json;
using System.Text.Json;

namespace Infrastructure.Services.ApiBroker;

/// <summary>
/// Client for the broker that sends notifications; as with the schedule broker, every request
/// carries the key in the X-Api-Key header and the ids travel in the query string.
/// </summary>
public class NotificacaoBrokerApiService : BrokerApiServiceBase, INotificacaoBrokerApiService
{
    public NotificacaoBrokerApiService(string apiUrl, string apiVersion, string securityKey) : base(apiUrl, apiVersion, securityKey) { }

    public Task<ApiResponseDTO<bool>> PostAsync(int empresaId, Post post)
        => SendAsync($"notificacoes/post?empresaid={empresaId}", post, "Post/Notificacao/Post");

    public Task<ApiResponseDTO<bool>> PostAsync(int empresaId, PostComentario postComentario)
        => SendAsync($"notificacoes/postcomentario?empresaid={empresaId}", postComentario, "Post/Notificacao/PostComentario");

    public Task<ApiResponseDTO<bool>> PostAsync(int empresaId, PostReacao postReacao)
        => SendAsync($"notificacoes/postreacao?empresaid={empresaId}", postReacao, "Post/Notificacao/PostReacao");

    public Task<ApiResponseDTO<bool>> PostAsync(int empresaId, int usuarioId, bool edit, Tarefa tarefa)
        => SendAsync($"notificacoes/tarefa?empresaid={empresaId}&usuarioid={usuarioId}&edit={edit}", tarefa, "Post/Notificacao/Tarefa");

    public Task<ApiResponseDTO<bool>> PostAsync(int empresaId, TarefaComentario tarefaComentario)
        => SendAsync($"notificacoes/tarefacomentario?empresaid={empresaId}", tarefaComentario, "Post/Notificacao/TarefaComentario");

    /// <summary>
    /// The status text is added to the query without encoding, as the schedule broker does.
    /// </summary>
    public Task<ApiResponseDTO<bool>> PostAsync(int empresaId, int usuarioId, long tarefaId, string status)
        => SendAsync($"notificacoes/tarefa/status?empresaid={empresaId}&usuarioid={usuarioId}&tarefaid={tarefaId}&status={status}", null, "Post/Notificacao/Tarefa/Status");

    private async Task<ApiResponseDTO<bool>> SendAsync(string route, object? body, string origem)
    {
        try
        {
            using var _httpClient = new HttpClient();
            _httpClient.BaseAddress = new Uri(_apiUrl);
            _httpClient.DefaultRequestHeaders.Add("X-Api-Key", _securityKey);
            HttpResponseMessage httpResponse = body == null
                ? await _httpClient.PostAsync($"{_apiVersion}/{route}", null)
                : await _httpClient.PostAsJsonAsync($"{_apiVersion}/{route}", body);

            string response = await httpResponse.Content.ReadAsStringAsync();
            // Like the schedule broker, only the "mensagem" text of the reply is kept.
            using (JsonDocument documento = JsonDocument.Parse(response))
            {
                response = documento.RootElement.GetProperty("mensagem").GetString()!;
            }

            return new ApiResponseDTO<bool>
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = response,
                Value = httpResponse.IsSuccessStatusCode
            };
        }
        catch (Exception ex)
        {
            throw new Exception($"{origem}: {ex.Message}");
        }
    }
}
