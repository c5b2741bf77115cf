/*
 * Wraps each REST call on data entries in one method that sends the request on the inherited
 * HttpClient and turns the reply into an ApiResponseDTO. Reads go through ReadAsync, which
 * deserialises the body only on 200 OK. Writes and deletes go through StatusAsync, which reports
 * success for any 2xx and keeps the body text as Message. Transport and JSON errors are not
 * returned as responses: each method catches them and rethrows a plain Exception whose message
 * starts with a route-like tag, for example "EntradaDado/Delete: ...".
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
/// Client for data entries (movimentos) and their management ("gerencial") and financial
/// ("financeiro") items. Like its siblings, single records go to the singular "entradadado" and
/// lists come from the plural "entradadados".
/// </summary>
public class EntradaDadoApiService : ApiServiceBase, IEntradaDadoApiService
{
    /// <summary>
    /// Routes are relative and begin with apiVersion, so they resolve against the base address of
    /// the HttpClient handed to ApiServiceBase.
    /// </summary>
    public EntradaDadoApiService(HttpClient httpClient) : base(httpClient) { }

    /// <summary>
    /// The server finds or creates the entry for the store, period and layout and returns it.
    /// </summary>
    public async Task<ApiResponseDTO<EntradaDado>> PostAsync(EntradaDado entradaDado)
    {
        try
        {
            // Because this goes through ReadAsync, a 204 reply gives IsSuccess false with
            // "Movimento não localizado!", even though the POST itself succeeded.
            return await ReadAsync<EntradaDado>(await _httpClient.PostAsJsonAsync($"{apiVersion}/entradadado", entradaDado), "Movimento não localizado!");
        }
        catch (Exception e)
        {
            // The tag shows which operation failed; the inner exception and its stack trace are
            // not kept.
            throw new Exception($"EntradaDado/Post: {e.Message}");
        }
    }

    public async Task<ApiResponseDTO<bool>> PostAsync(DadoGerencial dadoGerencial)
    {
        try
        {
            // StatusAsync gets no not-found text here, so a 204 counts as success with the empty
            // body as Message.
            return await StatusAsync(await _httpClient.PostAsJsonAsync($"{apiVersion}/entradadado/gerencial", dadoGerencial));
        }
        catch (Exception e)
        {
            throw new Exception($"EntradaDado/Gerencial/Post: {e.Message}");
        }
    }

    /// <summary>
    /// The three flags travel in the path, the items in the body.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> PostGerencialImportarAsync(int entradaDadoId, bool excluirDadoImportado, bool excluirDadoPlanilha, bool excluirDadoDigitado, ICollection<DadoGerencial> dadosGerenciais)
    {
        try
        {
            // Booleans are interpolated as True or False, so the path reads, for example,
            // importar/12/True/False/False.
            return await StatusAsync(await _httpClient.PostAsJsonAsync($"{apiVersion}/entradadado/gerencial/importar/{entradaDadoId}/{excluirDadoImportado}/{excluirDadoPlanilha}/{excluirDadoDigitado}", dadosGerenciais));
        }
        catch (Exception e)
        {
            throw new Exception($"EntradaDado/Gerencial/Importar: {e.Message}");
        }
    }

    /// <summary>
    /// Same path shape and flags as PostGerencialImportarAsync, but for financial items.
    /// </summary>
    public async Task<ApiResponseDTO<bool>> PostFinanceiroImportarAsync(int entradaDadoId, bool excluirDadoImportado, bool excluirDadoPlanilha, bool excluirDadoDigitado, ICollection<DadoFinanceiro> dadosFinanceiros)
    {
        try
        {
            return await StatusAsync(await _httpClient.PostAsJsonAsync($"{apiVersion}/entradadado/financeiro/importar/{entradaDadoId}/{excluirDadoImportado}/{excluirDadoPlanilha}/{excluirDadoDigitado}", dadosFinanceiros));
        }
        catch (Exception e)
        {
            throw new Exception($"EntradaDado/Financeiro/Importar: {e.Message}");
        }
    }

    public async Task<ApiResponseDTO<bool>> PostAsync(DadoFinanceiro dadoFinanceiro)
    {
        try
        {
            return await StatusAsync(await _httpClient.PostAsJsonAsync($"{apiVersion}/entradadado/financeiro", dadoFinanceiro));
        }
        catch (Exception e)
        {
            throw new Exception($"EntradaDado/Financeiro/Post: {e.Message}");
        }
    }

    public async Task<ApiResponseDTO<bool>> PutAsync(DadoGerencial dadoGerencial)
    {
        try
        {
            // The route carries no id, so only the body identifies the item being replaced.
            return await StatusAsync(await _httpClient.PutAsJsonAsync($"{apiVersion}/entradadado/gerencial", dadoGerencial));
        }
        catch (Exception e)
        {
            throw new Exception($"EntradaDado/Gerencial/Put: {e.Message}");
        }
    }

    public async Task<ApiResponseDTO<bool>> PutAsync(DadoFinanceiro dadoFinanceiro)
    {
        try
        {
            return await StatusAsync(await _httpClient.PutAsJsonAsync($"{apiVersion}/entradadado/financeiro", dadoFinanceiro));
        }
        catch (Exception e)
        {
            throw new Exception($"EntradaDado/Financeiro/Put: {e.Message}");
        }
    }

    public async Task<ApiResponseDTO<bool>> PutCorrigirVinculadosAsync(List<OcorrenciaCorrigirOutputDTO> ocorrenciaCorrigirDto)
    {
        try
        {
            // The whole list goes as one JSON array body, and one status covers all of it.
            return await StatusAsync(await _httpClient.PutAsJsonAsync($"{apiVersion}/entradadado/corrigir/vinculados", ocorrenciaCorrigirDto));
        }
        catch (Exception e)
        {
            throw new Exception($"EntradaDado/Corrigir/Vinculados: {e.Message}");
        }
    }

    public async Task<ApiResponseDTO<bool>> PutCorrigirIgnoradosAsync(string layout, List<OcorrenciaCorrigirOutputDTO> ocorrenciaCorrigirDto)
    {
        try
        {
            // layout is placed into the path as is, without URL encoding.
            return await StatusAsync(await _httpClient.PutAsJsonAsync($"{apiVersion}/entradadado/corrigir/ignorados/{layout}", ocorrenciaCorrigirDto));
        }
        catch (Exception e)
        {
            throw new Exception($"EntradaDado/Corrigir/Ignorados: {e.Message}");
        }
    }

    public async Task<ApiResponseDTO<bool>> DeleteAsync(int id)
    {
        try
        {
            // Passing the not-found text makes a 204 report IsSuccess true with that text as
            // Message, since 204 is still a 2xx code.
            return await StatusAsync(await _httpClient.DeleteAsync($"{apiVersion}/entradadado/{id}"), "Movimento não localizado!");
        }
        catch (Exception e)
        {
            throw new Exception($"EntradaDado/Delete: {e.Message}");
        }
    }

    public async Task<ApiResponseDTO<bool>> DeleteAsync(int entradaDadoId, int item, string layout)
    {
        try
        {
            // Deletes one item of an entry; as above, a 204 is reported as success carrying "Item
            // não localizado!".
            return await StatusAsync(await _httpClient.DeleteAsync($"{apiVersion}/entradadado/item/{entradaDadoId}/{item}/{layout}"), "Item não localizado!");
        }
        catch (Exception e)
        {
            throw new Exception($"EntradaDado/Item/Delete: {e.Message}");
        }
    }

    /// <summary>
    /// The stores of a consolidated statement come back as plain text, kept as the body reads.
    /// </summary>
    public async Task<ApiResponseDTO<string>> GetLojasConsolidadasAsync(int demonstrativoId, string layout)
    {
        try
        {
            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/entradadado/lojasconsolidadas/{demonstrativoId}/{layout}");
            var resultadoString = await httpResponse.Content.ReadAsStringAsync();
            // Only 200 counts here, so another 2xx such as 204 gives IsSuccess false.
            bool ok = httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK;

            // On failure Value stays null and Message is the fixed text for 204, or else the raw
            // body.
            return new ApiResponseDTO<string>
            {
                IsSuccess = ok,
                StatusCode = httpResponse.StatusCode,
                Message = ok ? null : httpResponse.StatusCode == HttpStatusCode.NoContent ? "Lojas não localizadas!" : resultadoString,
                Value = ok ? resultadoString : null
            };
        }
        catch (Exception e)
        {
            throw new Exception($"EntradaDado/LojasConsolidadas/Get: {e.Message}");
        }
    }

    public async Task<ApiResponseDTO<EntradaDado>> GetAsync(int lojaId, DateTime periodo, string layout)
    {
        try
        {
            // Only the date part of periodo is sent, as yyyy-MM-dd, so any time of day is dropped.
            return await ReadAsync<EntradaDado>(await _httpClient.GetAsync($"{apiVersion}/entradadado/loja/{lojaId}/{periodo:yyyy-MM-dd}/{layout}"), "Movimento não localizado!");
        }
        catch (Exception e)
        {
            throw new Exception($"EntradaDado/Loja/Get: {e.Message}");
        }
    }

    public async Task<ApiResponseDTO<DadoFinanceiro>> GetFinanceiroAsync(int id, int item)
    {
        try
        {
            return await ReadAsync<DadoFinanceiro>(await _httpClient.GetAsync($"{apiVersion}/entradadado/financeiro/{id}/{item}"), "Dado Financeiro não localizado!");
        }
        catch (Exception e)
        {
            throw new Exception($"EntradaDado/Financeiro/Get: {e.Message}");
        }
    }

    public async Task<ApiResponseDTO<DadoGerencial>> GetGerencialAsync(int id, int item)
    {
        try
        {
            return await ReadAsync<DadoGerencial>(await _httpClient.GetAsync($"{apiVersion}/entradadado/gerencial/{id}/{item}"), "Dado Gerencial não localizado!");
        }
        catch (Exception e)
        {
            throw new Exception($"EntradaDado/Gerencial/Get: {e.Message}");
        }
    }

    public async Task<ApiResponseDTO<ICollection<EntradaDadoOutputDTO>>> GetAsync(EntradaDadoFilter filter)
    {
        try
        {
            // The store ids come from Conversion.ParameterUrl under the name lojasId. The other
            // filter values are appended without encoding, and the dates as yyyy-MM-dd.
            return await ReadAsync<ICollection<EntradaDadoOutputDTO>>(await _httpClient.GetAsync($"{apiVersion}/entradadados?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&layout={filter.Layout}&status={filter.Status}&periodoInicial={filter.PeriodoInicial:yyyy-MM-dd}&periodoFinal={filter.PeriodoFinal:yyyy-MM-dd}"), "Movimentos não localizados!");
        }
        catch (Exception e)
        {
            throw new Exception($"EntradaDados/Get: {e.Message}");
        }
    }

    public async Task<ApiResponseDTO<ICollection<EntradaDadoOutputDTO>>> GetAsync(List<int> lojasId, string layout, string status)
    {
        try
        {
            // Unlike the filter overload, layout and status are path segments here, and the store
            // ids form the whole query string.
            return await ReadAsync<ICollection<EntradaDadoOutputDTO>>(await _httpClient.GetAsync($"{apiVersion}/entradadados/lista/{layout}/{status}?{Conversion.ParameterUrl(lojasId, "lojasId")}"), "Movimentos não localizados!");
        }
        catch (Exception e)
        {
            throw new Exception($"EntradaDados/Lista/Get: {e.Message}");
        }
    }

    public async Task<ApiResponseDTO<ICollection<DadoGerencialOutputDTO>>> GetGerencialAsync(int entradaDadoId)
    {
        try
        {
            // A 204 gives IsSuccess false, "Dados Gerenciais não localizados!" and a null Value,
            // so callers must check IsSuccess before they read Value.
            return await ReadAsync<ICollection<DadoGerencialOutputDTO>>(await _httpClient.GetAsync($"{apiVersion}/entradadados/gerencial/{entradaDadoId}"), "Dados Gerenciais não localizados!");
        }
        catch (Exception e)
        {
            throw new Exception($"EntradaDados/Gerencial/Get: {e.Message}");
        }
    }

    public async Task<ApiResponseDTO<ICollection<DadoGerencialOutputDTO>>> GetGerencialItemAsync(int demonstrativoGerencialId, int planoContaId)
    {
        try
        {
            // Lists the management items for one statement and chart-of-accounts id, under the
            // same 204 rule.
            return await ReadAsync<ICollection<DadoGerencialOutputDTO>>(await _httpClient.GetAsync($"{apiVersion}/entradadados/gerencial/item/{demonstrativoGerencialId}/{planoContaId}"), "Dados Gerenciais não localizados!");
        }
        catch (Exception e)
        {
            throw new Exception($"EntradaDados/Gerencial/Item/Get: {e.Message}");
        }
    }

    public async Task<ApiResponseDTO<ICollection<DadoFinanceiroOutputDTO>>> GetFinanceiroAsync(int entradaDadoId)
    {
        try
        {
            // Same shape as GetGerencialAsync, but returns the financial items of the entry.
            return await ReadAsync<ICollection<DadoFinanceiroOutputDTO>>(await _httpClient.GetAsync($"{apiVersion}/entradadados/financeiro/{entradaDadoId}"), "Dados Financeiros não localizados!");
        }
        catch (Exception e)
        {
            throw new Exception($"EntradaDados/Financeiro/Get: {e.Message}");
        }
    }

    public async Task<ApiResponseDTO<ICollection<DadoFinanceiroOutputDTO>>> GetFinanceiroItemAsync(int demonstrativoFinanceiroId, int planoContaId)
    {
        try
        {
            return await ReadAsync<ICollection<DadoFinanceiroOutputDTO>>(await _httpClient.GetAsync($"{apiVersion}/entradadados/financeiro/item/{demonstrativoFinanceiroId}/{planoContaId}"), "Dados Financeiros não localizados!");
        }
        catch (Exception e)
        {
            throw new Exception($"EntradaDados/Financeiro/Item/Get: {e.Message}");
        }
    }

    public async Task<ApiResponseDTO<ICollection<OcorrenciaCorrigirOutputDTO>>> GetOcorrenciaCorrigirAsync(string layout)
    {
        try
        {
            // Returns the same OcorrenciaCorrigirOutputDTO type that the two PutCorrigir methods
            // send.
            return await ReadAsync<ICollection<OcorrenciaCorrigirOutputDTO>>(await _httpClient.GetAsync($"{apiVersion}/entradadados/ocorrencias/{layout}"), "Ocorrências não localizadas!");
        }
        catch (Exception e)
        {
            throw new Exception($"EntradaDados/Ocorrencias/Get: {e.Message}");
        }
    }

    /// <summary>
    /// The siblings' read rule: only 200 OK carries a value; 204 gives the not-found text and any
    /// other status the server's body as Message.
    /// </summary>
    private static async Task<ApiResponseDTO<T>> ReadAsync<T>(HttpResponseMessage httpResponse, string naoLocalizado)
    {
        // A 200 always satisfies IsSuccessStatusCode, so in effect only 200 passes. For example, a
        // 201 falls to the failure branch with its body as Message.
        if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
        {
            // Case-insensitive matching lets camelCase JSON fill PascalCase properties. A body of
            // null gives a null Value while IsSuccess stays true, and malformed JSON throws
            // JsonException, which the calling method wraps.
            var response = JsonSerializer.Deserialize<T>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

            return new ApiResponseDTO<T>
            {
                IsSuccess = true,
                StatusCode = httpResponse.StatusCode,
                Value = response
            };
        }

        // Value is left at its default, null for reference types, so a failed read never carries
        // data.
        return new ApiResponseDTO<T>
        {
            IsSuccess = false,
            StatusCode = httpResponse.StatusCode,
            Message = httpResponse.StatusCode == HttpStatusCode.NoContent ? naoLocalizado : await httpResponse.Content.ReadAsStringAsync()
        };
    }

    /// <summary>
    /// The siblings' write rule: any 2xx is a success and the body becomes Message; deletes name
    /// their not-found text for a 204.
    /// </summary>
    private static async Task<ApiResponseDTO<bool>> StatusAsync(HttpResponseMessage httpResponse, string? naoLocalizado = null)
    {
        // Value simply mirrors IsSuccess. Without naoLocalizado, a 204 keeps its empty body as
        // Message.
        return new ApiResponseDTO<bool>
        {
            IsSuccess = httpResponse.IsSuccessStatusCode,
            StatusCode = httpResponse.StatusCode,
            Message = naoLocalizado != null && httpResponse.StatusCode == HttpStatusCode.NoContent ? naoLocalizado : await httpResponse.Content.ReadAsStringAsync(),
            Value = httpResponse.IsSuccessStatusCode
        };
    }
}
