using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Filters;
using Pelrifen.Domain.Utils;
using Infrastructure.Services.ApiClient.Interface;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;

namespace Infrastructure.Services.ApiClient
{
    /// <summary>
    /// Every GET here builds its query from the filter, parses only a 200 response, and reports a
    /// 204 as not found with a fixed message.
    /// </summary>
    public class LimiteCompraApiService : ApiServiceBase, ILimiteCompraApiService
    {
        public LimiteCompraApiService(HttpClient httpClient) : base(httpClient) { }

        /// <summary>
        /// The whole edited list goes in one PUT, so the server receives every row at once. Value
        /// mirrors IsSuccess, and the response body is returned as Message on either outcome.
        /// </summary>
        public async Task<ApiResponseDTO<bool>> PutAsync(List<LimiteCompraEditadoDTO> limiteComprasEditadoDto)
        {
            try
            {
                var httpResponse = await _httpClient.PutAsJsonAsync($"{apiVersion}/limitecompras/editado", limiteComprasEditadoDto);

                string apiResponseMessage = await httpResponse.Content.ReadAsStringAsync();

                return new ApiResponseDTO<bool>
                {
                    IsSuccess = httpResponse.IsSuccessStatusCode,
                    StatusCode = httpResponse.StatusCode,
                    Message = apiResponseMessage,
                    Value = httpResponse.IsSuccessStatusCode,
                };
            }
            catch (Exception ex)
            {
                // The route prefix names the call that failed; only the inner exception's message
                // text is carried over.
                throw new Exception($"LimiteCompras/Editado/Put: {ex.Message}");
            }
        }
        /// <summary>
        /// GetEditarAsync and GetAsync send identical query parameters and differ only in route and
        /// result type, so a change to one query string usually belongs in both.
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<LimiteCompraEditarDTO>>> GetEditarAsync(LimiteCompraFilter filter)
        {
            try
            {
                // Booleans go into the URL as .NET renders them, "True" or "False". Both dates are
                // reduced to year-month-day, so a DataFinal with a time still covers only its
                // date.
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/limitecompras/editar?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&tipo={filter.Tipo}&calculaSaldoMesAnterior={filter.CalculaSaldoMesAnterior}&dataInicial={filter.DataInicial.ToString("yyyy-MM-dd")}&dataFinal={filter.DataFinal.ToString("yyyy-MM-dd")}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    string response = await httpResponse.Content.ReadAsStringAsync();

                    // Matching is case-insensitive. A "null" body gives a null Value even though
                    // IsSuccess is true.
                    var value = JsonSerializer.Deserialize<ICollection<LimiteCompraEditarDTO>>(response, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                    return new ApiResponseDTO<ICollection<LimiteCompraEditarDTO>> { IsSuccess = true, StatusCode = httpResponse.StatusCode, Value = value };
                }

                var apiResponse = new ApiResponseDTO<ICollection<LimiteCompraEditarDTO>> { IsSuccess = false, StatusCode = httpResponse.StatusCode };
                // Any 2xx other than 200 also lands here with IsSuccess false; only 204 gets the
                // fixed text, and every other status returns the server body.
                apiResponse.Message = (httpResponse.StatusCode == HttpStatusCode.NoContent) ? "Dado(s) não localizado(s)!" : await httpResponse.Content.ReadAsStringAsync();

                return apiResponse;
            }
            catch (Exception ex)
            {
                throw new Exception($"LimiteCompras/Editar/Get: {ex.Message}");
            }
        }
        public async Task<ApiResponseDTO<ICollection<LimiteCompraOutputDTO>>> GetAsync(LimiteCompraFilter filter)
        {
            try
            {
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/limitecompras?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&tipo={filter.Tipo}&calculaSaldoMesAnterior={filter.CalculaSaldoMesAnterior}&dataInicial={filter.DataInicial.ToString("yyyy-MM-dd")}&dataFinal={filter.DataFinal.ToString("yyyy-MM-dd")}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    string response = await httpResponse.Content.ReadAsStringAsync();

                    var value = JsonSerializer.Deserialize<ICollection<LimiteCompraOutputDTO>>(response, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                    return new ApiResponseDTO<ICollection<LimiteCompraOutputDTO>> { IsSuccess = true, StatusCode = httpResponse.StatusCode, Value = value };
                }

                var apiResponse = new ApiResponseDTO<ICollection<LimiteCompraOutputDTO>> { IsSuccess = false, StatusCode = httpResponse.StatusCode };
                apiResponse.Message = (httpResponse.StatusCode == HttpStatusCode.NoContent) ? "Dado(s) não localizado(s)!" : await httpResponse.Content.ReadAsStringAsync();

                return apiResponse;
            }
            catch (Exception ex)
            {
                throw new Exception($"LimiteCompras/Get: {ex.Message}");
            }
        }
        /// <summary>
        /// MaxDay is sent as a date next to the range bounds, and the three dates use the same
        /// year-month-day format.
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<LimiteCompraFlutuacaoDTO>>> GetFlutuacaoAsync(LimiteCompraFlutuacaoFilter filter)
        {
            try
            {
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/limitecompras/flutuacao?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&dataInicial={filter.DataInicial.ToString("yyyy-MM-dd")}&dataFinal={filter.DataFinal.ToString("yyyy-MM-dd")}&maxDay={filter.MaxDay.ToString("yyyy-MM-dd")}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    string response = await httpResponse.Content.ReadAsStringAsync();

                    var value = JsonSerializer.Deserialize<ICollection<LimiteCompraFlutuacaoDTO>>(response, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                    return new ApiResponseDTO<ICollection<LimiteCompraFlutuacaoDTO>> { IsSuccess = true, StatusCode = httpResponse.StatusCode, Value = value };
                }

                var apiResponse = new ApiResponseDTO<ICollection<LimiteCompraFlutuacaoDTO>> { IsSuccess = false, StatusCode = httpResponse.StatusCode };
                apiResponse.Message = (httpResponse.StatusCode == HttpStatusCode.NoContent) ? "Dado(s) não localizado(s)!" : await httpResponse.Content.ReadAsStringAsync();

                return apiResponse;
            }
            catch (Exception ex)
            {
                throw new Exception($"LimiteCompras/Flutuacao/Get: {ex.Message}");
            }
        }
        /// <summary>
        /// Unlike the other GETs this one sends limitePorLoja and has no tipo. The result is a
        /// master list whose shape is defined by LimiteCompraExportarMasterDTO.
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<LimiteCompraExportarMasterDTO>>> GetExportarAsync(LimiteCompraExportarFilter filter)
        {
            try
            {
                // The parameter order differs from the other queries. The order is harmless for a
                // query string, but the names must match the server exactly.
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/limitecompras/exportar?{Conversion.ParameterUrl(filter.LojasId, "lojasId")}&dataInicial={filter.DataInicial.ToString("yyyy-MM-dd")}&dataFinal={filter.DataFinal.ToString("yyyy-MM-dd")}&limitePorLoja={filter.LimitePorLoja}&calculaSaldoMesAnterior={filter.CalculaSaldoMesAnterior}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    string response = await httpResponse.Content.ReadAsStringAsync();

                    var value = JsonSerializer.Deserialize<ICollection<LimiteCompraExportarMasterDTO>>(response, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                    return new ApiResponseDTO<ICollection<LimiteCompraExportarMasterDTO>> { IsSuccess = true, StatusCode = httpResponse.StatusCode, Value = value };
                }

                var apiResponse = new ApiResponseDTO<ICollection<LimiteCompraExportarMasterDTO>> { IsSuccess = false, StatusCode = httpResponse.StatusCode };
                apiResponse.Message = (httpResponse.StatusCode == HttpStatusCode.NoContent) ? "Dado(s) não localizado(s)!" : await httpResponse.Content.ReadAsStringAsync();

                return apiResponse;
            }
            catch (Exception ex)
            {
                throw new Exception($"LimiteCompras/Exportar/Get: {ex.Message}");
            }
        }
    }
}
