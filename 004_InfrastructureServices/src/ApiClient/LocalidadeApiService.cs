using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Infrastructure.Services.ApiClient.Interface;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace Infrastructure.Services.ApiClient
{
    /// <summary>
    /// These are lookup calls keyed by parent id: countries, then states of a country, then
    /// municipalities of a state. Each follows the same 200, 204 and other-status handling.
    /// </summary>
    public class LocalidadeApiService : ApiServiceBase, ILocalidadeApiService
    {
        public LocalidadeApiService(HttpClient httpClient) : base(httpClient) { }

        /// <summary>
        /// paisId is placed in the path as-is, so an id with no match depends on the server
        /// answering 204 or an error to produce a not-found result.
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<Estado>>> GetEstadosAsync(int paisId)
        {
            try
            {
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/localidades/estados/{paisId}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    string response = await httpResponse.Content.ReadAsStringAsync();

                    // Estado, Municipio and Pais are domain entities deserialized directly, so
                    // renaming their properties changes which JSON fields bind, although letter
                    // case does not matter.
                    var value = JsonSerializer.Deserialize<ICollection<Estado>>(response, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                    return new ApiResponseDTO<ICollection<Estado>> { IsSuccess = true, StatusCode = httpResponse.StatusCode, Value = value };
                }

                var apiResponse = new ApiResponseDTO<ICollection<Estado>> { IsSuccess = false, StatusCode = httpResponse.StatusCode };
                // The fixed message is used only for 204; a 404 or any other failure returns
                // whatever body the server sent, which may be empty.
                apiResponse.Message = (httpResponse.StatusCode == HttpStatusCode.NoContent) ? "Estados não localizados!" : await httpResponse.Content.ReadAsStringAsync();

                return apiResponse;
            }
            catch (Exception ex)
            {
                throw new Exception($"Estados/Get: {ex.Message}");
            }
        }
        /// <summary>
        /// estadoId goes into the path unvalidated, so zero or a negative id is sent as-is and the
        /// outcome depends on the server's response.
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<Municipio>>> GetMunicipiosAsync(int estadoId)
        {
            try
            {
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/localidades/municipios/{estadoId}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    string response = await httpResponse.Content.ReadAsStringAsync();

                    var value = JsonSerializer.Deserialize<ICollection<Municipio>>(response, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                    return new ApiResponseDTO<ICollection<Municipio>> { IsSuccess = true, StatusCode = httpResponse.StatusCode, Value = value };
                }

                var apiResponse = new ApiResponseDTO<ICollection<Municipio>> { IsSuccess = false, StatusCode = httpResponse.StatusCode };
                apiResponse.Message = (httpResponse.StatusCode == HttpStatusCode.NoContent) ? "Municípios não localizado!" : await httpResponse.Content.ReadAsStringAsync();

                return apiResponse;
            }
            catch (Exception ex)
            {
                throw new Exception($"Municipios/Get: {ex.Message}");
            }
        }
        /// <summary>
        /// This takes no filter, so every call requests the full country list.
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<Pais>>> GetPaisesAsync()
        {
            try
            {
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/localidades/paises");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    string response = await httpResponse.Content.ReadAsStringAsync();

                    var value = JsonSerializer.Deserialize<ICollection<Pais>>(response, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                    return new ApiResponseDTO<ICollection<Pais>> { IsSuccess = true, StatusCode = httpResponse.StatusCode, Value = value };
                }

                var apiResponse = new ApiResponseDTO<ICollection<Pais>> { IsSuccess = false, StatusCode = httpResponse.StatusCode };
                apiResponse.Message = (httpResponse.StatusCode == HttpStatusCode.NoContent) ? "Paises não localizados!" : await httpResponse.Content.ReadAsStringAsync();

                return apiResponse;
            }
            catch (Exception ex)
            {
                // The route prefix identifies the failing call; only the original exception's
                // message text is kept.
                throw new Exception($"Paises/Get: {ex.Message}");
            }
        }
    }
}
