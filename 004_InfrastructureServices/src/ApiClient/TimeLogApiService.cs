/*
 * Reads time-log entries as lists of TimeLogOutputDTO, for a single day or a date range, through
 * plain or admin routes. Dates go into the path as yyyy-MM-dd, so only the calendar day of each
 * DateTime reaches the server. All four methods share one flow: send a GET, deserialize a 200 body
 * case-insensitively into the list, and otherwise return IsSuccess false with a fixed text for 204
 * or the body as Message. Exceptions are rethrown as plain Exceptions tagged TimeLogs/Get or
 * TimeLogs/Admin/Get.
 */
using System.Net;
using System.Text.Json;
using Pelrifen.Domain.Dtos;
using Infrastructure.Services.ApiClient.Interface;

namespace Infrastructure.Services.ApiClient;

public class TimeLogApiService(HttpClient httpClient) : ApiServiceBase(httpClient), ITimeLogApiService
{
    /// <summary>
    /// Fetches the logs of one day. The format drops the time of day, so 00:00 and 23:59 on the
    /// same day request the same URL.
    /// </summary>
    public async Task<ApiResponseDTO<ICollection<TimeLogOutputDTO>>> GetAsync(DateTime data)
    {
        try
        {

            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/timelogs/{data:yyyy-MM-dd}");

            // Only a 200 reply is deserialized. A 204 falls through to the failure branch and
            // leaves Value null instead of an empty list.
            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                // A fresh JsonSerializerOptions is built on every call. Case-insensitive matching
                // lets JSON names that differ from the DTO properties only in letter case still
                // bind.
                ICollection<TimeLogOutputDTO> result = System.Text.Json.JsonSerializer.Deserialize<ICollection<TimeLogOutputDTO>>(await httpResponse.Content.ReadAsStringAsync(),
                                    new JsonSerializerOptions
                                    {
                                        PropertyNameCaseInsensitive = true,
                                    });

                return new ApiResponseDTO<ICollection<TimeLogOutputDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = result
                };
            }

            ApiResponseDTO<ICollection<TimeLogOutputDTO>> apiResponseDTO = new()
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = (httpResponse.StatusCode == HttpStatusCode.NoContent) ? "TimeLog(s) não localizado(s)!" : await httpResponse.Content.ReadAsStringAsync()
            };

            return apiResponseDTO;

        }
        catch (Exception ex)
        {
            throw new Exception("TimeLogs/Get: " + ex.Message);
        }
    }
    /// <summary>
    /// Range overload: dataInicial and dataFinal are sent in that order, and nothing here checks
    /// that the start comes before the end.
    /// </summary>
    public async Task<ApiResponseDTO<ICollection<TimeLogOutputDTO>>> GetAsync(DateTime dataInicial, DateTime dataFinal)
    {
        try
        {

            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/timelogs/{dataInicial:yyyy-MM-dd}/{dataFinal:yyyy-MM-dd}");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                ICollection<TimeLogOutputDTO> result = System.Text.Json.JsonSerializer.Deserialize<ICollection<TimeLogOutputDTO>>(await httpResponse.Content.ReadAsStringAsync(),
                                    new JsonSerializerOptions
                                    {
                                        PropertyNameCaseInsensitive = true,
                                    });

                return new ApiResponseDTO<ICollection<TimeLogOutputDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = result
                };
            }

            ApiResponseDTO<ICollection<TimeLogOutputDTO>> apiResponseDTO = new()
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = (httpResponse.StatusCode == HttpStatusCode.NoContent) ? "TimeLog(s) não localizado(s)!" : await httpResponse.Content.ReadAsStringAsync()
            };

            return apiResponseDTO;

        }
        catch (Exception ex)
        {
            throw new Exception("TimeLogs/Get: " + ex.Message);
        }
    }

    /// <summary>
    /// Same as the single-day GetAsync but under the admin route; the rest of the flow, including
    /// the 204 text, is unchanged.
    /// </summary>
    public async Task<ApiResponseDTO<ICollection<TimeLogOutputDTO>>> GetAdminAsync(DateTime data)
    {
        try
        {

            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/timelogs/admin/{data:yyyy-MM-dd}");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                ICollection<TimeLogOutputDTO> result = System.Text.Json.JsonSerializer.Deserialize<ICollection<TimeLogOutputDTO>>(await httpResponse.Content.ReadAsStringAsync(),
                                    new JsonSerializerOptions
                                    {
                                        PropertyNameCaseInsensitive = true,
                                    });

                return new ApiResponseDTO<ICollection<TimeLogOutputDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = result
                };
            }

            ApiResponseDTO<ICollection<TimeLogOutputDTO>> apiResponseDTO = new()
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = (httpResponse.StatusCode == HttpStatusCode.NoContent) ? "TimeLog(s) não localizado(s)!" : await httpResponse.Content.ReadAsStringAsync()
            };

            return apiResponseDTO;

        }
        catch (Exception ex)
        {
            // Admin calls use their own TimeLogs/Admin/Get prefix, which sets their failures apart
            // from non-admin ones, although the single-day and range admin overloads share it.
            throw new Exception("TimeLogs/Admin/Get: " + ex.Message);
        }
    }

    /// <summary>
    /// Admin range variant, combining the admin segment with the two-date path of the range
    /// overload.
    /// </summary>
    public async Task<ApiResponseDTO<ICollection<TimeLogOutputDTO>>> GetAdminAsync(DateTime dataInicial, DateTime dataFinal)
    {
        try
        {

            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/timelogs/admin/{dataInicial:yyyy-MM-dd}/{dataFinal:yyyy-MM-dd}");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == HttpStatusCode.OK)
            {
                ICollection<TimeLogOutputDTO> result = System.Text.Json.JsonSerializer.Deserialize<ICollection<TimeLogOutputDTO>>(await httpResponse.Content.ReadAsStringAsync(),
                                    new JsonSerializerOptions
                                    {
                                        PropertyNameCaseInsensitive = true,
                                    });

                return new ApiResponseDTO<ICollection<TimeLogOutputDTO>>
                {
                    IsSuccess = true,
                    StatusCode = httpResponse.StatusCode,
                    Value = result
                };
            }

            ApiResponseDTO<ICollection<TimeLogOutputDTO>> apiResponseDTO = new()
            {
                IsSuccess = false,
                StatusCode = httpResponse.StatusCode,
                Message = (httpResponse.StatusCode == HttpStatusCode.NoContent) ? "TimeLog(s) não localizado(s)!" : await httpResponse.Content.ReadAsStringAsync()
            };

            return apiResponseDTO;

        }
        catch (Exception ex)
        {
            throw new Exception("TimeLogs/Admin/Get: " + ex.Message);
        }
    }
}
