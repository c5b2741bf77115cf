/*
 * Wraps a versioned HTTP metrics API as typed async calls. There are three PostAsync overloads:
 * one sends a Metrica, one sends a single MetricaDiaria and one sends a list of them. Seventeen
 * Get methods each turn a MetricaFilter into the same query string and read one panel object or a
 * collection. Every request uses the _httpClient and apiVersion prefix inherited from
 * ApiServiceBase. The routes are relative, so the injected client needs a base address. HTTP error
 * statuses come back as ApiResponseDTO values rather than exceptions. Only transport, read or JSON
 * failures escape, rethrown as a plain Exception whose message starts with a route label. No call
 * depends on another or on call order.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Filters;
using Pelrifen.Domain.Utils;
using Infrastructure.Services.ApiClient.Interface;

using System.Net;
using System.Net.Http.Json;
using System.Text.Json;

namespace Infrastructure.Services.ApiClient;

/// <summary>
/// The class declares no fields of its own. Each method sends one request, reads the response once
/// and returns a fresh ApiResponseDTO, so no call sees anything left over from an earlier one.
/// </summary>
public class MetricaApiService : ApiServiceBase, IMetricaApiService
{
    /// <summary>
    /// The client goes straight to ApiServiceBase. The methods below reach it again as the
    /// inherited _httpClient, together with the inherited apiVersion route prefix.
    /// </summary>
    public MetricaApiService(HttpClient httpClient) : base(httpClient)
    {

    }

    #region Postar Metricas

    /// <summary>
    /// Posts one Metrica as a JSON body to the metrica route. An error status does not throw: a 400
    /// or 500 returns IsSuccess false and Value false, with the response body as Message, so
    /// callers must check the flag rather than wait for an exception.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> PostAsync(Metrica metrica)
    {
        try
        {
            // PostAsJsonAsync serialises with System.Text.Json web defaults, so property names
            // reach the server in camelCase. Renaming a property on Metrica changes the JSON key
            // the server receives.
            var httpResponse = await _httpClient.PostAsJsonAsync($"{apiVersion}/metrica", metrica);

            // The body is read whatever the status, so Message holds server text on success as
            // well. A success with no body, such as a 204, leaves Message as an empty string.
            var content = await httpResponse.Content.ReadAsStringAsync();

            // IsSuccess and Value carry the same flag. StatusCode is what lets a caller tell, for
            // example, a 409 from a 500 when both report false.
            return new ApiResponseDTO<bool>
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = content,
                Value = httpResponse.IsSuccessStatusCode
            };
        }
        catch (Exception ex)
        {

            // Network failures, timeouts and body-read errors land here. The new Exception keeps
            // only the message text under a route label, not the original exception or its type.
            // Callers therefore cannot catch HttpRequestException or TaskCanceledException from
            // this method by type.
            throw new Exception($"Metrica/Post: {ex.Message}");
        }
    }

    /// <summary>
    /// Overload for one MetricaDiaria. orcamentoId travels in the path rather than in the body, and
    /// the result is built the same way as in the Metrica overload.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> PostAsync(int orcamentoId, MetricaDiaria metricaDiaria)
    {
        try
        {
            // orcamentoId is written into the path as its plain integer text with no range check.
            // An id of 0 or -5 is still sent, and only the returned status shows whether the
            // server accepted it.
            var httpResponse = await _httpClient.PostAsJsonAsync($"{apiVersion}/metrica/diaria/{orcamentoId}", metricaDiaria);

            var content = await httpResponse.Content.ReadAsStringAsync();

            return new ApiResponseDTO<bool>
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = content,
                Value = httpResponse.IsSuccessStatusCode
            };
        }
        catch (Exception ex)
        {

            throw new Exception($"Metrica/Diaria/Post: {ex.Message}");
        }
    }


    /// <summary>
    /// Batch overload: the whole list goes in one request, so one status and one bool cover every
    /// item and cannot say which item the server objected to. An empty list is still posted, as the
    /// JSON array [].
    /// </summary>
    public async Task<ApiResponseDTO<bool>> PostAsync(int orcamentoId, List<MetricaDiaria> metricasDiarias)
    {
        try
        {
            // The route here is metricas/diarias in the plural, while the single overload uses
            // metrica/diaria. The argument type the caller passes picks the overload, and with it
            // the endpoint that is hit.
            var httpResponse = await _httpClient.PostAsJsonAsync($"{apiVersion}/metricas/diarias/{orcamentoId}", metricasDiarias);

            var content = await httpResponse.Content.ReadAsStringAsync();

            return new ApiResponseDTO<bool>
            {
                IsSuccess = httpResponse.IsSuccessStatusCode,
                StatusCode = httpResponse.StatusCode,
                Message = content,
                Value = httpResponse.IsSuccessStatusCode
            };
        }
        catch (Exception ex)
        {

            throw new Exception($"Metricas/Diarias/Post: {ex.Message}");
        }
    }

    #endregion

    #region Obter Painel Venda

    /// <summary>
    /// Reads one MetricaPainelVendaDTO. The other readers below follow the same steps: the same
    /// filter-to-query mapping, the same 200/204/other split and the same exception wrapping. Only
    /// the route, the result type, the not-found text and the catch label change.
    /// </summary>
    public async Task<ApiResponseDTO<MetricaPainelVendaDTO>> GetPainelVendaAsync(MetricaFilter filter)
    {
        try
        {
            // The output of Conversion.ParameterUrl is inserted right after '?', followed by
            // periodoFinanceiro, calculaSaldoMesAnterior and the two dates. The dates use the
            // custom yyyy-MM-dd pattern: a four-digit year, two-digit month and two-digit day
            // joined by hyphens, so any time of day in DataInicial or DataFinal is dropped. The
            // other values go in as their default string text and are not escaped here.
            HttpResponseMessage httpResponse = await _httpClient.GetAsync($"{apiVersion}/metrica/painel/venda?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&periodoFinanceiro={filter.PeriodoFinanceiro}&calculaSaldoMesAnterior={filter.CalculaSaldoMesAnterior}&dataInicial={filter.DataInicial:yyyy-MM-dd}&dataFinal={filter.DataFinal:yyyy-MM-dd}");

            // Only an exact 200 counts as data. IsSuccessStatusCode alone would also let a 201 or
            // 204 through, and a 204 has no body to deserialise. The equality check sends 204 and
            // every other 2xx to the else branch.
            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK) // Status code: 200
            {
                var content = await httpResponse.Content.ReadAsStringAsync();

                // Property names match case-insensitively, so camelCase keys fill PascalCase
                // properties. A body of literally null yields a null Value while IsSuccess stays
                // true. Malformed JSON throws JsonException, which the catch below rewraps.
                MetricaPainelVendaDTO value = JsonSerializer.Deserialize<MetricaPainelVendaDTO>(content, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                // Message is left unset on success; the data is only in Value.
                return new ApiResponseDTO<MetricaPainelVendaDTO>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = value
                };
            }
            else
            {
                // The failure result leaves Value unset. A 204 gets fixed not-found text and its
                // body is never read. Any other status, such as 400, 404, 500 or a 2xx other than
                // 200, puts the raw body in Message, which can be an empty string.
                return new ApiResponseDTO<MetricaPainelVendaDTO>
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent// Status code: 204
                             ? "Painel de Vendas não localizado!"
                             : await httpResponse.Content.ReadAsStringAsync()
                };
            }
        }
        catch (Exception ex)
        {
            // Wraps the same way as the post methods. A JsonException from the deserialise step
            // also ends up here, and only its message text survives.
            throw new Exception($"Metrica/Painel/Venda/Get: {ex.Message}");
        }
    }

    #endregion

    #region Obter Painel Venda Mercadológicos

    /// <summary>
    /// Collection form of the sales reader. A 200 with the body [] gives an empty collection and
    /// IsSuccess true. Callers must not confuse that with a 204, where IsSuccess is false and Value
    /// is not set.
    /// </summary>
    public async Task<ApiResponseDTO<ICollection<MetricaPainelVendaMercadologicoDTO>>> GetPainelVendaMercadologicoAsync(MetricaFilter filter)
    {
        try
        {
            // Builds the same query as the single sales reader. The filter is only read, never
            // changed, so one MetricaFilter instance can be passed to both readers.
            HttpResponseMessage httpResponse = await _httpClient.GetAsync($"{apiVersion}/metrica/painel/venda/mercadologicos?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&periodoFinanceiro={filter.PeriodoFinanceiro}&calculaSaldoMesAnterior={filter.CalculaSaldoMesAnterior}&dataInicial={filter.DataInicial:yyyy-MM-dd}&dataFinal={filter.DataFinal:yyyy-MM-dd}");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)  // Status code: 200
            {
                var content = await httpResponse.Content.ReadAsStringAsync();

                // ICollection<T> is an interface, so System.Text.Json fills a List<T> behind it.
                // Elements keep the order of the JSON array.
                ICollection<MetricaPainelVendaMercadologicoDTO> value = JsonSerializer.Deserialize<ICollection<MetricaPainelVendaMercadologicoDTO>>(content, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                return new ApiResponseDTO<ICollection<MetricaPainelVendaMercadologicoDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = value
                };
            }
            else
            {
                // An error status reaches this branch even when its body is empty. In that case
                // Message is an empty string rather than the fixed text, because only 204 gets the
                // fixed text.
                return new ApiResponseDTO<ICollection<MetricaPainelVendaMercadologicoDTO>>
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent// Status code: 204
                             ? "Painel Venda Mercadológicos não localizado!"
                             : await httpResponse.Content.ReadAsStringAsync()
                };
            }
        }
        catch (Exception ex)
        {
            throw new Exception($"Metrica/Painel/Venda/Mercadologicos/Get: {ex.Message}");
        }
    }

    #endregion

    #region Obter Painel Participação Ofertas

    /// <summary>
    /// Collection reader for the participacaoofertas route. Both "no data" (204) and a server error
    /// give IsSuccess false, so callers can only tell them apart through StatusCode.
    /// </summary>
    public async Task<ApiResponseDTO<ICollection<MetricaPainelParticipacaoOfertaDTO>>> GetPainelParticipacaoOfertaAsync(MetricaFilter filter)
    {
        try
        {
            HttpResponseMessage httpResponse = await _httpClient.GetAsync($"{apiVersion}/metrica/painel/participacaoofertas?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&periodoFinanceiro={filter.PeriodoFinanceiro}&calculaSaldoMesAnterior={filter.CalculaSaldoMesAnterior}&dataInicial={filter.DataInicial:yyyy-MM-dd}&dataFinal={filter.DataFinal:yyyy-MM-dd}");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK) // Status code: 200
            {
                var content = await httpResponse.Content.ReadAsStringAsync();

                // A JSON object at this point, rather than an array, cannot fill ICollection<T>.
                // It throws JsonException and surfaces as the wrapped Exception below.
                ICollection<MetricaPainelParticipacaoOfertaDTO> value = JsonSerializer.Deserialize<ICollection<MetricaPainelParticipacaoOfertaDTO>>(content, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                return new ApiResponseDTO<ICollection<MetricaPainelParticipacaoOfertaDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = value
                };
            }
            else
            {
                return new ApiResponseDTO<ICollection<MetricaPainelParticipacaoOfertaDTO>>
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent// Status code: 204
                             ? "Painel Participação Ofertas não localizado!"
                             : await httpResponse.Content.ReadAsStringAsync()
                };
            }
        }
        catch (Exception ex)
        {
            throw new Exception($"Metrica/Painel/ParticipacaoOfertas/Get: {ex.Message}");
        }
    }

    #endregion

    #region Obter Painel Contribuição

    /// <summary>
    /// Single-object reader for the contribuicao route. Callers should still null-check Value after
    /// a success, because a null JSON body passes through with IsSuccess true.
    /// </summary>
    public async Task<ApiResponseDTO<MetricaPainelContribuicaoDTO>> GetPainelContribuicaoAsync(MetricaFilter filter)
    {
        try
        {
            HttpResponseMessage httpResponse = await _httpClient.GetAsync($"{apiVersion}/metrica/painel/contribuicao?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&periodoFinanceiro={filter.PeriodoFinanceiro}&calculaSaldoMesAnterior={filter.CalculaSaldoMesAnterior}&dataInicial={filter.DataInicial:yyyy-MM-dd}&dataFinal={filter.DataFinal:yyyy-MM-dd}");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK) // Status code: 200
            {
                var content = await httpResponse.Content.ReadAsStringAsync();

                MetricaPainelContribuicaoDTO value = JsonSerializer.Deserialize<MetricaPainelContribuicaoDTO>(content, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                return new ApiResponseDTO<MetricaPainelContribuicaoDTO>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = value
                };
            }
            else
            {
                // A server that answers 404 for a missing panel does not get the fixed not-found
                // text. Its body goes into Message as it is, and only a 204 produces the fixed
                // wording.
                return new ApiResponseDTO<MetricaPainelContribuicaoDTO>
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent// Status code: 204
                             ? "Painel de Contribuição não localizado!"
                             : await httpResponse.Content.ReadAsStringAsync()
                };
            }
        }
        catch (Exception ex)
        {
            throw new Exception($"Metrica/Painel/Contribuicao/Get: {ex.Message}");
        }
    }

    #endregion

    #region Obter Painel Contribuição Mercadológicos

    /// <summary>
    /// Collection reader under contribuicao/mercadologicos. An empty array and a 204 behave as
    /// described for the sales collection reader.
    /// </summary>
    public async Task<ApiResponseDTO<ICollection<MetricaPainelContribuicaoMercadologicoDTO>>> GetPainelContribuicaoMercadologicoAsync(MetricaFilter filter)
    {
        try
        {
            HttpResponseMessage httpResponse = await _httpClient.GetAsync($"{apiVersion}/metrica/painel/contribuicao/mercadologicos?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&periodoFinanceiro={filter.PeriodoFinanceiro}&calculaSaldoMesAnterior={filter.CalculaSaldoMesAnterior}&dataInicial={filter.DataInicial:yyyy-MM-dd}&dataFinal={filter.DataFinal:yyyy-MM-dd}");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK) // Status code: 200
            {
                var content = await httpResponse.Content.ReadAsStringAsync();

                ICollection<MetricaPainelContribuicaoMercadologicoDTO> value = JsonSerializer.Deserialize<ICollection<MetricaPainelContribuicaoMercadologicoDTO>>(content, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                return new ApiResponseDTO<ICollection<MetricaPainelContribuicaoMercadologicoDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = value
                };
            }
            else
            {
                return new ApiResponseDTO<ICollection<MetricaPainelContribuicaoMercadologicoDTO>>
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent// Status code: 204
                             ? "Painel Contribuição por Mercadológicos não localizado!"
                             : await httpResponse.Content.ReadAsStringAsync()
                };
            }
        }
        catch (Exception ex)
        {
            throw new Exception($"Metrica/Painel/Contribuicao/Mercadologicos/Get: {ex.Message}");
        }
    }

    #endregion

    #region Obter Painel Compra

    /// <summary>
    /// Single-object reader for the compra route. The not-found text and the catch label are the
    /// only strings that identify this panel in messages and logs.
    /// </summary>
    public async Task<ApiResponseDTO<MetricaPainelCompraDTO>> GetPainelCompraAsync(MetricaFilter filter)
    {
        try
        {
            HttpResponseMessage httpResponse = await _httpClient.GetAsync($"{apiVersion}/metrica/painel/compra?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&periodoFinanceiro={filter.PeriodoFinanceiro}&calculaSaldoMesAnterior={filter.CalculaSaldoMesAnterior}&dataInicial={filter.DataInicial:yyyy-MM-dd}&dataFinal={filter.DataFinal:yyyy-MM-dd}");

            // A 201 or 202 from this route also goes to the else branch. Any body it carries ends
            // up in Message, not Value.
            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK) // Status code: 200
            {
                var content = await httpResponse.Content.ReadAsStringAsync();

                MetricaPainelCompraDTO value = JsonSerializer.Deserialize<MetricaPainelCompraDTO>(content, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                return new ApiResponseDTO<MetricaPainelCompraDTO>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = value
                };
            }
            else
            {
                return new ApiResponseDTO<MetricaPainelCompraDTO>
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent// Status code: 204
                     ? "Painel de Compra não localizado!"
                     : await httpResponse.Content.ReadAsStringAsync()
                };
            }
        }
        catch (Exception ex)
        {
            throw new Exception($"Metrica/Painel/Compra/Get: {ex.Message}");
        }
    }

    #endregion

    #region Obter Painel Compra Mercadológicos

    /// <summary>
    /// Collection reader for compra/mercadologicos. It takes the same filter fields as the single
    /// compra reader, so both can share one filter.
    /// </summary>
    public async Task<ApiResponseDTO<ICollection<MetricaPainelCompraMercadologicoDTO>>> GetPainelCompraMercadologicoAsync(MetricaFilter filter)
    {
        try
        {
            HttpResponseMessage httpResponse = await _httpClient.GetAsync($"{apiVersion}/metrica/painel/compra/mercadologicos?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&periodoFinanceiro={filter.PeriodoFinanceiro}&calculaSaldoMesAnterior={filter.CalculaSaldoMesAnterior}&dataInicial={filter.DataInicial:yyyy-MM-dd}&dataFinal={filter.DataFinal:yyyy-MM-dd}");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK) // Status code: 200
            {
                var content = await httpResponse.Content.ReadAsStringAsync();

                ICollection<MetricaPainelCompraMercadologicoDTO> value = JsonSerializer.Deserialize<ICollection<MetricaPainelCompraMercadologicoDTO>>(content, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                return new ApiResponseDTO<ICollection<MetricaPainelCompraMercadologicoDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = value
                };
            }
            else
            {
                return new ApiResponseDTO<ICollection<MetricaPainelCompraMercadologicoDTO>>
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent// Status code: 204
                             ? "Painel Compra por Mercadológicos não localizado!"
                             : await httpResponse.Content.ReadAsStringAsync()
                };
            }
        }
        catch (Exception ex)
        {
            throw new Exception($"Metrica/Compra/Mercadologicos/Get: {ex.Message}");
        }
    }

    #endregion

    #region Obter Painel Despesa

    /// <summary>
    /// Single-object reader for the despesa route. The filter's properties are read when the URL is
    /// built, so a filter changed between two calls produces two different queries.
    /// </summary>
    public async Task<ApiResponseDTO<MetricaPainelDespesaDTO>> GetPainelDespesaAsync(MetricaFilter filter)
    {
        try
        {
            HttpResponseMessage httpResponse = await _httpClient.GetAsync($"{apiVersion}/metrica/painel/despesa?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&periodoFinanceiro={filter.PeriodoFinanceiro}&calculaSaldoMesAnterior={filter.CalculaSaldoMesAnterior}&dataInicial={filter.DataInicial:yyyy-MM-dd}&dataFinal={filter.DataFinal:yyyy-MM-dd}");

            // The success test is the same double check as in the other readers. Changing it here
            // alone would make this panel treat 204 differently from the rest.
            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK) // Status code: 200
            {
                var content = await httpResponse.Content.ReadAsStringAsync();

                MetricaPainelDespesaDTO value = JsonSerializer.Deserialize<MetricaPainelDespesaDTO>(content, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                return new ApiResponseDTO<MetricaPainelDespesaDTO>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = value
                };
            }
            else
            {
                return new ApiResponseDTO<MetricaPainelDespesaDTO>
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent// Status code: 204
                             ? "Painel de Despesa não localizado!"
                             : await httpResponse.Content.ReadAsStringAsync()
                };
            }
        }
        catch (Exception ex)
        {
            throw new Exception($"Metrica/Painel/Despesa/Get: {ex.Message}");
        }
    }

    #endregion

    #region Obter Painel Resultado

    /// <summary>
    /// Single-object reader for the resultado route. A 200 with a body fills Value, a 204 sets the
    /// fixed Message, and any other status copies its body into Message.
    /// </summary>
    public async Task<ApiResponseDTO<MetricaPainelResultadoDTO>> GetPainelResultadoAsync(MetricaFilter filter)
    {
        try
        {
            HttpResponseMessage httpResponse = await _httpClient.GetAsync($"{apiVersion}/metrica/painel/resultado?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&periodoFinanceiro={filter.PeriodoFinanceiro}&calculaSaldoMesAnterior={filter.CalculaSaldoMesAnterior}&dataInicial={filter.DataInicial:yyyy-MM-dd}&dataFinal={filter.DataFinal:yyyy-MM-dd}");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK) // Status code: 200
            {
                var content = await httpResponse.Content.ReadAsStringAsync();

                MetricaPainelResultadoDTO value = JsonSerializer.Deserialize<MetricaPainelResultadoDTO>(content, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                return new ApiResponseDTO<MetricaPainelResultadoDTO>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = value
                };
            }
            else
            {
                return new ApiResponseDTO<MetricaPainelResultadoDTO>
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent// Status code: 204
                             ? "Painel de Resultado não localizado!"
                             : await httpResponse.Content.ReadAsStringAsync()
                };
            }
        }
        catch (Exception ex)
        {
            throw new Exception($"Metrica/Painel/Resultado/Get: {ex.Message}");
        }
    }

    #endregion

    #region Obter Painel Participação Recebíveis

    /// <summary>
    /// Collection reader for participacaorecebiveis. Each reader builds its own deserialiser
    /// options per call, so a change to naming or converter rules has to be made in each method.
    /// </summary>
    public async Task<ApiResponseDTO<ICollection<MetricaPainelParticipacaoRecebiveisDTO>>> GetPainelParticipacaoRecebiveisAsync(MetricaFilter filter)
    {
        try
        {
            HttpResponseMessage httpResponse = await _httpClient.GetAsync($"{apiVersion}/metrica/painel/participacaorecebiveis?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&periodoFinanceiro={filter.PeriodoFinanceiro}&calculaSaldoMesAnterior={filter.CalculaSaldoMesAnterior}&dataInicial={filter.DataInicial:yyyy-MM-dd}&dataFinal={filter.DataFinal:yyyy-MM-dd}");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK) // Status code: 200
            {
                var content = await httpResponse.Content.ReadAsStringAsync();

                ICollection<MetricaPainelParticipacaoRecebiveisDTO> value = JsonSerializer.Deserialize<ICollection<MetricaPainelParticipacaoRecebiveisDTO>>(content, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                return new ApiResponseDTO<ICollection<MetricaPainelParticipacaoRecebiveisDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = value
                };
            }
            else
            {
                return new ApiResponseDTO<ICollection<MetricaPainelParticipacaoRecebiveisDTO>>
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent// Status code: 204
                             ? "Painel Participação de Recebíveis não localizado!"
                             : await httpResponse.Content.ReadAsStringAsync()
                };
            }
        }
        catch (Exception ex)
        {
            throw new Exception($"Metrica/Painel/ParticipacaoRecebiveis/Get: {ex.Message}");
        }
    }

    #endregion

    #region Obter Painel Prazo Médio Pagamento/Recebimento

    /// <summary>
    /// Collection reader for prazomediopagamentosrecebimentos. The route uses plural nouns while
    /// the method and DTO names use singular ones, so the route string is what has to match the
    /// server.
    /// </summary>
    public async Task<ApiResponseDTO<ICollection<MetricaPainelPrazoMedioPagamentoRecebimentoDTO>>> GetPainelPrazoMedioPagamentoRecebimentoAsync(MetricaFilter filter)
    {
        try
        {
            HttpResponseMessage httpResponse = await _httpClient.GetAsync($"{apiVersion}/metrica/painel/prazomediopagamentosrecebimentos?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&periodoFinanceiro={filter.PeriodoFinanceiro}&calculaSaldoMesAnterior={filter.CalculaSaldoMesAnterior}&dataInicial={filter.DataInicial:yyyy-MM-dd}&dataFinal={filter.DataFinal:yyyy-MM-dd}");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK) // Status code: 200
            {
                var content = await httpResponse.Content.ReadAsStringAsync();

                ICollection<MetricaPainelPrazoMedioPagamentoRecebimentoDTO> value = JsonSerializer.Deserialize<ICollection<MetricaPainelPrazoMedioPagamentoRecebimentoDTO>>(content, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                return new ApiResponseDTO<ICollection<MetricaPainelPrazoMedioPagamentoRecebimentoDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = value
                };
            }
            else
            {
                return new ApiResponseDTO<ICollection<MetricaPainelPrazoMedioPagamentoRecebimentoDTO>>
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent// Status code: 204
                             ? "Painel Prazo Médio Pagamento/Recebimento não localizado!"
                             : await httpResponse.Content.ReadAsStringAsync()
                };
            }
        }
        catch (Exception ex)
        {
            throw new Exception($"Metrica/Painel/PrazoMedioPagamentosRecebimentos/Get: {ex.Message}");
        }
    }

    #endregion

    #region Obter Painel Estoque

    /// <summary>
    /// Single-object reader for the estoque route. When this call fails, search logs for the label
    /// written in its catch.
    /// </summary>
    public async Task<ApiResponseDTO<MetricaPainelEstoqueDTO>> GetPainelEstoqueAsync(MetricaFilter filter)
    {
        try
        {
            HttpResponseMessage httpResponse = await _httpClient.GetAsync($"{apiVersion}/metrica/painel/estoque?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&periodoFinanceiro={filter.PeriodoFinanceiro}&calculaSaldoMesAnterior={filter.CalculaSaldoMesAnterior}&dataInicial={filter.DataInicial:yyyy-MM-dd}&dataFinal={filter.DataFinal:yyyy-MM-dd}");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK) // Status code: 200
            {
                var content = await httpResponse.Content.ReadAsStringAsync();

                // A JSON array in place of an object cannot fill MetricaPainelEstoqueDTO. It
                // throws JsonException, which the catch turns into a plain Exception.
                MetricaPainelEstoqueDTO value = JsonSerializer.Deserialize<MetricaPainelEstoqueDTO>(content, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                return new ApiResponseDTO<MetricaPainelEstoqueDTO>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = value
                };
            }
            else
            {
                return new ApiResponseDTO<MetricaPainelEstoqueDTO>
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent// Status code: 204
                             ? "Painel de Estoque não localizado!"
                             : await httpResponse.Content.ReadAsStringAsync()
                };
            }
        }
        catch (Exception ex)
        {
            throw new Exception($"Metrica/Painel/Estoque/Consumo/Get: {ex.Message}");
        }
    }

    #endregion

    #region Obter Painel Mercadológicos 

    /// <summary>
    /// Collection reader for the mercadologicos route directly under painel. It is separate from
    /// the venda, contribuicao and compra mercadologicos routes above, which return other DTO
    /// types.
    /// </summary>
    public async Task<ApiResponseDTO<ICollection<MetricaPainelMercadologicoDTO>>> GetPainelMercadologicosAsync(MetricaFilter filter)
    {
        try
        {
            HttpResponseMessage httpResponse = await _httpClient.GetAsync($"{apiVersion}/metrica/painel/mercadologicos?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&periodoFinanceiro={filter.PeriodoFinanceiro}&calculaSaldoMesAnterior={filter.CalculaSaldoMesAnterior}&dataInicial={filter.DataInicial:yyyy-MM-dd}&dataFinal={filter.DataFinal:yyyy-MM-dd}");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK) // Status code: 200
            {
                var content = await httpResponse.Content.ReadAsStringAsync();

                ICollection<MetricaPainelMercadologicoDTO> value = JsonSerializer.Deserialize<ICollection<MetricaPainelMercadologicoDTO>>(content, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                return new ApiResponseDTO<ICollection<MetricaPainelMercadologicoDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = value
                };
            }
            else
            {
                return new ApiResponseDTO<ICollection<MetricaPainelMercadologicoDTO>>
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent// Status code: 204
                             ? "Painel Mercadológico não localizado!"
                             : await httpResponse.Content.ReadAsStringAsync()
                };
            }
        }
        catch (Exception ex)
        {
            throw new Exception($"Metrica/Painel/Mercadologicos/Get: {ex.Message}");
        }
    }

    #endregion

    #region Obter Painel Venda vs Compra

    /// <summary>
    /// Collection reader for the vendascompras route. Each element is read as a
    /// MetricaPainelVendaVsCompraDTO under the same case-insensitive matching.
    /// </summary>
    public async Task<ApiResponseDTO<ICollection<MetricaPainelVendaVsCompraDTO>>> GetPainelVendaVsCompraAsync(MetricaFilter filter)
    {
        try
        {
            HttpResponseMessage httpResponse = await _httpClient.GetAsync($"{apiVersion}/metrica/painel/vendascompras?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&periodoFinanceiro={filter.PeriodoFinanceiro}&calculaSaldoMesAnterior={filter.CalculaSaldoMesAnterior}&dataInicial={filter.DataInicial:yyyy-MM-dd}&dataFinal={filter.DataFinal:yyyy-MM-dd}");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK) // Status code: 200
            {
                var content = await httpResponse.Content.ReadAsStringAsync();

                ICollection<MetricaPainelVendaVsCompraDTO> value = JsonSerializer.Deserialize<ICollection<MetricaPainelVendaVsCompraDTO>>(content, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                return new ApiResponseDTO<ICollection<MetricaPainelVendaVsCompraDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = value
                };
            }
            else
            {
                return new ApiResponseDTO<ICollection<MetricaPainelVendaVsCompraDTO>>
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent// Status code: 204
                             ? "Painel de Venda vs Compra não localizado!"
                             : await httpResponse.Content.ReadAsStringAsync()
                };
            }
        }
        catch (Exception ex)
        {
            throw new Exception($"Metrica/Painel/VendasCompras/Get: {ex.Message}");
        }
    }

    #endregion

    #region Obter Painel Recebimentos vs Pagamentos        

    /// <summary>
    /// Collection reader for recebimentospagamentos. The method name lacks the Vs that appears in
    /// its DTO type, so search by route or DTO name when tracing this call.
    /// </summary>
    public async Task<ApiResponseDTO<ICollection<MetricaPainelRecebimentoVsPagamentoDTO>>> GetPainelRecebimentoPagamentoAsync(MetricaFilter filter)
    {
        try
        {
            HttpResponseMessage httpResponse = await _httpClient.GetAsync($"{apiVersion}/metrica/painel/recebimentospagamentos?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&periodoFinanceiro={filter.PeriodoFinanceiro}&calculaSaldoMesAnterior={filter.CalculaSaldoMesAnterior}&dataInicial={filter.DataInicial:yyyy-MM-dd}&dataFinal={filter.DataFinal:yyyy-MM-dd}");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK) // Status code: 200
            {
                var content = await httpResponse.Content.ReadAsStringAsync();

                ICollection<MetricaPainelRecebimentoVsPagamentoDTO> value = JsonSerializer.Deserialize<ICollection<MetricaPainelRecebimentoVsPagamentoDTO>>(content, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                return new ApiResponseDTO<ICollection<MetricaPainelRecebimentoVsPagamentoDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = value
                };
            }
            else
            {
                return new ApiResponseDTO<ICollection<MetricaPainelRecebimentoVsPagamentoDTO>>
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent// Status code: 204
                             ? "Painel Recebimentos vs Pagamentos não localizado!"
                             : await httpResponse.Content.ReadAsStringAsync()
                };
            }
        }
        catch (Exception ex)
        {
            throw new Exception($"Metrica/Painel/RecebimentosPagamentos/Get: {ex.Message}");
        }
    }

    #endregion

    #region Obter Qualidade Dados     

    /// <summary>
    /// Reads MetricaQualidadeDadoDTO items from metrica/qualidadedados, a route outside the painel
    /// path that still takes the full filter query. An empty array is still a success with an empty
    /// collection.
    /// </summary>
    public async Task<ApiResponseDTO<ICollection<MetricaQualidadeDadoDTO>>> GetQualidadeDadoAsync(MetricaFilter filter)
    {
        try
        {
            HttpResponseMessage httpResponse = await _httpClient.GetAsync($"{apiVersion}/metrica/qualidadedados?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&periodoFinanceiro={filter.PeriodoFinanceiro}&calculaSaldoMesAnterior={filter.CalculaSaldoMesAnterior}&dataInicial={filter.DataInicial:yyyy-MM-dd}&dataFinal={filter.DataFinal:yyyy-MM-dd}");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK) // Status code: 200
            {
                var content = await httpResponse.Content.ReadAsStringAsync();

                ICollection<MetricaQualidadeDadoDTO> value = JsonSerializer.Deserialize<ICollection<MetricaQualidadeDadoDTO>>(content, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                return new ApiResponseDTO<ICollection<MetricaQualidadeDadoDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = value
                };
            }
            else
            {
                return new ApiResponseDTO<ICollection<MetricaQualidadeDadoDTO>>
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent// Status code: 204
                             ? "Dados não localizado!"
                             : await httpResponse.Content.ReadAsStringAsync()
                };
            }
        }
        catch (Exception ex)
        {
            throw new Exception($"Monitoramentos/QualidadeDados/Get: {ex.Message}");
        }
    }

    #endregion

    #region Obter Painel Outras Margem     

    /// <summary>
    /// Single-object reader for outramargem. As with the other readers, an HTTP failure comes back
    /// as IsSuccess false, and only transport or JSON errors are thrown.
    /// </summary>
    public async Task<ApiResponseDTO<MetricaPainelOutraMargemDTO>> GetPainelOutraMargemAsync(MetricaFilter filter)
    {
        try
        {
            HttpResponseMessage httpResponse = await _httpClient.GetAsync($"{apiVersion}/metrica/painel/outramargem?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&periodoFinanceiro={filter.PeriodoFinanceiro}&calculaSaldoMesAnterior={filter.CalculaSaldoMesAnterior}&dataInicial={filter.DataInicial:yyyy-MM-dd}&dataFinal={filter.DataFinal:yyyy-MM-dd}");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK) // Status code: 200
            {
                var content = await httpResponse.Content.ReadAsStringAsync();

                MetricaPainelOutraMargemDTO value = JsonSerializer.Deserialize<MetricaPainelOutraMargemDTO>(content, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                return new ApiResponseDTO<MetricaPainelOutraMargemDTO>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = value
                };
            }
            else
            {
                return new ApiResponseDTO<MetricaPainelOutraMargemDTO>
                {
                    IsSuccess = false,
                    StatusCode = httpResponse.StatusCode,
                    Message = httpResponse.StatusCode == HttpStatusCode.NoContent// Status code: 204
                             ? "Painel de Outras Margens não localizado!"
                             : await httpResponse.Content.ReadAsStringAsync()
                };
            }
        }
        catch (Exception ex)
        {
            throw new Exception($"Metrica/Painel/OutraMargem/Get: {ex.Message}");
        }
    }

    #endregion
}
