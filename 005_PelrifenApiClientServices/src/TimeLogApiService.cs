/*
 * Queries time logs for one day or for a start day and an end day, with separate admin routes for
 * each form. All four methods share one flow: build the route from dates formatted as yyyy-MM-dd,
 * send a GET, and deserialize a 200 body into TimeLogOutputDTO items with case-insensitive names.
 * Any other status returns a failed ApiResponseDTO. Exceptions, including malformed JSON, are
 * rethrown as a new Exception prefixed with a route label.
 */
using System.Net.Http.Json;
using System.Text.Json;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Interfaces.ApiServices;

namespace Pelrifen.Api.Client.Services;

public class TimeLogApiService : ApiServiceBase, ITimeLogApiService
{
    public TimeLogApiService(HttpClient httpClient) : base(httpClient) { }

    public async Task<ApiResponseDTO<ICollection<TimeLogOutputDTO>>>
        GetAsync(DateTime data)
    {
        try
        {
            // The yyyy-MM-dd format keeps only the calendar date, so the request drops any time of
            // day on the argument.
            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/timelogs/{data:yyyy-MM-dd}");

            // A 204 fails this test despite being a success code, and it is reported as IsSuccess
            // false with the not-found text.
            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
            {
                ICollection<TimeLogOutputDTO>? timelogs = JsonSerializer.Deserialize<ICollection<TimeLogOutputDTO>>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                return new ApiResponseDTO<ICollection<TimeLogOutputDTO>> { IsSuccess = true, StatusCode = httpResponse.StatusCode, Value = timelogs };
            }

            // For any status other than 200 and 204, Message holds the server's response body.
            return new ApiResponseDTO<ICollection<TimeLogOutputDTO>> { IsSuccess = false, StatusCode = httpResponse.StatusCode, 
                Message = httpResponse.StatusCode == System.Net.HttpStatusCode.NoContent ? "TimeLog(s) não localizado(s)!" : await httpResponse.Content.ReadAsStringAsync() };
        }
        catch (Exception ex)
        {
            // The single-day and range overloads share this label, so the message alone does not
            // show which one was called.
            throw new Exception("TimeLogs/Get: " + ex.Message);
        }
    }

    /// <summary>
    /// Both dates become path segments in the order given; the order is not checked here, so a
    /// start after the end is sent as it is.
    /// </summary>
    public async Task<ApiResponseDTO<ICollection<TimeLogOutputDTO>>>
        GetAsync(DateTime dataInicial,
                 DateTime dataFinal)
    {
        try
        {
            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/timelogs/{dataInicial:yyyy-MM-dd}/{dataFinal:yyyy-MM-dd}");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
            {
                ICollection<TimeLogOutputDTO>? timelogs = JsonSerializer.Deserialize<ICollection<TimeLogOutputDTO>>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                return new ApiResponseDTO<ICollection<TimeLogOutputDTO>> { IsSuccess = true, StatusCode = httpResponse.StatusCode, Value = timelogs };
            }

            return new ApiResponseDTO<ICollection<TimeLogOutputDTO>> { IsSuccess = false, StatusCode = httpResponse.StatusCode, 
                Message = httpResponse.StatusCode == System.Net.HttpStatusCode.NoContent ? "TimeLog(s) não localizado(s)!" : await httpResponse.Content.ReadAsStringAsync() };
        }
        catch (Exception ex)
        {
            throw new Exception("TimeLogs/Get: " + ex.Message);
        }
    }

    /// <summary>
    /// Works like the single-day query but uses the admin segment of the route.
    /// </summary>
    public async Task<ApiResponseDTO<ICollection<TimeLogOutputDTO>>>
        GetAdminAsync(DateTime data)
    {
        try
        {
            // The admin segment comes before the date, giving timelogs/admin/ followed by the
            // formatted day.
            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/timelogs/admin/{data:yyyy-MM-dd}");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
            {
                ICollection<TimeLogOutputDTO>? timelogs = JsonSerializer.Deserialize<ICollection<TimeLogOutputDTO>>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                return new ApiResponseDTO<ICollection<TimeLogOutputDTO>> { IsSuccess = true, StatusCode = httpResponse.StatusCode, Value = timelogs };
            }

            return new ApiResponseDTO<ICollection<TimeLogOutputDTO>> { IsSuccess = false, StatusCode = httpResponse.StatusCode, 
                Message = httpResponse.StatusCode == System.Net.HttpStatusCode.NoContent ? "TimeLog(s) não localizado(s)!" : await httpResponse.Content.ReadAsStringAsync() };
        }
        catch (Exception ex)
        {
            // Admin failures use their own label, so they can be told apart from the regular
            // queries.
            throw new Exception("TimeLogs/Admin/Get: " + ex.Message);
        }
    }

    /// <summary>
    /// This admin range query formats both dates the same way and appends them after the admin
    /// segment.
    /// </summary>
    public async Task<ApiResponseDTO<ICollection<TimeLogOutputDTO>>>
        GetAdminAsync(DateTime dataInicial,
                 DateTime dataFinal)
    {
        try
        {
            var httpResponse = await _httpClient.GetAsync($"{apiVersion}/timelogs/admin/{dataInicial:yyyy-MM-dd}/{dataFinal:yyyy-MM-dd}");

            if (httpResponse.IsSuccessStatusCode && httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
            {
                ICollection<TimeLogOutputDTO>? timelogs = JsonSerializer.Deserialize<ICollection<TimeLogOutputDTO>>(await httpResponse.Content.ReadAsStringAsync(), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                return new ApiResponseDTO<ICollection<TimeLogOutputDTO>> { IsSuccess = true, StatusCode = httpResponse.StatusCode, Value = timelogs };
            }

            return new ApiResponseDTO<ICollection<TimeLogOutputDTO>> { IsSuccess = false, StatusCode = httpResponse.StatusCode, 
                Message = httpResponse.StatusCode == System.Net.HttpStatusCode.NoContent ? "TimeLog(s) não localizado(s)!" : await httpResponse.Content.ReadAsStringAsync() };
        }
        catch (Exception ex)
        {
            throw new Exception("TimeLogs/Admin/Get: " + ex.Message);
        }
    }
}
