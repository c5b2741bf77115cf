using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Filters;
using Pelrifen.Domain.Utils;
using Infrastructure.Services.ApiClient.Interface;
using System.Net.Http.Json;
using System.Text.Json;

namespace Infrastructure.Services.ApiClient
{
    /// <summary>
    /// Client for the budget endpoints. HTTP errors come back in ApiResponseDTO; transport and
    /// deserialization errors are rethrown as Exception with a route-named prefix.
    /// </summary>
    public class OrcamentoApiService(HttpClient httpClient) : ApiServiceBase(httpClient), IOrcamentoApiService
    {
        /// <summary>
        /// Cria um Orçamento
        /// </summary>
        /// <param name="orcamento"></param>
        /// <returns>Retorna Boolean</returns>
        public async Task<ApiResponseDTO<bool>> PostAsync(Orcamento orcamento)
        {
            // Value mirrors IsSuccess; the created budget or its id is not read back, only the raw
            // body in Message.
            try
            {
                var httpResponse = await _httpClient.PostAsJsonAsync(apiVersion + "/orcamento", orcamento);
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
                throw new Exception("Orcamento/Post: " + ex.Message);
            }
        }

        /// <summary>
        /// Edita um Orçamento
        /// </summary>
        /// <param name="orcamento"></param>
        /// <returns>Retorna Boolean</returns>
        public async Task<ApiResponseDTO<bool>> PutAsync(Orcamento orcamento)
        {
            // Uses the same route as the POST; the HTTP verb decides between create and edit, so
            // the budget id is expected inside the body.
            try
            {
                var httpResponse = await _httpClient.PutAsJsonAsync(apiVersion + "/orcamento", orcamento);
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
                throw new Exception("Orcamento/Put: " + ex.Message);
            }
        }

        /// <summary>
        /// Cria um Orçamento Itens
        /// </summary>
        /// <param name="orcamentoId"></param>
        /// <param name="orcamentoItens"></param>
        /// <returns>Retorna Boolean</returns>
        public async Task<ApiResponseDTO<bool>> PostItensAsync(int orcamentoId, ICollection<OrcamentoItem> orcamentoItens)
        {
            // orcamentoId goes in the route and the items in the body; the shown code doesn't
            // check that the items belong to that budget. An empty collection is still sent as [].
            try
            {
                var httpResponse = await _httpClient.PostAsJsonAsync($"{apiVersion}/orcamento/itens/{orcamentoId}",orcamentoItens);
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
                throw new Exception("Orcamento/Itens/Post: " + ex.Message);
            }
            
        }
        
        /// <summary>
        /// Edita Orçamento Itens Dia e Mês
        /// </summary>
        /// <param name="orcamentoId"></param>
        /// <param name="orcamentoItens"></param>
        /// <returns>Retorna Boolean</returns>
        public async Task<ApiResponseDTO<bool>> PutEditarDiaMesAsync(int orcamentoId, ICollection<OrcamentoItem> orcamentoItens)
        {
            // Sends the daily and monthly items for one budget as a single PUT, so the server
            // receives the whole set in one request.
            try
            {
                var httpResponse = await _httpClient.PutAsJsonAsync($"{apiVersion}/orcamento/editar/dia/mes/{orcamentoId}", orcamentoItens);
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
                throw new Exception("Orcamento/Editar/Dia/Mes/Put: " + ex.Message);
            }
        }
        
        /// <summary>
        /// Delete um Orçamento
        /// </summary>
        /// <param name="id"></param>
        /// <returns>Retorna Boolean</returns>
        public async Task<ApiResponseDTO<bool>> DeleteAsync(int id)
        {
            // No request body is sent; the result depends only on the status code.
            try
            {
                var httpResponse = await _httpClient.DeleteAsync($"{apiVersion}/orcamento/{id}");

                // A 204 is success here (IsSuccess true) but still gets the "not found" message,
                // so callers should check IsSuccess and not the text.
                return new ApiResponseDTO<bool>
                {
                    IsSuccess = httpResponse.IsSuccessStatusCode,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == System.Net.HttpStatusCode.NoContent ? "Orçamento não localizado!" : await httpResponse.Content.ReadAsStringAsync(),
                    Value = httpResponse.IsSuccessStatusCode
                };
            }
            catch (Exception ex)
            {
                throw new Exception("Orcamento/Delete: " + ex.Message);
            }
        }

        /// <summary>
        /// Recebe um Orçamento
        /// </summary>
        /// <param name="id"></param>
        /// <returns>Retorna o Orçamento</returns>
        public async Task<ApiResponseDTO<Orcamento>> GetAsync(int id)
        {
            // Route and failure handling are the same as the other single-budget lookups: only 200
            // is deserialized, and 204 means no budget.
            try
            {
                // Envia a solicitação GET
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/orcamento/{id}");


                // Verifica se a resposta foi bem-sucedida (status 2xx)
                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // Lê o conteúdo da resposta como string (geralmente é JSON)
                    var responseContent = await httpResponse.Content.ReadAsStringAsync();

                    // Desserializa o JSON para o tipo desejado (ex.: um DTO ou entidade)
                    var returnValue = JsonSerializer.Deserialize<Orcamento>(responseContent, new JsonSerializerOptions
                    {
                        PropertyNameCaseInsensitive = true // Ignora diferença de maiúsculas/minúsculas nos nomes das propriedades
                    });

                    return new ApiResponseDTO<Orcamento>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = returnValue // Retorna o objeto desserializado
                    };
                }

