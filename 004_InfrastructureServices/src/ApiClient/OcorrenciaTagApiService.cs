using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Infrastructure.Services.ApiClient.Interface;
using System.Net.Http.Json;
using System.Text.Json;

namespace Infrastructure.Services.ApiClient
{
    /// <summary>
    /// Client for the tag occurrence endpoints, using the same response and exception conventions
    /// as the other ApiClient services.
    /// </summary>
    public class OcorrenciaTagApiService(HttpClient httpClient) : ApiServiceBase(httpClient), IOcorrenciaTagApiService
    {
        /// <summary>
        /// Recebe a OcorrenciaTag do Layout
        /// </summary>
        /// <param name="layout"></param>
        /// <returns>Retorna as OcorrenciaTag do Layout</returns>
        public async Task<ApiResponseDTO<OcorrenciaTag>> GetAsync(string layout)
        {
            // layout is concatenated into the path without escaping, so a value containing '/',
            // '?' or '#' changes the route or the query.
            try
            {
                // Envia a solicitação GET
                var httpResponse = await _httpClient.GetAsync(apiVersion + "/ocorrenciatag/" + layout);

                // Verifica se a resposta foi bem-sucedida (status 2xx)
                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // Lê o conteúdo da resposta como string (geralmente é JSON)
                    var responseContent = await httpResponse.Content.ReadAsStringAsync();

                    // Desserializa o JSON para o tipo desejado (ex.: um DTO ou entidade)
                    var returnValue = JsonSerializer.Deserialize<OcorrenciaTag>(responseContent, new JsonSerializerOptions
                    {
                        PropertyNameCaseInsensitive = true // Ignora diferença de maiúsculas/minúsculas nos nomes das propriedades
                    });

                    // Only status 200 is deserialized; other 2xx codes end up in the failure
                    // branch.
                    return new ApiResponseDTO<OcorrenciaTag>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = returnValue // Retorna o objeto desserializado
                    };
                }

                // A 204 yields a fixed message and no Value; other codes carry the server's body
                // text.
                var returnApi = new ApiResponseDTO<OcorrenciaTag>
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == System.Net.HttpStatusCode.NoContent ? "Nenhuma informação está sendo ignorada!" : await httpResponse.Content.ReadAsStringAsync()
                };

                return returnApi;
            }
            catch (Exception ex)
            {
                throw new Exception("OcorrenciaTag/Get: " + ex.Message);
            }
        }

        /// <summary>
        /// Cria uma OcorrenciaTag
        /// </summary>
        /// <param name="ocorrenciaTag"></param>
        /// <returns>Retorna Boolean</returns>
        public async Task<ApiResponseDTO<bool>> PostAsync(OcorrenciaTag ocorrenciaTag)
        {
            // The entity is serialized with the System.Net.Http.Json web defaults (camelCase
            // names), not with the case-insensitive options used for reading.
            try
            {
                var httpResponse = await _httpClient.PostAsJsonAsync(apiVersion + "/ocorrenciatag", ocorrenciaTag);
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
                // Transport or serialization failures lose their type here; only the message is
                // kept.
                throw new Exception("OcorrenciaTag/Post: " + ex.Message);
            }
        }
    }
}
