/*
 * Wraps the server's metrica routes in typed async calls: three PostAsync overloads send one
 * Metrica, one MetricaDiaria or a list of them, and the Get methods fetch dashboard panels and a
 * data-quality list using the same MetricaFilter query. Every call goes through _httpClient with a
 * path prefixed by apiVersion, so the client's base address decides which host is reached. POSTs
 * report the outcome as a boolean plus the raw response body, while GETs deserialize the body only
 * on a 200 OK and otherwise return the status with a message. Transport and parsing failures are
 * rethrown as a plain Exception tagged with a route label, but HTTP error statuses never throw.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Filters;
using Pelrifen.Domain.Interfaces.ApiServices;
using Pelrifen.Domain.Interfaces.UseCases;
using Pelrifen.Domain.Utils;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;

namespace Pelrifen.Api.Client.Services
{
    /// <summary>
    /// Declares no fields, so calls share nothing but the client given to the base constructor.
    /// Each method builds its own request and, for the GETs, its own serializer options, so the
    /// methods can be called in any order.
    /// </summary>
    public class MetricaApiService : ApiServiceBase, IMetricaApiService
    {
        /// <summary>
        /// The HttpClient goes straight to the base constructor. Its lifetime, headers and base
        /// address are set by whoever creates this service, and relative paths such as
        /// apiVersion/metrica resolve only against that base address.
        /// </summary>
        public MetricaApiService(HttpClient httpClient) : base(httpClient) { }

        /// <summary>
        /// Sends one Metrica as the JSON body. Value and IsSuccess both copy IsSuccessStatusCode,
        /// so a 400 or 500 returns normally with Value false and the server's text in Message
        /// instead of throwing.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> PostAsync(Metrica metrica)
        {
            try
            {
                // With no options passed, PostAsJsonAsync serializes with the System.Net.Http.Json
                // web defaults, so property names are written in camelCase and the server must
                // accept that casing.
                var httpResponse = await _httpClient.PostAsJsonAsync($"{apiVersion}/metrica", metrica);

                // The body is read for every status, success or not. Message therefore holds
                // whatever the server wrote, which may be empty text on a bare 200 or 201 and an
                // error description on a 4xx.
                var message = await httpResponse.Content.ReadAsStringAsync();

                // StatusCode is passed through unchanged so callers can tell, for example, a 409
                // from a 500 even though both give Value false.
                return new ApiResponseDTO<bool>
                {
                    IsSuccess = httpResponse.IsSuccessStatusCode,
                    StatusCode = httpResponse.StatusCode,
                    Message = message,
                    Value = httpResponse.IsSuccessStatusCode
                };
            }
            catch (Exception ex)
            {
                // The new Exception holds only the route label and the original message text. The
                // original exception type and its stack are not attached, so callers can tell
                // failures apart only by the label.
                throw new Exception($"Metrica/Post: {ex.Message}");
            }
        }

        /// <summary>
        /// Posts a single MetricaDiaria. orcamentoId travels only in the route, not in the JSON
        /// body, so the server has to take the link from the path.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> PostAsync(int orcamentoId, MetricaDiaria metricaDiaria)
        {
            try
            {
                // This route is singular, metrica/diaria/{orcamentoId}. The list overload below
                // uses the plural metricas/diarias, so editing one route does not change the
                // other.
                var httpResponse = await _httpClient.PostAsJsonAsync($"{apiVersion}/metrica/diaria/{orcamentoId}", metricaDiaria);

                // As in the single Metrica post, the body is read whatever the status and returned
                // as Message.
                var message = await httpResponse.Content.ReadAsStringAsync();

                return new ApiResponseDTO<bool>
                {
                    IsSuccess = httpResponse.IsSuccessStatusCode,
                    StatusCode = httpResponse.StatusCode,
                    Message = message,
                    Value = httpResponse.IsSuccessStatusCode
                };
            }
            catch (Exception ex)
            {
                // The label Metrica/Diaria/Post tells this overload's failures apart from the
                // single-Metrica post in the caller's message.
                throw new Exception($"Metrica/Diaria/Post: {ex.Message}");
            }
        }

        /// <summary>
        /// Sends the whole list in one request as a JSON array, so there is one status and one
        /// message for all items, not one per item. An empty list is still sent, serialized as [].
        /// Overload resolution picks this method for a List&lt;MetricaDiaria&gt; and the previous
        /// one for a single MetricaDiaria, both with the same int first argument.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> PostAsync(int orcamentoId, List<MetricaDiaria> metricasDiarias)
        {
            try
            {
                // Plural route metricas/diarias/{orcamentoId}, with orcamentoId again only in the
                // path.
                var httpResponse = await _httpClient.PostAsJsonAsync($"{apiVersion}/metricas/diarias/{orcamentoId}", metricasDiarias);

                var message = await httpResponse.Content.ReadAsStringAsync();

                return new ApiResponseDTO<bool>
                {
                    IsSuccess = httpResponse.IsSuccessStatusCode,
                    StatusCode = httpResponse.StatusCode,
                    Message = message,
                    Value = httpResponse.IsSuccessStatusCode
                };
            }
            catch (Exception ex)
            {
                // The plural label Metricas/Diarias/Post marks failures from the list overload.
                throw new Exception($"Metricas/Diarias/Post: {ex.Message}");
            }
        }

        /// <summary>
        /// Fetches the sales panel as one object. The result has three shapes: on 200, IsSuccess
        /// true with Value filled; on 204, IsSuccess false with a fixed not-found message; on any
        /// other status, including other 2xx codes such as 201, IsSuccess false with the server's
        /// body as Message.
        /// </summary>
        public async Task<ApiResponseDTO<MetricaPainelVendaDTO>> GetPainelVendaAsync(MetricaFilter filter)
        {
            try
            {
                // Every Get below builds this same query string and differs only in the path.
                // Whatever Conversion.ParameterUrl returns for LojasId under the key lojasId comes
                // right after the question mark, and the other values follow, joined by &.
                // Booleans interpolate as True or False, and both dates become a four-digit year,
                // month and day joined by hyphens, so any time of day in the filter is dropped.
                // The values are inserted as their ToString text with no escaping.
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/metrica/painel/venda?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&periodoFinanceiro={filter.PeriodoFinanceiro}&calculaSaldoMesAnterior={filter.CalculaSaldoMesAnterior}&dataInicial={filter.DataInicial.ToString("yyyy-MM-dd")}&dataFinal={filter.DataFinal.ToString("yyyy-MM-dd")}");

                // Both tests are needed to narrow success to exactly 200. IsSuccessStatusCode
                // alone would also admit 204, whose empty body would make the deserializer throw.
                // A 204 fails the second test and falls to the else branch; a 201 does too and
                // gets its body as Message.
                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    // The body is read as text once and then parsed, so the same string is not
                    // read twice.
                    var json = await httpResponse.Content.ReadAsStringAsync();
                    // Case-insensitive matching lets a JSON key such as total fill a property
                    // named Total. A new options object is built on every call. If the body is the
                    // JSON literal null, Value is null while IsSuccess stays true. Malformed JSON
                    // throws JsonException, which ends in the catch below.
                    var value = JsonSerializer.Deserialize<MetricaPainelVendaDTO>(json, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                    // Message is not assigned on success, so callers read Value and StatusCode
                    // here.
                    return new ApiResponseDTO<MetricaPainelVendaDTO>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = value
                    };
                }
                else
                    return new ApiResponseDTO<MetricaPainelVendaDTO>
                    {
                        IsSuccess = false,
                        StatusCode = httpResponse.StatusCode,
                        Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Painel de Vendas não localizado!" : await httpResponse.Content.ReadAsStringAsync()
                    };
            }
            catch (Exception ex)
            {
                // Wraps both network failures and JsonException from the parse above, keeping only
                // the message text.
                throw new Exception($"Metrica/Painel/Venda/Get: {ex.Message}");
            }
        }

        /// <summary>
        /// Same flow as GetPainelVendaAsync, but the 200 body must be a JSON array. The serializer
        /// fills a List behind the ICollection. An empty array gives an empty collection with
        /// IsSuccess true, unlike 204, which gives IsSuccess false and no Value.
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<MetricaPainelVendaMercadologicoDTO>>> GetPainelVendaMercadologicoAsync(MetricaFilter filter)
        {
            try
            {
                // Path metrica/painel/venda/mercadologicos with the shared filter query.
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/metrica/painel/venda/mercadologicos?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&periodoFinanceiro={filter.PeriodoFinanceiro}&calculaSaldoMesAnterior={filter.CalculaSaldoMesAnterior}&dataInicial={filter.DataInicial.ToString("yyyy-MM-dd")}&dataFinal={filter.DataFinal.ToString("yyyy-MM-dd")}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    var json = await httpResponse.Content.ReadAsStringAsync();
                    // A JSON object where an array is expected throws JsonException and is
                    // reported through the catch, not as IsSuccess false.
                    var value = JsonSerializer.Deserialize<ICollection<MetricaPainelVendaMercadologicoDTO>>(json, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                    return new ApiResponseDTO<ICollection<MetricaPainelVendaMercadologicoDTO>>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = value
                    };
                }
                else
                    return new ApiResponseDTO<ICollection<MetricaPainelVendaMercadologicoDTO>>
                    {
                        IsSuccess = false,
                        StatusCode = httpResponse.StatusCode,
                        Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Painel Venda Mercadológicos não localizado!" : await httpResponse.Content.ReadAsStringAsync()
                    };
            }
            catch (Exception ex)
            {
                throw new Exception($"Metrica/Painel/Venda/Mercadologicos/Get: {ex.Message}");
            }
        }

        /// <summary>
        /// Returns the oferta share rows as a collection, with the same three result shapes as the
        /// other Get methods.
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<MetricaPainelParticipacaoOfertaDTO>>> GetPainelParticipacaoOfertaAsync(MetricaFilter filter)
        {
            try
            {
                // The path segment participacaoofertas is a single lowercase word.
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/metrica/painel/participacaoofertas?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&periodoFinanceiro={filter.PeriodoFinanceiro}&calculaSaldoMesAnterior={filter.CalculaSaldoMesAnterior}&dataInicial={filter.DataInicial.ToString("yyyy-MM-dd")}&dataFinal={filter.DataFinal.ToString("yyyy-MM-dd")}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    var json = await httpResponse.Content.ReadAsStringAsync();
                    // As in the other list panels, a 200 with [] gives an empty collection and
                    // IsSuccess true.
                    var value = JsonSerializer.Deserialize<ICollection<MetricaPainelParticipacaoOfertaDTO>>(json, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                    return new ApiResponseDTO<ICollection<MetricaPainelParticipacaoOfertaDTO>>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = value
                    };
                }
                else
                    return new ApiResponseDTO<ICollection<MetricaPainelParticipacaoOfertaDTO>>
                    {
                        IsSuccess = false,
                        StatusCode = httpResponse.StatusCode,
                        Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Painel Participação Ofertas não localizado!" : await httpResponse.Content.ReadAsStringAsync()
                    };
            }
            catch (Exception ex)
            {
                throw new Exception($"Metrica/Painel/ParticipacaoOfertas/Get: {ex.Message}");
            }
        }

        /// <summary>
        /// Returns the contribution panel as a single object; a 200 whose body is null yields
        /// IsSuccess true with a null Value.
        /// </summary>
        public async Task<ApiResponseDTO<MetricaPainelContribuicaoDTO>> GetPainelContribuicaoAsync(MetricaFilter filter)
        {
            try
            {
                // Path metrica/painel/contribuicao with the shared filter query.
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/metrica/painel/contribuicao?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&periodoFinanceiro={filter.PeriodoFinanceiro}&calculaSaldoMesAnterior={filter.CalculaSaldoMesAnterior}&dataInicial={filter.DataInicial.ToString("yyyy-MM-dd")}&dataFinal={filter.DataFinal.ToString("yyyy-MM-dd")}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    var json = await httpResponse.Content.ReadAsStringAsync();
                    var value = JsonSerializer.Deserialize<MetricaPainelContribuicaoDTO>(json, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                    return new ApiResponseDTO<MetricaPainelContribuicaoDTO>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = value
                    };
                }
                else
                    return new ApiResponseDTO<MetricaPainelContribuicaoDTO>
                    {
                        IsSuccess = false,
                        StatusCode = httpResponse.StatusCode,
                        Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Painel de Contribuição não localizado!" : await httpResponse.Content.ReadAsStringAsync()
                    };
            }
            catch (Exception ex)
            {
                throw new Exception($"Metrica/Painel/Contribuicao/Get: {ex.Message}");
            }
        }

        /// <summary>
        /// Contribution broken down into a collection of mercadologico rows, deserialized from a
        /// JSON array on 200.
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<MetricaPainelContribuicaoMercadologicoDTO>>> GetPainelContribuicaoMercadologicoAsync(MetricaFilter filter)
        {
            try
            {
                // The path nests mercadologicos under contribuicao, like the sales and purchase
                // breakdowns.
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/metrica/painel/contribuicao/mercadologicos?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&periodoFinanceiro={filter.PeriodoFinanceiro}&calculaSaldoMesAnterior={filter.CalculaSaldoMesAnterior}&dataInicial={filter.DataInicial.ToString("yyyy-MM-dd")}&dataFinal={filter.DataFinal.ToString("yyyy-MM-dd")}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    var json = await httpResponse.Content.ReadAsStringAsync();
                    var value = JsonSerializer.Deserialize<ICollection<MetricaPainelContribuicaoMercadologicoDTO>>(json, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                    return new ApiResponseDTO<ICollection<MetricaPainelContribuicaoMercadologicoDTO>>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = value
                    };
                }
                else
                    return new ApiResponseDTO<ICollection<MetricaPainelContribuicaoMercadologicoDTO>>
                    {
                        IsSuccess = false,
                        StatusCode = httpResponse.StatusCode,
                        Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Painel Contribuição por Mercadológicos não localizado!" : await httpResponse.Content.ReadAsStringAsync()
                    };
            }
            catch (Exception ex)
            {
                throw new Exception($"Metrica/Painel/Contribuicao/Mercadologicos/Get: {ex.Message}");
            }
        }

        /// <summary>
        /// Returns the purchase panel as a single object, following the same status rules as
        /// GetPainelVendaAsync.
        /// </summary>
        public async Task<ApiResponseDTO<MetricaPainelCompraDTO>> GetPainelCompraAsync(MetricaFilter filter)
        {
            try
            {
                // Path metrica/painel/compra with the shared filter query.
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/metrica/painel/compra?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&periodoFinanceiro={filter.PeriodoFinanceiro}&calculaSaldoMesAnterior={filter.CalculaSaldoMesAnterior}&dataInicial={filter.DataInicial.ToString("yyyy-MM-dd")}&dataFinal={filter.DataFinal.ToString("yyyy-MM-dd")}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    var json = await httpResponse.Content.ReadAsStringAsync();
                    var value = JsonSerializer.Deserialize<MetricaPainelCompraDTO>(json, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                    return new ApiResponseDTO<MetricaPainelCompraDTO>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = value
                    };
                }
                else
                    return new ApiResponseDTO<MetricaPainelCompraDTO>
                    {
                        IsSuccess = false,
                        StatusCode = httpResponse.StatusCode,
                        Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Painel de Compra não localizado!" : await httpResponse.Content.ReadAsStringAsync()
                    };
            }
            catch (Exception ex)
            {
                throw new Exception($"Metrica/Painel/Compra/Get: {ex.Message}");
            }
        }

        /// <summary>
        /// Purchase totals per mercadologico as a collection; a 204 gives IsSuccess false with the
        /// fixed message and no Value.
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<MetricaPainelCompraMercadologicoDTO>>> GetPainelCompraMercadologicoAsync(MetricaFilter filter)
        {
            try
            {
                // Path metrica/painel/compra/mercadologicos.
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/metrica/painel/compra/mercadologicos?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&periodoFinanceiro={filter.PeriodoFinanceiro}&calculaSaldoMesAnterior={filter.CalculaSaldoMesAnterior}&dataInicial={filter.DataInicial.ToString("yyyy-MM-dd")}&dataFinal={filter.DataFinal.ToString("yyyy-MM-dd")}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    var json = await httpResponse.Content.ReadAsStringAsync();
                    var value = JsonSerializer.Deserialize<ICollection<MetricaPainelCompraMercadologicoDTO>>(json, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                    return new ApiResponseDTO<ICollection<MetricaPainelCompraMercadologicoDTO>>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = value
                    };
                }
                else
                    return new ApiResponseDTO<ICollection<MetricaPainelCompraMercadologicoDTO>>
                    {
                        IsSuccess = false,
                        StatusCode = httpResponse.StatusCode,
                        Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Painel Compra por Mercadológicos não localizado!" : await httpResponse.Content.ReadAsStringAsync()
                    };
            }
            catch (Exception ex)
            {
                // This label reads Metrica/Compra/Mercadologicos/Get, without Painel, so that
                // exact text marks this method's failures.
                throw new Exception($"Metrica/Compra/Mercadologicos/Get: {ex.Message}");
            }
        }

        /// <summary>
        /// Returns the expense panel as a single object.
        /// </summary>
        public async Task<ApiResponseDTO<MetricaPainelDespesaDTO>> GetPainelDespesaAsync(MetricaFilter filter)
        {
            try
            {
                // Path metrica/painel/despesa with the shared filter query.
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/metrica/painel/despesa?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&periodoFinanceiro={filter.PeriodoFinanceiro}&calculaSaldoMesAnterior={filter.CalculaSaldoMesAnterior}&dataInicial={filter.DataInicial.ToString("yyyy-MM-dd")}&dataFinal={filter.DataFinal.ToString("yyyy-MM-dd")}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    var json = await httpResponse.Content.ReadAsStringAsync();
                    var value = JsonSerializer.Deserialize<MetricaPainelDespesaDTO>(json, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                    return new ApiResponseDTO<MetricaPainelDespesaDTO>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = value
                    };
                }
                else
                    return new ApiResponseDTO<MetricaPainelDespesaDTO>
                    {
                        IsSuccess = false,
                        StatusCode = httpResponse.StatusCode,
                        Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Painel de Despesa não localizado!" : await httpResponse.Content.ReadAsStringAsync()
                    };
            }
            catch (Exception ex)
            {
                throw new Exception($"Metrica/Painel/Despesa/Get: {ex.Message}");
            }
        }

        /// <summary>
        /// Returns the results panel as a single object; on any non-200 status Value is left
        /// unassigned.
        /// </summary>
        public async Task<ApiResponseDTO<MetricaPainelResultadoDTO>> GetPainelResultadoAsync(MetricaFilter filter)
        {
            try
            {
                // Path metrica/painel/resultado with the shared filter query.
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/metrica/painel/resultado?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&periodoFinanceiro={filter.PeriodoFinanceiro}&calculaSaldoMesAnterior={filter.CalculaSaldoMesAnterior}&dataInicial={filter.DataInicial.ToString("yyyy-MM-dd")}&dataFinal={filter.DataFinal.ToString("yyyy-MM-dd")}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    var json = await httpResponse.Content.ReadAsStringAsync();
                    var value = JsonSerializer.Deserialize<MetricaPainelResultadoDTO>(json, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                    return new ApiResponseDTO<MetricaPainelResultadoDTO>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = value
                    };
                }
                else
                    return new ApiResponseDTO<MetricaPainelResultadoDTO>
                    {
                        IsSuccess = false,
                        StatusCode = httpResponse.StatusCode,
                        Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Painel de Resultado não localizado!" : await httpResponse.Content.ReadAsStringAsync()
                    };
            }
            catch (Exception ex)
            {
                throw new Exception($"Metrica/Painel/Resultado/Get: {ex.Message}");
            }
        }

        /// <summary>
        /// Returns the recebiveis share rows as a collection parsed from a JSON array on 200.
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<MetricaPainelParticipacaoRecebiveisDTO>>> GetPainelParticipacaoRecebiveisAsync(MetricaFilter filter)
        {
            try
            {
                // The path segment participacaorecebiveis is a single lowercase word.
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/metrica/painel/participacaorecebiveis?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&periodoFinanceiro={filter.PeriodoFinanceiro}&calculaSaldoMesAnterior={filter.CalculaSaldoMesAnterior}&dataInicial={filter.DataInicial.ToString("yyyy-MM-dd")}&dataFinal={filter.DataFinal.ToString("yyyy-MM-dd")}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    var json = await httpResponse.Content.ReadAsStringAsync();
                    var value = JsonSerializer.Deserialize<ICollection<MetricaPainelParticipacaoRecebiveisDTO>>(json, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                    return new ApiResponseDTO<ICollection<MetricaPainelParticipacaoRecebiveisDTO>>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = value
                    };
                }
                else
                    return new ApiResponseDTO<ICollection<MetricaPainelParticipacaoRecebiveisDTO>>
                    {
                        IsSuccess = false,
                        StatusCode = httpResponse.StatusCode,
                        Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Painel Participação de Recebíveis não localizado!" : await httpResponse.Content.ReadAsStringAsync()
                    };
            }
            catch (Exception ex)
            {
                throw new Exception($"Metrica/Painel/ParticipacaoRecebiveis/Get: {ex.Message}");
            }
        }

        /// <summary>
        /// Returns the average payment and receipt term rows as a collection, with the same three
        /// result shapes as the other list panels.
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<MetricaPainelPrazoMedioPagamentoRecebimentoDTO>>> GetPainelPrazoMedioPagamentoRecebimentoAsync(MetricaFilter filter)
        {
            try
            {
                // The path segment prazomediopagamentosrecebimentos is a single lowercase word,
                // with both nouns plural.
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/metrica/painel/prazomediopagamentosrecebimentos?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&periodoFinanceiro={filter.PeriodoFinanceiro}&calculaSaldoMesAnterior={filter.CalculaSaldoMesAnterior}&dataInicial={filter.DataInicial.ToString("yyyy-MM-dd")}&dataFinal={filter.DataFinal.ToString("yyyy-MM-dd")}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    var json = await httpResponse.Content.ReadAsStringAsync();
                    var value = JsonSerializer.Deserialize<ICollection<MetricaPainelPrazoMedioPagamentoRecebimentoDTO>>(json, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                    return new ApiResponseDTO<ICollection<MetricaPainelPrazoMedioPagamentoRecebimentoDTO>>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = value
                    };
                }
                else
                    return new ApiResponseDTO<ICollection<MetricaPainelPrazoMedioPagamentoRecebimentoDTO>>
                    {
                        IsSuccess = false,
                        StatusCode = httpResponse.StatusCode,
                        Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Painel Prazo Médio Pagamento/Recebimento não localizado!" : await httpResponse.Content.ReadAsStringAsync()
                    };
            }
            catch (Exception ex)
            {
                // Failures from this method carry the label
                // Metrica/Painel/PrazoMedioPagamentosRecebimentos/Get.
                throw new Exception($"Metrica/Painel/PrazoMedioPagamentosRecebimentos/Get: {ex.Message}");
            }
        }

        /// <summary>
        /// Returns the stock panel as a single object.
        /// </summary>
        public async Task<ApiResponseDTO<MetricaPainelEstoqueDTO>> GetPainelEstoqueAsync(MetricaFilter filter)
        {
            try
            {
                // Path metrica/painel/estoque with the shared filter query.
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/metrica/painel/estoque?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&periodoFinanceiro={filter.PeriodoFinanceiro}&calculaSaldoMesAnterior={filter.CalculaSaldoMesAnterior}&dataInicial={filter.DataInicial.ToString("yyyy-MM-dd")}&dataFinal={filter.DataFinal.ToString("yyyy-MM-dd")}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    var json = await httpResponse.Content.ReadAsStringAsync();
                    var value = JsonSerializer.Deserialize<MetricaPainelEstoqueDTO>(json, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                    return new ApiResponseDTO<MetricaPainelEstoqueDTO>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = value
                    };
                }
                else
                    return new ApiResponseDTO<MetricaPainelEstoqueDTO>
                    {
                        IsSuccess = false,
                        StatusCode = httpResponse.StatusCode,
                        Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Painel de Estoque não localizado!" : await httpResponse.Content.ReadAsStringAsync()
                    };
            }
            catch (Exception ex)
            {
                // This label reads Metrica/Painel/Estoque/Consumo/Get, with a Consumo segment that
                // the path above lacks, so that exact text marks this method's failures.
                throw new Exception($"Metrica/Painel/Estoque/Consumo/Get: {ex.Message}");
            }
        }

        /// <summary>
        /// Returns the mercadologico panel as a collection. Its path has no venda, compra or
        /// contribuicao segment, unlike the breakdowns above.
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<MetricaPainelMercadologicoDTO>>> GetPainelMercadologicosAsync(MetricaFilter filter)
        {
            try
            {
                // Path metrica/painel/mercadologicos with the shared filter query.
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/metrica/painel/mercadologicos?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&periodoFinanceiro={filter.PeriodoFinanceiro}&calculaSaldoMesAnterior={filter.CalculaSaldoMesAnterior}&dataInicial={filter.DataInicial.ToString("yyyy-MM-dd")}&dataFinal={filter.DataFinal.ToString("yyyy-MM-dd")}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    var json = await httpResponse.Content.ReadAsStringAsync();
                    var value = JsonSerializer.Deserialize<ICollection<MetricaPainelMercadologicoDTO>>(json, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                    return new ApiResponseDTO<ICollection<MetricaPainelMercadologicoDTO>>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = value
                    };
                }
                else
                    return new ApiResponseDTO<ICollection<MetricaPainelMercadologicoDTO>>
                    {
                        IsSuccess = false,
                        StatusCode = httpResponse.StatusCode,
                        Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Painel Mercadológico não localizado!" : await httpResponse.Content.ReadAsStringAsync()
                    };
            }
            catch (Exception ex)
            {
                throw new Exception($"Metrica/Painel/Mercadologicos/Get: {ex.Message}");
            }
        }

        /// <summary>
        /// Returns sales-versus-purchase rows as a collection parsed from a JSON array on 200.
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<MetricaPainelVendaVsCompraDTO>>> GetPainelVendaVsCompraAsync(MetricaFilter filter)
        {
            try
            {
                // The path segment vendascompras joins both words with no separator.
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/metrica/painel/vendascompras?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&periodoFinanceiro={filter.PeriodoFinanceiro}&calculaSaldoMesAnterior={filter.CalculaSaldoMesAnterior}&dataInicial={filter.DataInicial.ToString("yyyy-MM-dd")}&dataFinal={filter.DataFinal.ToString("yyyy-MM-dd")}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    var json = await httpResponse.Content.ReadAsStringAsync();
                    var value = JsonSerializer.Deserialize<ICollection<MetricaPainelVendaVsCompraDTO>>(json, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                    return new ApiResponseDTO<ICollection<MetricaPainelVendaVsCompraDTO>>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = value
                    };
                }
                else
                    return new ApiResponseDTO<ICollection<MetricaPainelVendaVsCompraDTO>>
                    {
                        IsSuccess = false,
                        StatusCode = httpResponse.StatusCode,
                        Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Painel de Venda vs Compra não localizado!" : await httpResponse.Content.ReadAsStringAsync()
                    };
            }
            catch (Exception ex)
            {
                throw new Exception($"Metrica/Painel/VendasCompras/Get: {ex.Message}");
            }
        }

        /// <summary>
        /// Returns receipts-versus-payments rows as a collection. The method name says
        /// RecebimentoPagamento while the element type says RecebimentoVsPagamento.
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<MetricaPainelRecebimentoVsPagamentoDTO>>> GetPainelRecebimentoPagamentoAsync(MetricaFilter filter)
        {
            try
            {
                // The path segment recebimentospagamentos joins both plural words with no
                // separator.
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/metrica/painel/recebimentospagamentos?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&periodoFinanceiro={filter.PeriodoFinanceiro}&calculaSaldoMesAnterior={filter.CalculaSaldoMesAnterior}&dataInicial={filter.DataInicial.ToString("yyyy-MM-dd")}&dataFinal={filter.DataFinal.ToString("yyyy-MM-dd")}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    var json = await httpResponse.Content.ReadAsStringAsync();
                    var value = JsonSerializer.Deserialize<ICollection<MetricaPainelRecebimentoVsPagamentoDTO>>(json, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                    return new ApiResponseDTO<ICollection<MetricaPainelRecebimentoVsPagamentoDTO>>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = value
                    };
                }
                else
                    return new ApiResponseDTO<ICollection<MetricaPainelRecebimentoVsPagamentoDTO>>
                    {
                        IsSuccess = false,
                        StatusCode = httpResponse.StatusCode,
                        Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Painel Recebimentos vs Pagamentos não localizado!" : await httpResponse.Content.ReadAsStringAsync()
                    };
            }
            catch (Exception ex)
            {
                throw new Exception($"Metrica/Painel/RecebimentosPagamentos/Get: {ex.Message}");
            }
        }

        /// <summary>
        /// Returns data-quality rows as a collection. It lives under metrica, not metrica/painel,
        /// but takes the same filter query as the panels.
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<MetricaQualidadeDadoDTO>>> GetQualidadeDadoAsync(MetricaFilter filter)
        {
            try
            {
                // Path metrica/qualidadedados; the query is the same as for every panel method.
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/metrica/qualidadedados?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&periodoFinanceiro={filter.PeriodoFinanceiro}&calculaSaldoMesAnterior={filter.CalculaSaldoMesAnterior}&dataInicial={filter.DataInicial.ToString("yyyy-MM-dd")}&dataFinal={filter.DataFinal.ToString("yyyy-MM-dd")}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    var json = await httpResponse.Content.ReadAsStringAsync();
                    // A 200 with [] gives an empty collection and IsSuccess true, while a 204
                    // gives IsSuccess false with the fixed message.
                    var value = JsonSerializer.Deserialize<ICollection<MetricaQualidadeDadoDTO>>(json, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                    return new ApiResponseDTO<ICollection<MetricaQualidadeDadoDTO>>
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = value
                    };
                }
                else
                    return new ApiResponseDTO<ICollection<MetricaQualidadeDadoDTO>>
                    {
                        IsSuccess = false,
                        StatusCode = httpResponse.StatusCode,
                        Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? "Dados não localizado!" : await httpResponse.Content.ReadAsStringAsync()
                    };
            }
            catch (Exception ex)
            {
                // This label begins with Monitoramentos instead of Metrica, so that text is what
                // callers see for failures here.
                throw new Exception($"Monitoramentos/QualidadeDados/Get: {ex.Message}");
            }
        }
    }
}
