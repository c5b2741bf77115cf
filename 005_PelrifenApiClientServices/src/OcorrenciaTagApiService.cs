/*
 * Client for the tag occurrence endpoints: GetAsync fetches one OcorrenciaTag by layout name and
 * PostAsync sends one to the server, both through the inherited HttpClient and version prefix.
 * Replies are folded into ApiResponseDTO with the same success, status and message rules as the
 * financial monitoring client, and exceptions are rethrown with an operation label.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Interfaces.ApiServices;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;

namespace Pelrifen.Api.Client.Services
{
    public class OcorrenciaTagApiService : ApiServiceBase, IOcorrenciaTagApiService
    {
        public OcorrenciaTagApiService(HttpClient httpClient) : base(httpClient)
        {
        }

        public async Task<ApiResponseDTO<OcorrenciaTag>> GetAsync(string layout)
        {
            try
            {                
                // The layout value is placed in the path by plain interpolation, with no escaping
                // applied here.
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/ocorrenciatag/{ layout }");

                // Only a 200 is deserialized; a 204 or any other code goes to the error branch
                // with IsSuccess false.
                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    var resultado = JsonSerializer.Deserialize<OcorrenciaTag>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                    return new ApiResponseDTO<OcorrenciaTag>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = resultado
                    };
                }

                #region Erro de requisição

                // A 204 yields the fixed message saying nothing is being ignored instead of the
                // empty body; other statuses return the server's text.
                return new ApiResponseDTO<OcorrenciaTag>
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Nenhuma informação está sendo ignorada!"
                                                                                  : await httpResponse.Content.ReadAsStringAsync()
                };

                #endregion
            }
            catch (Exception erro)
            {
                // Catches any failure, including a JSON parse error from the deserialize step, and
                // keeps only its message behind the label.
                throw new Exception(string.Concat("OcorrenciaTag/Get: ", erro.Message));
            }
        }

        public async Task<ApiResponseDTO<bool>> PostAsync(OcorrenciaTag ocorrenciaTag)
        {
            try
            {
                var httpResponse = await _httpClient.PostAsJsonAsync($"{apiVersion}/ocorrenciatag", ocorrenciaTag);

                // The body is read regardless of status, so the server's reply is returned as
                // Message whether or not the call succeeded, and Value just repeats the success
                // flag.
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
                throw new Exception(string.Concat("OcorrenciaTag/Post: ", erro.Message));
            }
        }
    }
}
