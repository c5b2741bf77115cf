/*
 * Calls the broker's gatilhos endpoint to delete or schedule a job, building a new HttpClient for
 * each call from the URL, version and key kept by the base class. Each method sends the key in an
 * X-Api-Key header, parses the reply body as JSON and keeps only its "mensagem" string as the
 * message. Success and Value both come from the HTTP status alone. Any exception, including one
 * from a body that is not JSON or has no "mensagem", is rethrown as a plain Exception prefixed
 * with the operation name and carrying only the original message.
 */
using Pelrifen.Domain.Dtos;
using System.Net.Http.Headers;
using System.Text.Json;

namespace Infrastructure.Services.ApiBroker;

public class GatilhoBrokerApiService : BrokerApiServiceBase, IGatilhoBrokerApiService
{
    public GatilhoBrokerApiService(string apiUrl, string apiVersion, string securityKey) : base(apiUrl, apiVersion, securityKey) { }

    public async Task<ApiResponseDTO<bool>> DeleteAsync(long jobId)
    {
        try
        {
            using var _httpClient = new HttpClient();
            _httpClient.BaseAddress = new Uri(_apiUrl);
            _httpClient.DefaultRequestHeaders.Add("X-Api-Key", _securityKey);
            // The version is a relative path prefix on the base address, so for example jobId 42
            // requests "{version}/gatilhos?jobid=42".
            HttpResponseMessage httpResponse = await _httpClient.DeleteAsync($"{_apiVersion}/gatilhos?jobid={jobId}");

            string response = await httpResponse.Content.ReadAsStringAsync();
            using (JsonDocument documento = JsonDocument.Parse(response))
            {
                // The raw body is replaced by the "mensagem" value. GetProperty throws when the
                // property is absent, so an error reply without it ends in the catch below rather
                // than in a returned DTO.
                response = documento.RootElement.GetProperty("mensagem").GetString()!;
            }

            ApiResponseDTO<bool> apiResponse = new()
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = response,
                Value = httpResponse.IsSuccessStatusCode
            };

            return apiResponse;
        }
        catch (Exception ex)
        {
            throw new Exception($"Delete/Gatilho: {ex.Message}");
        }
    }

    public async Task<ApiResponseDTO<bool>> PostAsync(long jobId, string agendado)
    {
        try
        {
            using var _httpClient = new HttpClient();
            _httpClient.BaseAddress = new Uri(_apiUrl);
            _httpClient.DefaultRequestHeaders.Add("X-Api-Key", _securityKey);
            // agendado goes into the query string exactly as passed in. The POST sends no content;
            // both values travel in the URL.
            HttpResponseMessage httpResponse = await _httpClient.PostAsync($"{_apiVersion}/gatilhos?jobid={jobId}&agendado={agendado}", null);

            string response = await httpResponse.Content.ReadAsStringAsync();
            using (JsonDocument documento = JsonDocument.Parse(response))
            {
                response = documento.RootElement.GetProperty("mensagem").GetString()!;
            }

            ApiResponseDTO<bool> apiResponse = new()
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = response,
                Value = httpResponse.IsSuccessStatusCode
            };

            return apiResponse;
        }
        catch (Exception ex)
        {
            throw new Exception($"Post/Gatilho: {ex.Message}");
        }
    }
}
