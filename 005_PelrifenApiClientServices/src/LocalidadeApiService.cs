/*
 * Wraps three read-only location lookups (countries, states of a country, municipalities of a
 * state) as HTTP GET calls and turns each reply into an ApiResponseDTO. All three methods follow
 * the same path: build a relative route under apiVersion, send it with the shared _httpClient, and
 * deserialize the JSON body only when the status is exactly 200. Any other status becomes a failed
 * DTO carrying a message. Exceptions from the request or from JSON parsing are rethrown with a
 * route-specific prefix.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Interfaces.ApiServices;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace Pelrifen.Api.Client.Services
{
    /// <summary>
    /// Holds no state of its own; each call is independent and relies only on _httpClient and
    /// apiVersion inherited from ApiServiceBase.
    /// </summary>
    public class LocalidadeApiService : ApiServiceBase, ILocalidadeApiService
    {
        /// <summary>
        /// The client is passed straight to the base class, so every request below goes through
        /// that one instance and whatever base address and headers it carries.
        /// </summary>
        public LocalidadeApiService(HttpClient httpClient) : base(httpClient) { }

        /// <summary>
        /// The country id is placed in the route as is, e.g. paisId 1 gives
        /// "{apiVersion}/localidades/estados/1".
        /// </summary>
        public async Task<ApiResponseDTO<ICollection<Estado>>> GetEstadosAsync(int paisId)
        {
            try
            {
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/localidades/estados/{paisId}");

                // Both checks are needed because IsSuccessStatusCode alone also accepts 201 or
                // 204; a 204 reply has no body to deserialize, so it must fall to the failure
                // branch.
                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // Matching is case-insensitive so that camelCase JSON keys such as "nome"
                    // still bind to PascalCase properties; a body of literal null yields a null
                    // Value with IsSuccess still true.
                    var response = JsonSerializer.Deserialize<ICollection<Estado>>(await httpResponse.Content.ReadAsStringAsync(),
                                                                                    new JsonSerializerOptions()
                                                                                    {
                                                                                        PropertyNameCaseInsensitive = true,
                                                                                    });

                    return new ApiResponseDTO<ICollection<Estado>>()
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = response
                    };
                }
                else
                {
                    return new ApiResponseDTO<ICollection<Estado>>()
                    {
                        IsSuccess = false,
                        StatusCode = httpResponse.StatusCode,
                        Message = (httpResponse.StatusCode == HttpStatusCode.NoContent ? "Estados não localizados!" : await httpResponse.Content.ReadAsStringAsync())
                    };
                }
            }
            catch (Exception ex)
            {
                // The new exception keeps only the original message text behind the "Estados/Get:"
                // prefix, so malformed JSON and network failures both reach the caller in this
                // form.
                throw new Exception($"Estados/Get: {ex.Message}");
            }
        }

        public async Task<ApiResponseDTO<ICollection<Municipio>>> GetMunicipiosAsync(int estadoId)
        {
            try
            {
                // Same flow as GetEstadosAsync, keyed by state id; estadoId 35 requests
                // "{apiVersion}/localidades/municipios/35".
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/localidades/municipios/{estadoId}");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var response = JsonSerializer.Deserialize<ICollection<Municipio>>(await httpResponse.Content.ReadAsStringAsync(),
                                                                                      new JsonSerializerOptions()
                                                                                      {
                                                                                          PropertyNameCaseInsensitive = true,
                                                                                      });

                    return new ApiResponseDTO<ICollection<Municipio>>()
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = response
                    };
                }
                else
                {
                    return new ApiResponseDTO<ICollection<Municipio>>()
                    {
                        IsSuccess = false,
                        StatusCode = httpResponse.StatusCode,
                        Message = (httpResponse.StatusCode == HttpStatusCode.NoContent ? "Municípios não localizado!" : await httpResponse.Content.ReadAsStringAsync())
                    };
                }
            }
            catch (Exception ex)
            {
                throw new Exception($"Municipios/Get: {ex.Message}");
            }
        }

        public async Task<ApiResponseDTO<ICollection<Pais>>> GetPaisesAsync()
        {
            try
            {
                // Takes no parameter, so the route is fixed and the whole country list comes back
                // in one reply.
                var httpResponse = await _httpClient.GetAsync($"{apiVersion}/localidades/paises");

                if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var response = JsonSerializer.Deserialize<ICollection<Pais>>(await httpResponse.Content.ReadAsStringAsync(),
                                                                                 new JsonSerializerOptions()
                                                                                 {
                                                                                     PropertyNameCaseInsensitive = true,
                                                                                 });

                    return new ApiResponseDTO<ICollection<Pais>>()
                    {
                        IsSuccess = true,
                        StatusCode = httpResponse.StatusCode,
                        Value = response
                    };
                }
                else
                {
                    return new ApiResponseDTO<ICollection<Pais>>()
                    {
                        IsSuccess = false,
                        StatusCode = httpResponse.StatusCode,
                        Message = (httpResponse.StatusCode == HttpStatusCode.NoContent ? "Paises não localizados!" : await httpResponse.Content.ReadAsStringAsync())
                    };
                }
            }
            catch (Exception ex)
            {
                throw new Exception($"Paises/Get: {ex.Message}");
            }
        }
    }
}
