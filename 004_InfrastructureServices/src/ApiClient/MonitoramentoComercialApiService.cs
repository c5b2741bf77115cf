/*
 * Wraps the HTTP endpoints for commercial monitoring records in typed calls that return
 * ApiResponseDTO results. Each method builds a relative route from the inherited apiVersion and
 * the _httpClient supplied through the constructor. Write calls (POST, PUT, DELETE) turn the
 * response status into a bool result and keep the response body as the message. Read calls
 * deserialize the body only on 200 OK; any other status goes back as a failed DTO whose message is
 * either a fixed not-found text (for 204) or the raw body. Transport and deserialization errors
 * are rethrown as plain Exception objects whose message is prefixed with a route label.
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
    /// Holds no state of its own; every call depends only on the inherited _httpClient and
    /// apiVersion, and each call is independent of the others.
    /// </summary>
    public class MonitoramentoComercialApiService : ApiServiceBase, IMonitoramentoComercialApiService
    {
        /// <summary>
        /// The HttpClient is handed to ApiServiceBase, which exposes it as _httpClient. Every route
        /// here is a relative string, so a client without a BaseAddress makes each call throw, and
        /// that exception is then wrapped by the method's catch block.
        /// </summary>
        public MonitoramentoComercialApiService(HttpClient httpClient) : base(httpClient) { }

        /// <summary>
        /// Sends the whole list as the JSON body of a POST, with the budget id as the last route
        /// segment. The bool result is simply whether the status was in the 2xx range.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> PostAsync(int orcamentoId, List<Monitoramento> monitoramentos)
        {
            try
            {
                var httpResponse = await _httpClient.PostAsJsonAsync($"{apiVersion}/monitoramentoscomerciais/{orcamentoId}", monitoramentos);

                // The body is read for every status, success or failure, so Message carries the
                // server's text either way (an error description on failure, whatever the API
                // returns on success).
                var apiResponse = await httpResponse.Content.ReadAsStringAsync();

                // IsSuccess and Value are always equal here. Callers that need to tell a 200 from
                // a 204 must look at StatusCode.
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

                // Catches network failures, timeouts and serialization errors alike. Only
                // e.Message survives: the new exception has a plain Exception type and no inner
                // exception, so callers cannot catch the original type.
                throw new Exception("MonitoramentoComercial/Post: " + e.Message);
            }
        }

        /// <summary>
        /// Unlike PostAsync, the route carries no budget id, so the records in the body must
        /// identify themselves to the server.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> PutAsync(List<Monitoramento> monitoramentos)
        {
            try
            {
                var httpResponse = await _httpClient.PutAsJsonAsync(apiVersion + "/monitoramentoscomerciais", monitoramentos);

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

                throw new Exception("MonitoramentoComercial/Put: " + e.Message);
            }
        }

        /// <summary>
        /// Updates the per-day merchandising figures of one budget. The day is a path segment, and
        /// the body is the list of DTOs.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> PutEditarDiaMercadologicoAsync(int orcamentoId, DateTime data, List<MonitoramentoMercadologicoDTO> monitoramentoMercadologicosDto)
        {
            try
            {
                // The yyyy-MM-dd format zero-pads month and day, so month 3, day 5 becomes
                // "-03-05" in the route. The time of day on data is dropped.
                var httpResponse = await _httpClient.PutAsJsonAsync($"{apiVersion}/monitoramentoscomerciais/editar/dia/mercadologico/{orcamentoId}/{data:yyyy-MM-dd}", monitoramentoMercadologicosDto);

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

                throw new Exception("Monitoramento/Editar/Dia/Mercadologico/Put: " + e.Message);
            }
        }

        /// <summary>
        /// Same request shape as the per-day edit, but without a date segment, on the "mes" route.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> PutEditarMesMercadologicoAsync(int orcamentoId, List<MonitoramentoMercadologicoDTO> monitoramentoMercadologicosDto)
        {
            try
            {

                var httpResponse = await _httpClient.PutAsJsonAsync($"{apiVersion}/monitoramentoscomerciais/editar/mes/mercadologico/{orcamentoId}", monitoramentoMercadologicosDto);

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

                throw new Exception("Monitoramento/Editar/Mes/Mercadologico/Put: " + e.Message);
            }
        }

        /// <summary>
        /// Sends MonitoramentoEditarMercadologicoDTO items rather than
        /// MonitoramentoMercadologicoDTO. It pairs with GetEditarMercadologicoAsync, which reads
        /// the same DTO type.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> PutEditarMercadologicoAsync(int orcamentoId, List<MonitoramentoEditarMercadologicoDTO> monitoramentoEditarMercadologicoDto)
        {
            try
            {

                var httpResponse = await _httpClient.PutAsJsonAsync($"{apiVersion}/monitoramentoscomerciais/editar/mercadologico/{orcamentoId}", monitoramentoEditarMercadologicoDto);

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

                throw new Exception("Monitoramento/Editar/Mercadologico/Put: " + e.Message);
            }
        }

        /// <summary>
        /// Removes the records of a budget and reports the outcome as a bool.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> DeleteAsync(int orcamentoId)
        {
            try
            {
                var httpResponse = await _httpClient.DeleteAsync($"{apiVersion}/monitoramentoscomerciais/{orcamentoId}");

                // 204 is a 2xx status, so on NoContent IsSuccess and Value are both true while
                // Message holds the not-localized text. The body is read only when the status is
                // something other than 204.
                var response = new ApiResponseDTO<bool>()
                {
                    IsSuccess = httpResponse.IsSuccessStatusCode,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Dado(s) não localizado(s)!" : await httpResponse.Content.ReadAsStringAsync(),
                    Value = httpResponse.IsSuccessStatusCode
                };
                return response;

            }
            catch (Exception e)
            {

                throw new Exception("MonitoramentoComercial/Delete: " + e.Message);
            }
        }

        /// <summary>
        /// Fetches the entities of one budget. The list is populated only when the status is
        /// exactly 200.
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<Monitoramento>>> GetAsync(int orcamentoId)
        {
            try
            {
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/monitoramentoscomerciais/{orcamentoId}");

                // IsSuccessStatusCode alone would also accept 201 or 204. Requiring OK sends those
                // statuses to the failure branch below, so the deserializer never sees an empty
                // 204 body.
                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    // Ler como string (já que a API retorna JSON como string)
                    var apiResponse = await httpResponse.Content.ReadAsStringAsync();

                    // Desserializa a string JSON
                    var dados = JsonSerializer.Deserialize<ICollection<Monitoramento>>(apiResponse, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                    // A body of the JSON literal null deserializes to a null collection, so Value
                    // can be null even when IsSuccess is true.
                    var response = new ApiResponseDTO<ICollection<Monitoramento>>()
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = dados
                    };
                    return response;
                }

                // Covers every non-200 status. Value is left at its default (null), and Message
                // gets the fixed text for 204 or the error body for anything else.
                return new ApiResponseDTO<ICollection<Monitoramento>>()
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Dado(s) não localizado(s)!" : await httpResponse.Content.ReadAsStringAsync()
                };

            }
            catch (Exception e)
            {
                // The catch wraps a JsonException raised by a malformed 200 body in the same way
                // as a network error.
                throw new Exception("MonitoramentosComerciais/Get: " + e.Message);
            }
        }

        /// <summary>
        /// Queries across stores and a date range. All filter values go into the query string, and
        /// the typed output DTOs come back.
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<MonitoramentoComercialOutputDTO>>> GetAsync(MonitoramentoComercialFilter filter)
        {
            try
            {
                // The result of Conversion.ParameterUrl for the store list opens the query,
                // followed by the other parameters joined with &. The bool ExibirDetalhes is
                // written as "True" or "False". The two dates are formatted yyyy-MM-dd, and none
                // of the values is URL-escaped by this interpolation.
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/monitoramentoscomerciais?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&exibirDetalhes={filter.ExibirDetalhes}&tipo={filter.Tipo}&dataInicial={filter.DataInicial:yyyy-MM-dd}&dataFinal={filter.DataFinal:yyyy-MM-dd}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    // Ler como string (já que a API retorna JSON como string)
                    var apiResponse = await httpResponse.Content.ReadAsStringAsync();

                    // Desserializa a string JSON
                    var dados = JsonSerializer.Deserialize<ICollection<MonitoramentoComercialOutputDTO>>(apiResponse, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                    var response = new ApiResponseDTO<ICollection<MonitoramentoComercialOutputDTO>>()
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = dados
                    };
                    return response;
                }

                return new ApiResponseDTO<ICollection<MonitoramentoComercialOutputDTO>>()
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Dado(s) não localizado(s)!" : await httpResponse.Content.ReadAsStringAsync()
                };

            }
            catch (Exception e)
            {
                throw new Exception("MonitoramentosComerciais/Get: " + e.Message);
            }
        }

        /// <summary>
        /// Reads from the "monitoramentos" route prefix rather than "monitoramentoscomerciais". It
        /// returns the per-month merchandising DTOs that PutEditarMesMercadologicoAsync sends back.
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<MonitoramentoMercadologicoDTO>>> GetEditarAsync(int orcamentoId)
        {
            try
            {
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/monitoramentos/editar/mes/{orcamentoId}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    // Ler como string (já que a API retorna JSON como string)
                    var apiResponse = await httpResponse.Content.ReadAsStringAsync();

                    // Desserializa a string JSON
                    var dados = JsonSerializer.Deserialize<ICollection<MonitoramentoMercadologicoDTO>>(apiResponse, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                    var response = new ApiResponseDTO<ICollection<MonitoramentoMercadologicoDTO>>()
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = dados
                    };
                    return response;
                }

                return new ApiResponseDTO<ICollection<MonitoramentoMercadologicoDTO>>()
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Dado(s) não localizado(s)!" : await httpResponse.Content.ReadAsStringAsync()
                };

            }
            catch (Exception e)
            {

                throw new Exception("Monitoramento/Editar/Mes/Get: " + e.Message);
            }
        }

        /// <summary>
        /// An overload with an extra day segment (yyyy-MM-dd); its result matches the payload of
        /// PutEditarDiaMercadologicoAsync.
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<MonitoramentoMercadologicoDTO>>> GetEditarAsync(int orcamentoId, DateTime dia)
        {
            try
            {
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/monitoramentos/editar/dia/{orcamentoId}/{dia:yyyy-MM-dd}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    // Ler como string (já que a API retorna JSON como string)
                    var apiResponse = await httpResponse.Content.ReadAsStringAsync();

                    // Desserializa a string JSON
                    var dados = JsonSerializer.Deserialize<ICollection<MonitoramentoMercadologicoDTO>>(apiResponse, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                    var response = new ApiResponseDTO<ICollection<MonitoramentoMercadologicoDTO>>()
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = dados
                    };
                    return response;
                }

                return new ApiResponseDTO<ICollection<MonitoramentoMercadologicoDTO>>()
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Dado(s) não localizado(s)!" : await httpResponse.Content.ReadAsStringAsync()
                };

            }
            catch (Exception e)
            {

                // This label is the same one used by the per-month overload, so an error message
                // alone does not tell the two calls apart.
                throw new Exception("Monitoramento/Editar/Mes/Get: " + e.Message);
            }
        }

        /// <summary>
        /// Loads the DTOs that PutEditarMercadologicoAsync writes. Its error label is also
        /// "Monitoramento/Editar/Mes/Get".
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<MonitoramentoEditarMercadologicoDTO>>> GetEditarMercadologicoAsync(int orcamentoId)
        {
            try
            {
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/monitoramentos/editar/mercadologico/{orcamentoId}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    // Ler como string (já que a API retorna JSON como string)
                    var apiResponse = await httpResponse.Content.ReadAsStringAsync();

                    // Desserializa a string JSON
                    var dados = JsonSerializer.Deserialize<ICollection<MonitoramentoEditarMercadologicoDTO>>(apiResponse, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                    var response = new ApiResponseDTO<ICollection<MonitoramentoEditarMercadologicoDTO>>()
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = dados
                    };
                    return response;
                }

                return new ApiResponseDTO<ICollection<MonitoramentoEditarMercadologicoDTO>>()
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Dado(s) não localizado(s)!" : await httpResponse.Content.ReadAsStringAsync()
                };

            }
            catch (Exception e)
            {

                throw new Exception("Monitoramento/Editar/Mes/Get: " + e.Message);
            }
        }

        /// <summary>
        /// Fetches the summary-balance rows for one store and one period, both as path segments.
        /// Only a 200 response fills Value.
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<BalanceteSinteticoDTO>>> GetBalanceteSinteticoAsync(int lojaId, DateTime periodo)
        {
            try
            {
                // The full date of periodo is sent as yyyy-MM-dd. Whatever day within the period
                // the caller passes is forwarded unchanged.
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/monitoramentos/balancetesintetico/{lojaId}/{periodo:yyyy-MM-dd}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    // Ler como string (já que a API retorna JSON como string)
                    var apiResponse = await httpResponse.Content.ReadAsStringAsync();

                    // Desserializa a string JSON
                    var dados = JsonSerializer.Deserialize<ICollection<BalanceteSinteticoDTO>>(apiResponse, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                    var response = new ApiResponseDTO<ICollection<BalanceteSinteticoDTO>>()
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = dados
                    };
                    return response;
                }

                return new ApiResponseDTO<ICollection<BalanceteSinteticoDTO>>()
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Dado(s) não localizado(s)!" : await httpResponse.Content.ReadAsStringAsync()
                };

            }
            catch (Exception e)
            {

                throw new Exception("Monitoramentos/BalanceteSintetico/Get: " + e.Message);
            }
        }
    }
}