                var returnApi = new ApiResponseDTO<Orcamento>
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == System.Net.HttpStatusCode.NoContent ? "Orçamento não localizado!" : await httpResponse.Content.ReadAsStringAsync()
                };

                return returnApi;
            }
            catch (Exception ex)
            {
                throw new Exception("Orcamento/Get: " + ex.Message);
            }
        }

        /// <summary>
        /// Recebe os Orçamento
        /// </summary>
        /// <param name="filter">Filtro dos parâmetros Lojas,Status e Período</param>
        /// <returns>Retorna os Orçamentos</returns>
        public async Task<ApiResponseDTO<ICollection<OrcamentoOutputDTO>>> GetAsync(OrcamentoFilter filter)
        {
            // The store ids are built by Conversion.ParameterUrl, and the dates are formatted as
            // yyyy-MM-dd, so only the date is sent. Status is inserted with its default ToString
            // and not URL-encoded. For example, a PeriodoInicial of 5 March 2024 14:30 is sent as
            // periodoInicial=2024-03-05.
            try
            {
                // Envia a solicitação GET
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/orcamentos?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&status={filter.Status}&periodoInicial={filter.PeriodoInicial:yyyy-MM-dd}&periodoFinal={filter.PeriodoFinal:yyyy-MM-dd}");


                // Verifica se a resposta foi bem-sucedida (status 2xx)
                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // Lê o conteúdo da resposta como string (geralmente é JSON)
                    var responseContent = await httpResponse.Content.ReadAsStringAsync();

                    // Desserializa o JSON para o tipo desejado (ex.: um DTO ou entidade)
                    var returnValue = JsonSerializer.Deserialize<ICollection<OrcamentoOutputDTO>>(responseContent, new JsonSerializerOptions
                    {
                        PropertyNameCaseInsensitive = true // Ignora diferença de maiúsculas/minúsculas nos nomes das propriedades
                    });

                    return new ApiResponseDTO<ICollection<OrcamentoOutputDTO>>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = returnValue // Retorna o objeto desserializado
                    };
                }

                // 204 means the filter matched nothing; it is returned as a failure with a fixed
                // message rather than an empty collection.
                var returnApi = new ApiResponseDTO<ICollection<OrcamentoOutputDTO>>
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == System.Net.HttpStatusCode.NoContent ? "Orçamento(s) não localizado(s)!" : await httpResponse.Content.ReadAsStringAsync()
                };

                return returnApi;
            }
            catch (Exception ex)
            {
                throw new Exception("Orcamentos/Get: " + ex.Message);
            }
        }

        /// <summary>
        /// Recebe um Orçamento
        /// </summary>
        /// <param name="lojaId"></param>
        /// <param name="periodo"></param>
        /// <returns>Retorna o Orçamento</returns>
        public async Task<ApiResponseDTO<Orcamento>> GetAsync(int lojaId, DateTime periodo)
        {
            // The period is reduced to yyyy-MM-dd, so any two times on the same day resolve to the
            // same budget for the store.
            try
            {
                // Envia a solicitação GET
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/orcamento/{lojaId}/{periodo:yyyy-MM-dd}");


                // Verifica se a resposta foi bem-sucedida (status 2xx)
                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // Lê o conteúdo da resposta como string (geralmente é JSON)
                    var responseContent = await httpResponse.Content.ReadAsStringAsync();

                    // Desserializa o JSON para o tipo desejado (ex.: um DTO ou entidade)
                    var returnValue = JsonSerializer.Deserialize<Orcamento>(responseContent, new JsonSerializerOptions
                    {
                        PropertyNameCaseInsensitive = true // Ignora diferença de maiúsculas/minúsculas nos nomes das propriedades
                    });

                    return new ApiResponseDTO<Orcamento>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = returnValue // Retorna o objeto desserializado
                    };
                }

                var returnApi = new ApiResponseDTO<Orcamento>
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == System.Net.HttpStatusCode.NoContent ? "Orçamento não localizado!" : await httpResponse.Content.ReadAsStringAsync()
                };

                return returnApi;
            }
            catch (Exception ex)
            {
                throw new Exception("Orcamento/Get: " + ex.Message);
            }
        }

        /// <summary>
        /// Recebe os Orçamentos pela Data
        /// </summary>
        /// <param name="periodo"></param>
        /// <returns>Retorna os orçamentos</returns>
        public async Task<ApiResponseDTO<ICollection<Orcamento>>> GetAsync(DateTime periodo)
        {
            // Returns raw Orcamento entities for all budgets on that date, unlike the filtered
            // query, which returns OrcamentoOutputDTO.
            try
            {
                // Envia a solicitação GET
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/orcamentos/{periodo:yyyy-MM-dd}");


                // Verifica se a resposta foi bem-sucedida (status 2xx)
                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // Lê o conteúdo da resposta como string (geralmente é JSON)
                    var responseContent = await httpResponse.Content.ReadAsStringAsync();

                    // Desserializa o JSON para o tipo desejado (ex.: um DTO ou entidade)
                    var returnValue = JsonSerializer.Deserialize<ICollection<Orcamento>>(responseContent, new JsonSerializerOptions
                    {
                        PropertyNameCaseInsensitive = true // Ignora diferença de maiúsculas/minúsculas nos nomes das propriedades
                    });

                    // Value can be null if the body is the JSON literal null, even though
                    // IsSuccess is true.
                    return new ApiResponseDTO<ICollection<Orcamento>>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = returnValue // Retorna o objeto desserializado
                    };
                }

                var returnApi = new ApiResponseDTO<ICollection<Orcamento>>
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == System.Net.HttpStatusCode.NoContent ? "Orçamento não localizado!" : await httpResponse.Content.ReadAsStringAsync()
                };

                return returnApi;
            }
            catch (Exception ex)
            {
                // Shares its error prefix with the filtered query, so the message alone doesn't
                // show which overload failed.
                throw new Exception("Orcamentos/Get: " + ex.Message);
            }
        }

        /// <summary>
        /// Recebe um Orçamento Itens
        /// </summary>
        /// <param name="orcamentoId"></param>
        /// <returns>Retorna o Orçamento Itens</returns>
        public async Task<ApiResponseDTO<ICollection<OrcamentoItemOutputDTO>>> GetItensAsync(int orcamentoId)
        {
            // Reads the items of one budget; the route matches the POST for items, and only the
            // verb differs.
            try
            {
                // Envia a solicitação GET
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/orcamento/itens/{orcamentoId}");


                // Verifica se a resposta foi bem-sucedida (status 2xx)
                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // Lê o conteúdo da resposta como string (geralmente é JSON)
                    var responseContent = await httpResponse.Content.ReadAsStringAsync();

                    // Desserializa o JSON para o tipo desejado (ex.: um DTO ou entidade)
                    var returnValue = JsonSerializer.Deserialize<ICollection<OrcamentoItemOutputDTO>>(responseContent, new JsonSerializerOptions
                    {
                        PropertyNameCaseInsensitive = true // Ignora diferença de maiúsculas/minúsculas nos nomes das propriedades
                    });

                    return new ApiResponseDTO<ICollection<OrcamentoItemOutputDTO>>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = returnValue // Retorna o objeto desserializado
                    };
                }

                // A budget with no items comes back as a 204 failure, not an empty list.
                var returnApi = new ApiResponseDTO<ICollection<OrcamentoItemOutputDTO>>
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == System.Net.HttpStatusCode.NoContent ? "Itens não localizados!" : await httpResponse.Content.ReadAsStringAsync()
                };

                return returnApi;
            }
            catch (Exception ex)
            {
                throw new Exception("Orcamento/Itens/Get: " + ex.Message);
            }
        }
        
        /// <summary>
        /// Recebe os Orçamentos calculados pela Data
        /// </summary>
        /// <param name="periodo"></param>
        /// <returns>Retorna os orçamentos</returns>
        public async Task<ApiResponseDTO<ICollection<OrcamentoOutputDTO>>> GetCalculadosAsync(DateTime periodo)
        {
            // Uses a separate calculados route; the result has the same shape as the filtered
            // query but is selected only by day.
            try
            {
                // Envia a solicitação GET
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/orcamentos/calculados/{periodo:yyyy-MM-dd}");


                // Verifica se a resposta foi bem-sucedida (status 2xx)
                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // Lê o conteúdo da resposta como string (geralmente é JSON)
                    var responseContent = await httpResponse.Content.ReadAsStringAsync();

                    // Desserializa o JSON para o tipo desejado (ex.: um DTO ou entidade)
                    var returnValue = JsonSerializer.Deserialize<ICollection<OrcamentoOutputDTO>>(responseContent, new JsonSerializerOptions
                    {
                        PropertyNameCaseInsensitive = true // Ignora diferença de maiúsculas/minúsculas nos nomes das propriedades
                    });

                    return new ApiResponseDTO<ICollection<OrcamentoOutputDTO>>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = returnValue // Retorna o objeto desserializado
                    };
                }

                // A 204 returns the same "not found" text as the filtered query.
                var returnApi = new ApiResponseDTO<ICollection<OrcamentoOutputDTO>>
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == System.Net.HttpStatusCode.NoContent ? "Orçamento(s) não localizado(s)!" : await httpResponse.Content.ReadAsStringAsync()
                };

                return returnApi;
            }
            catch (Exception ex)
            {
                throw new Exception("Orcamentos/Calculados/Get: " + ex.Message);
            }
        }
    }
}
